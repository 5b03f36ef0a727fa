// Stand-in for the Unity engine's UI: the texts and the field hold their text, which the host prints.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class InputField : Component
    {
        public string text;
    }

    /// <summary>
    /// There is no onClick here; the host calls the click itself.
    /// </summary>
    public class Button : Component
    {
    }
}
