// A plain stand-in for the Unity engine, not Unity itself: objects, components and the transform
// hierarchy, as far as the scripts, the example host and the tests use them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// The object leaves the scene at the end of the frame; a GameObject takes its children along.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Host.doomed.Add(obj);
        }

        /// <summary>
        /// An active copy of original and its children in the scene. Public fields are copied, and
        /// those that point inside the original hierarchy point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component)
                {
                    foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object value = f.GetValue(pair.Key);
                        if (value is Object o && copies.TryGetValue(o, out Object inside))
                        {
                            value = inside;
                        }
                        else if (value is Array a)
                        {
                            value = a.Clone();
                        }
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType()) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            for (int i = 1; i < original.components.Count; i++)
            {
                copies[original.components[i]] = copy.AddComponent(original.components[i].GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copies).transform.parent = copy.transform;
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        // The transform comes first.
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// A new object in the scene. A Transform subclass among the types (RectTransform) becomes
        /// its transform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Type transformType = Array.Find(types, typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            AddComponent(transformType);
            foreach (Type type in types)
            {
                if (type != transformType)
                {
                    AddComponent(type);
                }
            }
            Host.scene.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default;
        }

        /// <summary>
        /// The components of type T on this object and its descendants, active ones only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeSelf)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        // World values: the parent only makes the hierarchy.
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
