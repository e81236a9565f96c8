// Stand-in for the Unity engine: objects, components and the scene hierarchy that the game's
// scripts build on, with Instantiate and Destroy doing the engine's work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static long created;

        /// <summary>
        /// Creation order: the last created of several candidates is the topmost.
        /// </summary>
        internal readonly long order = ++created;

        public string name { get; set; }

        /// <summary>
        /// Clones the object with its children and their components, copying the serialized fields
        /// and pointing references inside the cloned hierarchy at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component)
                    CopySerializedFields(pair.Key, pair.Value, copies);
            }
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            return copy;
        }

        /// <summary>
        /// Takes the object with its children out of the scene and stops their coroutines.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.transform.Attach(null);
            obj.Remove();
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name);
            copy.active = original.active;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(c => c is not Transform))
                copies[component] = copy.AddComponent(component.GetType());
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = Clone(child.gameObject, copies);
                childCopy.transform.Attach(copy.transform);
                childCopy.transform.position = child.position;
            }
            return copy;
        }

        private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> copies)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || typeof(Delegate).IsAssignableFrom(field.FieldType))
                        continue;
                    object value = field.GetValue(source);
                    if (value is Object reference && copies.TryGetValue(reference, out Object copy))
                        value = copy;
                    field.SetValue(target, value);
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        private bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf => active;

        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal string path => transform.parent == null ? name : transform.parent.gameObject.path + "/" + name;

        /// <summary>
        /// The last created active object of that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Player.objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Player.Show(this, value ? "shown" : "hidden");
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The components of that type on this object and its children, active objects only.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy)
                return new T[0];
            return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal void Remove()
        {
            destroyed = true;
            Player.objects.Remove(this);
            Player.StopCoroutines(this);
            foreach (Transform child in transform.children)
                child.gameObject.Remove();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>
        /// Runs the routine to its first yield at once; the player loop moves it on from there.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Player.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// Holds world positions: a child keeps its own position when its parent moves.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 position { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public void SetParent(Transform newParent)
        {
            Attach(newParent);
            Player.Write(string.Format("{0}: now under {1}", gameObject.name, newParent.gameObject.path));
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }
}
