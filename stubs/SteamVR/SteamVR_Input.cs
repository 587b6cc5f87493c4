// Stand-in for SteamVR's SteamVR_Input: initialisation runs the game's generated
// Valve.VR.SteamVR_Actions.PreInitialize (found by reflection, as it lives in the game's assembly),
// which creates the sets and actions and fills the arrays below; the dictionaries by path are built
// in the steps it calls. Initialize runs at load, on demand, or the first time an array is read.
// SimulatePress is the host's hook for a controller button press.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Valve.VR
{
    public static class SteamVR_Input
    {
        static SteamVR_ActionSet[] m_actionSets;
        static SteamVR_Action[] m_actions;
        static ISteamVR_Action_In[] m_actionsIn;
        static ISteamVR_Action_Out[] m_actionsOut;
        static SteamVR_Action_Vibration[] m_actionsVibration;
        static SteamVR_Action_Pose[] m_actionsPose;
        static SteamVR_Action_Boolean[] m_actionsBoolean;
        static SteamVR_Action_Single[] m_actionsSingle;
        static SteamVR_Action_Vector2[] m_actionsVector2;
        static SteamVR_Action_Vector3[] m_actionsVector3;
        static SteamVR_Action_Skeleton[] m_actionsSkeleton;
        static ISteamVR_Action_In[] m_actionsNonPoseNonSkeletonIn;

        static readonly Dictionary<string, SteamVR_ActionSet> actionSetsByPath = new Dictionary<string, SteamVR_ActionSet>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, SteamVR_Action> actionsByPath = new Dictionary<string, SteamVR_Action>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, SteamVR_Action[]> actionsBySet = new Dictionary<string, SteamVR_Action[]>(StringComparer.OrdinalIgnoreCase);

        static bool initializing;
        static bool reportedMissing;

        public static bool initialized { get; private set; }

        public static SteamVR_ActionSet[] actionSets { get { EnsureInitialized(); return m_actionSets; } set { m_actionSets = value; } }
        public static SteamVR_Action[] actions { get { EnsureInitialized(); return m_actions; } set { m_actions = value; } }
        public static ISteamVR_Action_In[] actionsIn { get { EnsureInitialized(); return m_actionsIn; } set { m_actionsIn = value; } }
        public static ISteamVR_Action_Out[] actionsOut { get { EnsureInitialized(); return m_actionsOut; } set { m_actionsOut = value; } }
        public static SteamVR_Action_Vibration[] actionsVibration { get { EnsureInitialized(); return m_actionsVibration; } set { m_actionsVibration = value; } }
        public static SteamVR_Action_Pose[] actionsPose { get { EnsureInitialized(); return m_actionsPose; } set { m_actionsPose = value; } }
        public static SteamVR_Action_Boolean[] actionsBoolean { get { EnsureInitialized(); return m_actionsBoolean; } set { m_actionsBoolean = value; } }
        public static SteamVR_Action_Single[] actionsSingle { get { EnsureInitialized(); return m_actionsSingle; } set { m_actionsSingle = value; } }
        public static SteamVR_Action_Vector2[] actionsVector2 { get { EnsureInitialized(); return m_actionsVector2; } set { m_actionsVector2 = value; } }
        public static SteamVR_Action_Vector3[] actionsVector3 { get { EnsureInitialized(); return m_actionsVector3; } set { m_actionsVector3 = value; } }
        public static SteamVR_Action_Skeleton[] actionsSkeleton { get { EnsureInitialized(); return m_actionsSkeleton; } set { m_actionsSkeleton = value; } }
        public static ISteamVR_Action_In[] actionsNonPoseNonSkeletonIn { get { EnsureInitialized(); return m_actionsNonPoseNonSkeletonIn; } set { m_actionsNonPoseNonSkeletonIn = value; } }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void InitializeOnLoad()
        {
            Initialize();
        }

        public static void Initialize(bool force = false)
        {
            if (initializing || (initialized && !force)) return;
            Type generated = FindGeneratedActions();
            MethodInfo preInitialize = generated != null
                ? generated.GetMethod("PreInitialize", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                : null;
            if (preInitialize == null)
            {
                if (!reportedMissing) Debug.LogError("[SteamVR] Input: no generated SteamVR_Actions.PreInitialize found; actions are not set up.");
                reportedMissing = true;
                return;
            }
            initializing = true;
            try
            {
                preInitialize.Invoke(null, null);
                initialized = true;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            finally
            {
                initializing = false;
            }
        }

        static void EnsureInitialized()
        {
            if (!initialized) Initialize();
        }

        static Type FindGeneratedActions()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType("Valve.VR.SteamVR_Actions") ?? assembly.GetType("SteamVR_Actions");
                if (t != null) return t;
            }
            try
            {
                // The game's assembly may not be loaded yet when this runs first.
                Assembly game = Assembly.Load(new AssemblyName("Assembly-CSharp"));
                return game.GetType("Valve.VR.SteamVR_Actions") ?? game.GetType("SteamVR_Actions");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static void PreinitializeActionSetDictionaries()
        {
            actionSetsByPath.Clear();
            if (m_actionSets == null) return;
            foreach (SteamVR_ActionSet set in m_actionSets)
            {
                if (set != null && set.fullPath != null) actionSetsByPath[set.fullPath] = set;
            }
        }

        public static void PreinitializeActionDictionaries()
        {
            actionsByPath.Clear();
            if (m_actions == null) return;
            foreach (SteamVR_Action action in m_actions)
            {
                if (action != null && action.fullPath != null) actionsByPath[action.fullPath] = action;
            }
        }

        /// <summary>Files every action under the set whose path its own path starts with.</summary>
        public static void PreinitializeFinishActionSets()
        {
            actionsBySet.Clear();
            foreach (string setPath in actionSetsByPath.Keys)
            {
                var list = new List<SteamVR_Action>();
                foreach (var pair in actionsByPath)
                {
                    if (pair.Key.StartsWith(setPath + "/", StringComparison.OrdinalIgnoreCase)) list.Add(pair.Value);
                }
                actionsBySet[setPath] = list.ToArray();
            }
        }

        internal static SteamVR_Action[] ActionsOfSet(string setPath)
        {
            EnsureInitialized();
            SteamVR_Action[] found;
            return setPath != null && actionsBySet.TryGetValue(setPath, out found) ? found : new SteamVR_Action[0];
        }

        /// <summary>Host hook: presses a button action on a source for the coming frame.</summary>
        public static void SimulatePress(SteamVR_Input_Sources source, SteamVR_Action_Boolean action)
        {
            if (action == null)
            {
                Debug.LogWarning("[SteamVR] Input: no action to press on " + source);
                return;
            }
            action.Press(source);
        }
    }
}
