// Stand-in for SteamVR's SteamVR_Input: Initialize (at load) runs the game's generated
// SteamVR_Actions.PreInitialize, which fills the arrays below (nothing reads them, so the dictionary
// steps it calls do nothing). SimulatePress is the host's hook for a button press.
using System;
using System.Reflection;
using UnityEngine;

namespace Valve.VR
{
    public static class SteamVR_Input
    {
        public static SteamVR_ActionSet[] actionSets;
        public static SteamVR_Action[] actions;
        public static ISteamVR_Action_In[] actionsIn;
        public static ISteamVR_Action_Out[] actionsOut;
        public static SteamVR_Action_Vibration[] actionsVibration;
        public static SteamVR_Action_Pose[] actionsPose;
        public static SteamVR_Action_Boolean[] actionsBoolean;
        public static SteamVR_Action_Single[] actionsSingle;
        public static SteamVR_Action_Vector2[] actionsVector2;
        public static SteamVR_Action_Vector3[] actionsVector3;
        public static SteamVR_Action_Skeleton[] actionsSkeleton;
        public static ISteamVR_Action_In[] actionsNonPoseNonSkeletonIn;

        static bool initialized;
        static bool reportedMissing;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        public static void Initialize()
        {
            if (initialized) return;
            MethodInfo preInitialize = Type.GetType("Valve.VR.SteamVR_Actions, Assembly-CSharp")?.GetMethod("PreInitialize");
            if (preInitialize == null)
            {
                if (!reportedMissing) Debug.LogError("[SteamVR] Input: no generated SteamVR_Actions.PreInitialize found; actions are not set up.");
                reportedMissing = true;
                return;
            }
            try
            {
                preInitialize.Invoke(null, null);
                initialized = true;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>
        /// In SteamVR these steps build the lookups that find actions and action sets by their
        /// paths; with empty bodies here, none of those lookups is filled.
        /// </summary>
        public static void PreinitializeActionSetDictionaries()
        {
        }

        public static void PreinitializeActionDictionaries()
        {
        }

        public static void PreinitializeFinishActionSets()
        {
        }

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
