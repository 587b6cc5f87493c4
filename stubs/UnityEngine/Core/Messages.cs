// Stand-in for Unity's message dispatch: calls a script's public or private method by name, and
// logs (not throws) what it throws, as Unity does for its callbacks.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Internal
{
    public static class Messages
    {
        static readonly Dictionary<string, MethodInfo[]> cache = new Dictionary<string, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] found;
            if (cache.TryGetValue(key, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
                }
            }
            found = list.ToArray();
            cache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; a returned IEnumerator (Start as a coroutine) is started.</summary>
        public static void Call(Object target, string name)
        {
            foreach (var m in Find(target.GetType(), name))
            {
                if (m.GetParameters().Length != 0) continue;
                object result = Run(target, m, null);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return;
            }
        }

        /// <summary>Calls the named method with these arguments if the target has one that takes them.</summary>
        public static bool Invoke(Component target, string name, params object[] args)
        {
            foreach (var m in Find(target.GetType(), name))
            {
                if (m.GetParameters().Length != args.Length) continue;
                Run(target, m, args);
                return true;
            }
            return false;
        }

        /// <summary>
        /// When no method fits, this only returns false and logs nothing itself, while Unity's
        /// SendMessage with RequireReceiver logs an error.
        /// </summary>
        internal static bool Send(Component target, string name, object value, bool hasValue)
        {
            foreach (var m in Find(target.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && hasValue)
                {
                    object arg = value;
                    if (value != null && !ps[0].ParameterType.IsInstanceOfType(value))
                    {
                        try
                        {
                            arg = Convert.ChangeType(value, ps[0].ParameterType);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    Run(target, m, new[] { arg });
                    return true;
                }
                if (ps.Length == 0)
                {
                    Run(target, m, null);
                    return true;
                }
            }
            return false;
        }

        static object Run(Object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return null;
        }
    }
}
