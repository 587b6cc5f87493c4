// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the look-ups forward to the
// GameObject; enabling calls OnEnable/OnDisable; MonoBehaviour runs coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Internal;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            // Still gives the GameObject after the component is destroyed; Unity throws
            // MissingReferenceException.
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField.transform; }
        }

        public override string name
        {
            get { return gameObjectField.name; }
            set { gameObjectField.name = value; }
        }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public bool CompareTag(string t)
        {
            return gameObjectField.CompareTag(t);
        }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return gameObjectField.GetComponentInParent<T>(includeInactive); }
        public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObjectField.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectField.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectField.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, onEnableCalled;

        // OnEnable and OnDisable, with the state that isActiveAndEnabled reports (true from OnEnable on).
        internal void CallEnable()
        {
            onEnableCalled = true;
            Messages.Call(this, "OnEnable");
        }

        internal void CallDisable()
        {
            onEnableCalled = false;
            Messages.Call(this, "OnDisable");
        }

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awoken && gameObjectField != null && gameObjectField.activeInHierarchy && !destroyed)
                {
                    if (value) CallEnable();
                    else CallDisable();
                }
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            m_Enabled = value;
        }

        public bool isActiveAndEnabled
        {
            get { return onEnableCalled && !destroyed; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            if (co.done) coroutines.Remove(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
        }

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Call(so, "Awake");
            Messages.Call(so, "OnEnable");
            return so;
        }
    }
}
