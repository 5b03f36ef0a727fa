// Stand-in for the Unity engine: its objects, components and transforms, with the members that the scripts
// and the host call. Nothing is rendered.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Copies the prefab into the scene, with its children and its components' field values
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here, and the copy keeps the prefab's name. Unity
            // also copies from a component and appends "(Clone)" to the name.
            return (T)(Object)(original as GameObject).Clone();
        }

        // Takes the object out of the scene at the end of the frame
        public static void Destroy(Object obj)
        {
            // A component passed here throws, where Unity destroys just that component.
            Engine.destroyed.Add((GameObject)obj);
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        // Active when it and all its parents are
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform.
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity would also send OnEnable or OnDisable to the scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal GameObject Clone()
        {
            GameObject copy = (GameObject)Copy();
            copy.components = components.Select(c => (Component)c.Copy()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.parent = null;
            copy.transform.children = new List<Transform>();
            Engine.objects.Add(copy);
            foreach (Transform child in transform)
                child.gameObject.Clone().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public override string name { get { return gameObject.name; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent { get; internal set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        // To the end when index is past the last
        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(System.Math.Min(index, parent.children.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    // A box of this size round the object's position
    public class Collider2D : Component
    {
        public Vector2 size;
    }

    public class Animator : Component
    {
        public float speed;
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }
}
