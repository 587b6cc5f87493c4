// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable through the
// Engine), tags, layers, look-ups and SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        readonly Transform transformField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformField = new Transform();
            transformField.gameObjectField = this;
            this.components.Add(transformField);
            Engine.AddRoot(this);
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return transformField; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws a UnityException when a tag
        /// is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept as the layer here. Unity logs an error for a layer outside 0 to 31 and
        /// does not set it.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformField; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfField) return false;
                }
                return true;
            }
        }

        public bool CompareTag(string t)
        {
            // A tag that is not defined simply compares unequal in this stub, unlike Unity, which
            // logs an error for it.
            return tag == t;
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            var before = was ? Engine.BehavioursIn(this, false) : null;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            if (was && !now) Engine.Deactivate(before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectField = this;
            components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            if (activeInHierarchy && c is Behaviour b) Engine.Wake(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(transformField, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            foreach (var c in t.gameObject.components)
            {
                if (c is T x && !c.destroyed) list.Add(x);
            }
            foreach (var child in t.children.ToArray())
            {
                Collect(child, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver, false);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver, true);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options, false);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            SendMessage(methodName, value, options, true);
        }

        void SendMessage(string methodName, object value, SendMessageOptions options, bool hasValue)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour || c is Behaviour)
                {
                    received |= Messages.Send(c, methodName, value, hasValue);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots())
            {
                if (!root.activeSelf) continue;
                var found = root.name == name ? root.transform : null;
                if (found == null && name.Contains("/") && name.StartsWith(root.name + "/"))
                {
                    found = root.transform.Find(name.Substring(root.name.Length + 1));
                }
                if (found == null) found = FindDeep(root.transform, name);
                if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
            }
            return null;
        }

        static Transform FindDeep(Transform t, string name)
        {
            foreach (var child in t.children)
            {
                if (!child.gameObject.activeSelf) continue;
                if (child.name == name) return child;
                var f = FindDeep(child, name);
                if (f != null) return f;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            foreach (var go in Engine.AllObjects())
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }
}
