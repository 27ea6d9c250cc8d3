/*
 * Stand-in for the Unity engine, not the engine itself: objects, game objects, components and
 * behaviours, with only the members the game calls. A destroyed object compares equal to null and
 * tests false, as in Unity. The frame loop that drives the behaviours is in Host.cs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : (object)a == (object)b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Unity's ToString adds the type in parentheses after the name, while this stub gives
            // the bare name.
            return name;
        }

        /// <summary>
        /// Copies a game object with its children and components. References between the copied
        /// parts point at the copies, and each copied behaviour wakes as a new one.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            // Only a game object can be the original here, and a component throws an invalid cast,
            // while Unity copies the component's game object and returns the copied component.
            GameObject copy = ((GameObject)original).CloneTree(null, map);

            foreach (Object o in map.Values)
            {
                for (Type t = o.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(o) as Object;
                        if ((object)value != null && map.ContainsKey(value))
                        {
                            f.SetValue(o, map[value]);
                        }
                    }
                }
            }

            // Awake runs here for every copied behaviour, even on inactive objects, while Unity
            // wakes those only once they become active.
            foreach (MonoBehaviour b in copy.GetComponentsInChildren<MonoBehaviour>())
            {
                Host.Call(b, "Awake", null);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            // With no delay, the object is gone at once here, while Unity puts the destruction off
            // until the current Update loop ends.
            if (t > 0f)
            {
                Host.DestroyLater(obj, t);
            }
            else if (obj is GameObject)
            {
                ((GameObject)obj).DestroyTree();
            }
            else if (obj is Component)
            {
                ((Component)obj).DestroyComponent();
                ((Component)obj).gameObject.m_components.Remove((Component)obj);
            }
            else if ((object)obj != null)
            {
                obj.m_destroyed = true;
            }
        }

        /// <summary>
        /// Only components on active game objects are found, as in Unity.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.s_objects)
            {
                Component c = go.activeInHierarchy ? go.GetComponent(type) : null;
                if (c)
                {
                    return c;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        bool m_active = true;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Host.s_objects.Add(this);
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActiveRecursively(bool state)
        {
            m_active = state;
            foreach (Transform child in transform)
            {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components that [RequireComponent] names first, then wakes a behaviour at once.
        /// </summary>
        public Component AddComponent(Type type)
        {
            return AddComponent(type, null);
        }

        /// <summary>
        /// As a loaded scene does, fills the inspector fields (see Host.Set) before Awake.
        /// </summary>
        public Component AddComponent(Type type, object fields)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }

            Component c = (Component)Activator.CreateInstance(type);
            c.m_gameObject = this;
            m_components.Add(c);
            if (fields != null)
            {
                Host.Set(c, fields);
            }
            // Awake runs here even when the game object is inactive, while Unity puts it off until
            // the object is activated.
            if (c is MonoBehaviour)
            {
                Host.Call(c, "Awake", null);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Searches this object first, then its children depth first, inactive ones included.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Unity's overload without includeInactive skips inactive game objects, while this
            // stub collects them too, and GetComponentInChildren does the same through it.
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Component
        {
            foreach (Component c in m_components)
            {
                if (c is T)
                {
                    found.Add((T)c);
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Collect(found);
            }
        }

        /// <summary>
        /// Calls the named method on every behaviour of this object, disabled ones included.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                received |= c is MonoBehaviour && Host.Call(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name);
            copy.layer = layer;
            copy.m_active = m_active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            map[this] = copy;
            map[transform] = copy.transform;

            foreach (Component c in m_components.GetRange(1, m_components.Count - 1))
            {
                Component cc = c.Copy();
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.CloneTree(copy.transform, map);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            if (m_destroyed)
            {
                return;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in m_components.ToArray())
            {
                c.DestroyComponent();
            }
            transform.SetParent(null);
            Host.s_objects.Remove(this);
            m_destroyed = true;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            m_gameObject.SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value = null)
        {
            m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        internal Component Copy()
        {
            // MemberwiseClone copies every field, private and non-serialized ones too, and the
            // copy shares referenced lists and arrays with the original, while Unity copies only
            // serialized fields and gives the copy its own lists and arrays.
            Component c = (Component)MemberwiseClone();
            if (c is MonoBehaviour)
            {
                ((MonoBehaviour)c).m_started = false;
            }
            return c;
        }

        internal void DestroyComponent()
        {
            if (this is MonoBehaviour)
            {
                Host.Call(this, "OnDestroy", null);
            }
            m_destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            // Setting enabled here only changes the flag, while Unity also calls OnEnable or
            // OnDisable.
            set { m_enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public void Invoke(string methodName, float time)
        {
            Host.InvokeLater(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Host.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvoke(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
