/*
 * Stand-in for the part of the Unity player that runs a scene, not the player itself. NewScene
 * empties the scene, Step runs one frame (Start once, Update, LateUpdate, the cameras' render
 * callbacks, due Invoke calls and delayed Destroy), and Set fills inspector fields the way a loaded
 * scene would, so the host's part (the example, the tests) can build and drive a scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        class Pending
        {
            public float due;
            public MonoBehaviour target;
            public string method;
            public Object victim;
        }

        const BindingFlags c_members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static List<GameObject> s_objects = new List<GameObject>();
        static List<Pending> s_pending = new List<Pending>();

        /// <summary>
        /// Destroys every object and resets the clock, input, screen and network settings.
        /// </summary>
        public static void NewScene()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                go.DestroyTree();
            }
            s_pending.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Input.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            RenderSettings.fog = false;
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                live.AddRange(Own<MonoBehaviour>(go));
            }

            foreach (MonoBehaviour b in live)
            {
                if (Runs(b) && !b.m_started)
                {
                    b.m_started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (string message in new[] { "Update", "LateUpdate" })
            {
                foreach (MonoBehaviour b in live)
                {
                    if (Runs(b) && b.m_started)
                    {
                        Call(b, message, null);
                    }
                }
            }
            List<Camera> rendered = new List<Camera>();
            foreach (MonoBehaviour b in live)
            {
                Camera cam = b.camera;
                if (cam && cam.enabled && !rendered.Contains(cam))
                {
                    rendered.Add(cam);
                    foreach (string message in new[] { "OnPreRender", "OnPostRender" })
                    {
                        foreach (MonoBehaviour own in live)
                        {
                            if (own.camera == cam && Runs(own))
                            {
                                Call(own, message, null);
                            }
                        }
                    }
                }
            }

            for (Pending p = NextDue(); p != null; p = NextDue())
            {
                s_pending.Remove(p);
                if (p.target)
                {
                    Call(p.target, p.method, null);
                }
                else
                {
                    Object.Destroy(p.victim);
                }
            }
            Input.EndFrame();
        }

        static List<T> Own<T>(GameObject go) where T : Component
        {
            List<T> own = new List<T>();
            foreach (Component c in go.m_components)
            {
                if (c is T)
                {
                    own.Add((T)c);
                }
            }
            return own;
        }

        static bool Runs(MonoBehaviour b)
        {
            return b && b.enabled && b.gameObject.activeInHierarchy;
        }

        static Pending NextDue()
        {
            Pending next = null;
            foreach (Pending p in s_pending)
            {
                if (p.due <= Time.time && (next == null || p.due < next.due))
                {
                    next = p;
                }
            }
            return next;
        }

        internal static void InvokeLater(MonoBehaviour target, string method, float delay)
        {
            s_pending.Add(new Pending { due = Time.time + delay, target = target, method = method });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            s_pending.RemoveAll(p => (object)p.target == target && (method == null || p.method == method));
        }

        internal static void DestroyLater(Object victim, float delay)
        {
            s_pending.Add(new Pending { due = Time.time + delay, victim = victim });
        }

        /// <summary>
        /// Calls a method by name as the engine does, whatever its access, looking in base classes
        /// too; it takes the value when it has one parameter. Returns false when there is none.
        /// </summary>
        internal static bool Call(Component target, string name, object value)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(c_members))
                {
                    int count = m.GetParameters().Length;
                    if (m.Name == name && count <= 1)
                    {
                        m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, count == 1 ? new[] { value } : null, null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the fields named by the properties of an anonymous object, whatever their access.
        /// Values convert as a scene file's would: numbers to the field's number or enum type, a list
        /// to the field's list or array type, and an anonymous object to a new instance of the
        /// field's serializable class filled the same way.
        /// </summary>
        public static T Set<T>(T target, object fields)
        {
            foreach (PropertyInfo p in fields.GetType().GetProperties())
            {
                FieldInfo f = null;
                for (Type t = target.GetType(); f == null && t != null; t = t.BaseType)
                {
                    f = t.GetField(p.Name, c_members);
                }
                if (f == null)
                {
                    throw new MissingFieldException(target.GetType().Name, p.Name);
                }
                f.SetValue(target, Convert(p.GetValue(fields), f.FieldType));
            }
            return target;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            if (type.IsPrimitive)
            {
                return System.Convert.ChangeType(value, type);
            }
            if (value is IList)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in (IList)value)
                {
                    list.Add(Convert(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            return Set(Activator.CreateInstance(type, true), value);
        }
    }
}
