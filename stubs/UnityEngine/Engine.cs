// Stand-in for the Unity engine: the part that runs the loaded scene frame by frame, sends the trigger
// contacts of the colliders' boxes and loads the scenes.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Every object of the loaded scene
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // One frame: the new scripts' Start, every Update, the contacts, then the destroys
        public static void Frame()
        {
            List<MonoBehaviour> scripts = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.activeInHierarchy))
                Send(script, "Update");
            Contacts();
            destroyed.ForEach(Remove);
            destroyed.Clear();
        }

        internal static void Clear()
        {
            objects.Clear();
            destroyed.Clear();
            touching.Clear();
        }

        private static void Send(MonoBehaviour script, string message, params object[] args)
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // Each script of two objects whose boxes begin to overlap gets OnTriggerEnter2D with the other's collider
        private static void Contacts()
        {
            List<Collider2D> colliders = objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = 0; j < colliders.Count; j++)
                    if (i != j && Overlap(Position(colliders[i].transform) - Position(colliders[j].transform), colliders[i].size, colliders[j].size))
                        now.Add((colliders[i], colliders[j]));
            // Unlike Unity, where one of the two needs a Rigidbody2D, any two overlapping
            // colliders send the message here.
            foreach ((Collider2D a, Collider2D b) in now.Except(touching))
                a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(s => Send(s, "OnTriggerEnter2D", b));
            touching = now;
        }

        private static bool Overlap(Vector2 d, Vector2 a, Vector2 b)
        {
            return System.Math.Abs(d.x) * 2 < a.x + b.x && System.Math.Abs(d.y) * 2 < a.y + b.y;
        }

        // The positions summed up the parents
        private static Vector2 Position(Transform t)
        {
            return t == null ? new Vector2(0, 0) : Position(t.parent) + ((RectTransform)t).anchoredPosition;
        }

        // Out of the scene with its children, and out of its parent's children
        private static void Remove(GameObject o)
        {
            foreach (Transform child in o.transform)
                Remove(child.gameObject);
            o.transform.SetParent(null);
            objects.Remove(o);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes of the build, which the host hands in
        public static System.Action[] scenes;

        // Takes every object of the loaded scene away and builds the scene
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            // The scene is built at once here, while Unity finishes loading it only in the next
            // frame.
            scenes[sceneBuildIndex]();
        }
    }
}
