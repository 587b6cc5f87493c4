// Stand-in for Unity's Instantiate: clones a GameObject subtree (or a ScriptableObject), copies the
// serialized fields deeply, and points references into the copied subtree at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Internal
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CreateTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            Engine.RemoveRoot(clone);
            clone.transform.parentField = parent;
            if (parent != null) parent.children.Add(clone.transform);
            else Engine.AddRoot(clone);
            if (worldPose)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            clone.activeSelfField = source.activeSelf;
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelfField = false;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObjectField = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CreateTree(child.gameObject, map);
                Engine.RemoveRoot(childCopy);
                childCopy.transform.parentField = go.transform;
                go.transform.children.Add(childCopy.transform);
                childCopy.activeSelfField = child.gameObject.activeSelf;
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in JsonUtility.SerializedFields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0, f.GetValue(to)));
            }
            if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
        }

        static object Copy(object value, Type type, Dictionary<object, object> map, int depth, object fallback)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (depth > 10) return fallback;
            // Delegates are copied here, and each invocation whose target lies in the cloned
            // subtree is rebound to that target's copy. Unity's serializer does not copy delegate
            // fields, so in a Unity clone they keep their initial values.
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (var one in d.GetInvocationList())
                {
                    object target;
                    var part = one.Target != null && map.TryGetValue(one.Target, out target)
                        ? Delegate.CreateDelegate(one.GetType(), target, one.Method)
                        : one;
                    result = Delegate.Combine(result, part);
                }
                return result;
            }
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Copy(arr.GetValue(i), t.GetElementType(), map, depth + 1, null), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(Copy(item, t.GetGenericArguments()[0], map, depth + 1, null));
                return list;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                var copy = RuntimeHelpers.GetUninitializedObject(t);
                // This copies every instance field of the class, including private ones without
                // SerializeField and ones marked NonSerialized, and no constructor runs. Unity
                // copies only the fields its serializer writes.
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                {
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1, null));
                    }
                }
                return copy;
            }
            return fallback;
        }
    }
}
