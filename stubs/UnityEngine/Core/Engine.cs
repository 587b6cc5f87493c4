// Stand-in for Unity's player loop: the scene's root objects, activation, the frame (Start, Update,
// coroutines, LateUpdate, OnGUI, end of frame, destroys, scene loads) and the script execution order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Internal
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

        /// <summary>Script execution order: lower runs first; unlisted types run at 0.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        public static float FrameTime = 1f / 60f;

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            return roots.IndexOf(go);
        }

        public static GameObject[] Roots()
        {
            return roots.ToArray();
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t.children) Walk(c, list);
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var go in AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!c.destroyed) yield return c;
                }
            }
        }

        static int Order(Behaviour b)
        {
            int o;
            return ExecutionOrder.TryGetValue(b.GetType(), out o) ? o : 0;
        }

        // In execution order; scene order among equals.
        static List<Behaviour> Sorted(IEnumerable<Behaviour> behaviours)
        {
            return behaviours.Select((b, i) => new { b, i }).OrderBy(x => Order(x.b)).ThenBy(x => x.i).Select(x => x.b).ToList();
        }

        /// <summary>Behaviours of a subtree, active ones only unless includeInactive, in execution order.</summary>
        internal static List<Behaviour> BehavioursIn(GameObject go, bool includeInactive)
        {
            return Sorted(go.GetComponentsInChildren<Behaviour>(includeInactive));
        }

        internal static void Activate(GameObject go)
        {
            foreach (var b in BehavioursIn(go, false))
            {
                if (b.gameObject.activeInHierarchy) Wake(b);
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy) b.CallEnable();
        }

        internal static void Deactivate(List<Behaviour> wereActive)
        {
            foreach (var b in wereActive)
            {
                if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                if (b.awoken && b.enabled && !b.destroyed) b.CallDisable();
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(BehavioursIn(go, false));
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (var c in all)
                {
                    if (c is Behaviour b && b.awoken) Messages.Call(b, "OnDestroy");
                }
                foreach (var c in all)
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                }
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                else roots.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.awoken && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                        b.CallDisable();
                    }
                    if (b.awoken) Messages.Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                Messages.Call(obj, "OnDestroy");
                obj.destroyed = true;
            }
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Frame()
        {
            // The frame has no FixedUpdate or physics step. Unity calls FixedUpdate at its fixed
            // rate ahead of Update.
            Time.Advance(FrameTime);
            Input.BeginFrame();

            var behaviours = AllBehaviours();
            // Scripts made by another's Start start in the same frame, before any Update.
            for (var fresh = behaviours; fresh.Count > 0; fresh = AllBehaviours().Where(b => !b.started && b.isActiveAndEnabled).ToList())
            {
                foreach (var b in fresh)
                {
                    if (!b.started && b.isActiveAndEnabled)
                    {
                        b.started = true;
                        Messages.Call(b, "Start");
                    }
                }
                behaviours = AllBehaviours();
            }
            foreach (var b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled) Messages.Call(b, "Update");
            }
            foreach (var b in behaviours)
            {
                if (b is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Coroutine.Tick(mb, false);
            }
            foreach (var b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
            }
            var guiEvents = Input.TakeGuiEvents();
            // OnGUI receives only the queued input events and this one Repaint. Unity also calls
            // OnGUI with a Layout event ahead of each of these.
            guiEvents.Add(new Event { type = EventType.Repaint });
            foreach (var e in guiEvents)
            {
                Event.current = e;
                foreach (var b in behaviours)
                {
                    if (b.started && b.isActiveAndEnabled) Messages.Call(b, "OnGUI");
                }
            }
            Event.current = null;
            foreach (var b in behaviours)
            {
                if (b is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Coroutine.Tick(mb, true);
            }

            foreach (var d in pendingDestroy.ToArray())
            {
                if (d.Value <= Time.time + 1e-4f)
                {
                    pendingDestroy.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            SceneManagement.SceneManager.ProcessLoads();
            Input.EndFrame();
        }

        /// <summary>Activates scene roots built inactive, waking all their scripts in execution order.</summary>
        public static void ActivateTogether(IEnumerable<GameObject> sceneRoots)
        {
            var list = sceneRoots.ToList();
            foreach (var r in list) r.activeSelfField = true;
            var all = new List<Behaviour>();
            foreach (var r in list) all.AddRange(r.GetComponentsInChildren<Behaviour>(false));
            foreach (var b in Sorted(all))
            {
                if (b.gameObject.activeInHierarchy) Wake(b);
            }
        }

        /// <summary>Forgets every object and the clock without callbacks (a new player run or test).</summary>
        public static void Reset()
        {
            roots.Clear();
            pendingDestroy.Clear();
            ExecutionOrder.Clear();
            Time.Reset();
            AssetBundle.HostReset();
        }

        /// <summary>Destroys every object as Unity does when the player quits (OnDisable, OnDestroy).</summary>
        public static void Shutdown()
        {
            foreach (var b in AllBehaviours()) Messages.Call(b, "OnApplicationQuit");
            foreach (var r in roots.ToArray()) DestroyNow(r);
        }

        /// <summary>Destroys the roots that a single-mode scene load replaces.</summary>
        internal static void UnloadScene()
        {
            foreach (var r in roots.ToArray())
            {
                DestroyNow(r);
            }
            pendingDestroy.Clear();
        }

        static List<Behaviour> AllBehaviours()
        {
            var all = new List<Behaviour>();
            foreach (var r in roots.ToArray())
            {
                if (r.activeSelf) all.AddRange(r.GetComponentsInChildren<Behaviour>(false));
            }
            return Sorted(all);
        }

        /// <summary>Calls the [RuntimeInitializeOnLoadMethod] static methods of an assembly.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Each marked method runs here at once, whatever RuntimeInitializeLoadType its
                    // attribute names. Unity runs BeforeSceneLoad methods before the first scene
                    // loads and the default AfterSceneLoad ones after it.
                    if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
                }
            }
        }
    }
}
