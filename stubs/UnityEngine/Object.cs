// Stand-in for the Unity engine: objects, components and the scene's hierarchy, with the copy that
// Instantiate makes and the messages that reach the scripts.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool gone;

        internal virtual bool Gone { get { return gone; } }

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.Gone, bNull = (object)b == null || b.Gone;
            return aNull || bNull ? aNull && bNull : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        internal Object Copy()
        {
            // MemberwiseClone copies every field, private and unserialized ones too. Unity's
            // Instantiate copies only serialized fields and gives the rest the values a new
            // instance would have.
            return (Object)MemberwiseClone();
        }

        // Copies the object with its children and components; fields that point into the copied
        // hierarchy point into the copy, and every List field gets a list of its own.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>();
            original.CopyInto(copies);
            foreach (object copy in copies.Values)
            {
                for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy), mapped;
                        if (value is Object && copies.TryGetValue(value, out mapped))
                            field.SetValue(copy, mapped);
                        else if (value is IList list && value.GetType().IsGenericType)
                        {
                            var fresh = (IList)System.Activator.CreateInstance(value.GetType());
                            foreach (object item in list)
                                fresh.Add(item is Object && copies.TryGetValue(item, out mapped) ? mapped : item);
                            field.SetValue(copy, fresh);
                        }
                    }
                if (copy is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                if (copy is GameObject gameObject)
                    GameObject.all.Add(gameObject);
            }
            var clone = (GameObject)copies[original];
            clone.name = original.name + "(Clone)";
            clone.transform.parent = null;
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            clone.Wake();
            return clone;
        }

        // Only game objects are destroyed by the scripts; a plain Destroy happens at the end of the frame.
        public static void Destroy(Object obj, float t = 0f)
        {
            // The cast throws an InvalidCastException for a component, which Unity would remove
            // from its object alone.
            Host.doomed.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            // Deactivating only clears the flag and sends no OnDisable, unlike Unity, which sends
            // it to the active behaviours of the hierarchy.
            activeSelf = value;
            Wake();
        }

        // Awake (the first time) and OnEnable to the behaviours of this hierarchy that are active.
        internal void Wake()
        {
            if (Host.loading || !activeInHierarchy)
                return;
            foreach (var component in components.ToArray())
                if (component is MonoBehaviour behaviour)
                    behaviour.Wake();
            foreach (var child in transform.children.ToArray())
                child.gameObject.Wake();
        }

        internal void CopyInto(Dictionary<object, object> copies)
        {
            copies[this] = Copy();
            foreach (var component in components)
                copies[component] = component.Copy();
            foreach (var child in transform.children)
                child.gameObject.CopyInto(copies);
        }

        internal void Die()
        {
            gone = true;
            all.Remove(this);
            foreach (var child in transform.children)
                child.gameObject.Die();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !Host.loading && activeInHierarchy)
                behaviour.Wake();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found)
                    return found;
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag not defined in the project gives null here, and an empty array below, unlike
            // Unity, which throws.
            return all.Find(g => g.tag == tag && g.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        internal override bool Gone { get { return gameObject.gone; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null)
                    return t.GetComponent<T>();
            return default(T);
        }
    }

    // A child keeps its offset from its parent; rotation and scale are not inherited.
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPosition;
        public Quaternion rotation;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(System.Type, string), MethodInfo> messages = new Dictionary<(System.Type, string), MethodInfo>();
        internal bool awoken, started;

        // Calls the message by name, private or public; an exception is logged, as Unity does.
        internal void Send(string message, params object[] args)
        {
            MethodInfo method;
            if (!messages.TryGetValue((GetType(), message), out method))
                messages[(GetType(), message)] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                System.Console.Error.WriteLine(e.InnerException);
            }
        }

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled)
                Send("OnEnable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var run = new Host.Routine { owner = this, steps = routine };
            if (Host.Resume(run))
                Host.routines.Add(run);
            return new Coroutine();
        }
    }

    public class Coroutine
    {
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class HideInInspector : System.Attribute
    {
    }
}
