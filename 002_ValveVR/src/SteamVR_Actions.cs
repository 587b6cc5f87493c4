/*
 * Registers the one action set and sixteen actions that SteamVR input uses here, and exposes them
 * through static and per-set properties. Startup goes through PreInitialize, which creates the set
 * and the actions from path strings and stores them in private static fields. It then hands them
 * to SteamVR_Input as a set array and as arrays grouped by direction and value type. The steps
 * must run in a fixed order, because every public getter reads its private field through GetCopy
 * and those fields start out unassigned. Reads of any getter before PreInitialize runs find those
 * fields unassigned.
 */
using UnityEngine;

namespace Valve.VR
{
    /// <summary>
    /// Action set for the "/actions/default" path created in StartPreInitActionSets; every property
    /// here forwards to the matching static getter on SteamVR_Actions, so it returns whatever that
    /// getter's GetCopy call yields.
    /// </summary>
    public class SteamVR_Input_ActionSet_default : SteamVR_ActionSet
    {
        /// <summary>
        /// Each property is virtual, so a subclass can return a different action object than the
        /// static one SteamVR_Actions holds.
        /// </summary>
        public virtual SteamVR_Action_Pose Pose
        {
            get
            {
                return SteamVR_Actions.default_Pose;
            }
        }
        /// <summary>
        /// The left and right skeleton properties are separate actions created from separate paths
        /// in PreInitActions; they are not one action shared by both hands.
        /// </summary>
        public virtual SteamVR_Action_Skeleton SkeletonLeftHand
        {
            get
            {
                return SteamVR_Actions.default_SkeletonLeftHand;
            }
        }
        public virtual SteamVR_Action_Skeleton SkeletonRightHand
        {
            get
            {
                return SteamVR_Actions.default_SkeletonRightHand;
            }
        }
        /// <summary>
        /// Activate, the eight Expression properties, Teleport and Grab are all Boolean actions,
        /// and they are the eleven entries later placed in SteamVR_Input.actionsBoolean.
        /// </summary>
        public virtual SteamVR_Action_Boolean Activate
        {
            get
            {
                return SteamVR_Actions.default_Activate;
            }
        }
        public virtual SteamVR_Action_Boolean Expression1
        {
            get
            {
                return SteamVR_Actions.default_Expression1;
            }
        }
        public virtual SteamVR_Action_Boolean Expression2
        {
            get
            {
                return SteamVR_Actions.default_Expression2;
            }
        }
        public virtual SteamVR_Action_Boolean Expression3
        {
            get
            {
                return SteamVR_Actions.default_Expression3;
            }
        }
        public virtual SteamVR_Action_Boolean Expression4
        {
            get
            {
                return SteamVR_Actions.default_Expression4;
            }
        }
        public virtual SteamVR_Action_Boolean Expression5
        {
            get
            {
                return SteamVR_Actions.default_Expression5;
            }
        }
        public virtual SteamVR_Action_Boolean Expression6
        {
            get
            {
                return SteamVR_Actions.default_Expression6;
            }
        }
        public virtual SteamVR_Action_Boolean Expression7
        {
            get
            {
                return SteamVR_Actions.default_Expression7;
            }
        }
        public virtual SteamVR_Action_Boolean Expression8
        {
            get
            {
                return SteamVR_Actions.default_Expression8;
            }
        }
        /// <summary>
        /// GrabScroll is the only Vector2 action in the set and the only entry in
        /// SteamVR_Input.actionsVector2.
        /// </summary>
        public virtual SteamVR_Action_Vector2 GrabScroll
        {
            get
            {
                return SteamVR_Actions.default_GrabScroll;
            }
        }
        public virtual SteamVR_Action_Boolean Teleport
        {
            get
            {
                return SteamVR_Actions.default_Teleport;
            }
        }
        public virtual SteamVR_Action_Boolean Grab
        {
            get
            {
                return SteamVR_Actions.default_Grab;
            }
        }
        /// <summary>
        /// Haptic is the only output action: its path uses "/out/" where every other action uses
        /// "/in/", and it is left out of actionsIn.
        /// </summary>
        public virtual SteamVR_Action_Vibration Haptic
        {
            get
            {
                return SteamVR_Actions.default_Haptic;
            }
        }
    }
    /// <summary>
    /// Holds the private static instances and hands them out through GetCopy; callers should call
    /// PreInitialize once before reading any getter.
    /// </summary>
    public class SteamVR_Actions
    {
        /// <summary>
        /// Assigned by StartPreInitActionSets; null until then, so _default cannot be read earlier.
        /// </summary>
        private static SteamVR_Input_ActionSet_default p__default;
        /// <summary>
        /// Each p_default_ field below is assigned only in PreInitActions, from a path ending in
        /// the action's name.
        /// </summary>
        private static SteamVR_Action_Pose p_default_Pose;
        private static SteamVR_Action_Skeleton p_default_SkeletonLeftHand;
        private static SteamVR_Action_Skeleton p_default_SkeletonRightHand;
        private static SteamVR_Action_Boolean p_default_Activate;
        private static SteamVR_Action_Boolean p_default_Expression1;
        private static SteamVR_Action_Boolean p_default_Expression2;
        private static SteamVR_Action_Boolean p_default_Expression3;
        private static SteamVR_Action_Boolean p_default_Expression4;
        private static SteamVR_Action_Boolean p_default_Expression5;
        private static SteamVR_Action_Boolean p_default_Expression6;
        private static SteamVR_Action_Boolean p_default_Expression7;
        private static SteamVR_Action_Boolean p_default_Expression8;
        private static SteamVR_Action_Vector2 p_default_GrabScroll;
        private static SteamVR_Action_Boolean p_default_Teleport;
        private static SteamVR_Action_Boolean p_default_Grab;
        private static SteamVR_Action_Vibration p_default_Haptic;
        /// <summary>
        /// Every read calls GetCopy on the stored set, so callers go through this getter rather
        /// than the private field.
        /// </summary>
        public static SteamVR_Input_ActionSet_default _default
        {
            get
            {
                return p__default.GetCopy<SteamVR_Input_ActionSet_default>();
            }
        }
        /// <summary>
        /// First step of PreInitialize; it must run before anything reads _default.
        /// </summary>
        private static void StartPreInitActionSets()
        {
            // The assignment has to come before the next statement, which reads _default and
            // therefore reads this field.
            p__default = SteamVR_ActionSet.Create<SteamVR_Input_ActionSet_default>("/actions/default");
            // A one-element array: the default set is the only action set registered.
            SteamVR_Input.actionSets = new SteamVR_ActionSet[] {
                    _default};
        }
        /// <summary>
        /// Each static action getter calls GetCopy on its private field on every read. Each array
        /// in InitializeActionArrays therefore receives the result of its own call.
        /// </summary>
        public static SteamVR_Action_Pose default_Pose
        {
            get
            {
                return p_default_Pose.GetCopy<SteamVR_Action_Pose>();
            }
        }
        /// <summary>
        /// The left and right skeleton getters read different fields, so they return different
        /// actions.
        /// </summary>
        public static SteamVR_Action_Skeleton default_SkeletonLeftHand
        {
            get
            {
                return p_default_SkeletonLeftHand.GetCopy<SteamVR_Action_Skeleton>();
            }
        }
        public static SteamVR_Action_Skeleton default_SkeletonRightHand
        {
            get
            {
                return p_default_SkeletonRightHand.GetCopy<SteamVR_Action_Skeleton>();
            }
        }
        public static SteamVR_Action_Boolean default_Activate
        {
            get
            {
                return p_default_Activate.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression1
        {
            get
            {
                return p_default_Expression1.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression2
        {
            get
            {
                return p_default_Expression2.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression3
        {
            get
            {
                return p_default_Expression3.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression4
        {
            get
            {
                return p_default_Expression4.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression5
        {
            get
            {
                return p_default_Expression5.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression6
        {
            get
            {
                return p_default_Expression6.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression7
        {
            get
            {
                return p_default_Expression7.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Expression8
        {
            get
            {
                return p_default_Expression8.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        /// <summary>
        /// Returns the Vector2 action created from "/actions/default/in/GrabScroll".
        /// </summary>
        public static SteamVR_Action_Vector2 default_GrabScroll
        {
            get
            {
                return p_default_GrabScroll.GetCopy<SteamVR_Action_Vector2>();
            }
        }
        public static SteamVR_Action_Boolean default_Teleport
        {
            get
            {
                return p_default_Teleport.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        public static SteamVR_Action_Boolean default_Grab
        {
            get
            {
                return p_default_Grab.GetCopy<SteamVR_Action_Boolean>();
            }
        }
        /// <summary>
        /// Returns the output action created from "/actions/default/out/Haptic"; it is listed in
        /// actionsOut and actionsVibration only, besides the full actions array.
        /// </summary>
        public static SteamVR_Action_Vibration default_Haptic
        {
            get
            {
                return p_default_Haptic.GetCopy<SteamVR_Action_Vibration>();
            }
        }
        /// <summary>
        /// Builds the arrays SteamVR_Input keeps. It reads the public getters, so PreInitActions
        /// must have assigned every field first. A new action needs an entry in actions, in
        /// actionsIn or actionsOut, in its type array, and in actionsNonPoseNonSkeletonIn if it is
        /// an input that is neither pose nor skeleton.
        /// </summary>
        private static void InitializeActionArrays()
        {
            // All sixteen actions, in the same order they are created in PreInitActions.
            SteamVR_Input.actions = new SteamVR_Action[] {
                    default_Pose,
                    default_SkeletonLeftHand,
                    default_SkeletonRightHand,
                    default_Activate,
                    default_Expression1,
                    default_Expression2,
                    default_Expression3,
                    default_Expression4,
                    default_Expression5,
                    default_Expression6,
                    default_Expression7,
                    default_Expression8,
                    default_GrabScroll,
                    default_Teleport,
                    default_Grab,
                    default_Haptic};
            // Fifteen entries: the full list minus Haptic, the one output action.
            SteamVR_Input.actionsIn = new ISteamVR_Action_In[] {
                    default_Pose,
                    default_SkeletonLeftHand,
                    default_SkeletonRightHand,
                    default_Activate,
                    default_Expression1,
                    default_Expression2,
                    default_Expression3,
                    default_Expression4,
                    default_Expression5,
                    default_Expression6,
                    default_Expression7,
                    default_Expression8,
                    default_GrabScroll,
                    default_Teleport,
                    default_Grab};
            // Haptic is the single output action, so actionsOut and actionsVibration each hold
            // just that one entry.
            SteamVR_Input.actionsOut = new ISteamVR_Action_Out[] {
                    default_Haptic};
            SteamVR_Input.actionsVibration = new SteamVR_Action_Vibration[] {
                    default_Haptic};
            // Pose is the only pose action.
            SteamVR_Input.actionsPose = new SteamVR_Action_Pose[] {
                    default_Pose};
            // Eleven entries: Activate, Expression1 to Expression8, Teleport and Grab.
            SteamVR_Input.actionsBoolean = new SteamVR_Action_Boolean[] {
                    default_Activate,
                    default_Expression1,
                    default_Expression2,
                    default_Expression3,
                    default_Expression4,
                    default_Expression5,
                    default_Expression6,
                    default_Expression7,
                    default_Expression8,
                    default_Teleport,
                    default_Grab};
            // No Single actions exist, so this array is set to zero length rather than left null.
            SteamVR_Input.actionsSingle = new SteamVR_Action_Single[] {
                    };
            SteamVR_Input.actionsVector2 = new SteamVR_Action_Vector2[] {
                    default_GrabScroll};
            // Likewise zero length, since no Vector3 actions are created.
            SteamVR_Input.actionsVector3 = new SteamVR_Action_Vector3[] {
                    };
            // Both hands' skeleton actions, left first.
            SteamVR_Input.actionsSkeleton = new SteamVR_Action_Skeleton[] {
                    default_SkeletonLeftHand,
                    default_SkeletonRightHand};
            // Twelve entries: actionsIn with Pose and the two skeleton actions removed.
            SteamVR_Input.actionsNonPoseNonSkeletonIn = new ISteamVR_Action_In[] {
                    default_Activate,
                    default_Expression1,
                    default_Expression2,
                    default_Expression3,
                    default_Expression4,
                    default_Expression5,
                    default_Expression6,
                    default_Expression7,
                    default_Expression8,
                    default_GrabScroll,
                    default_Teleport,
                    default_Grab};
        }
        /// <summary>
        /// Creates each action from its path and stores it in its private field; until this runs,
        /// every static action getter reads an unassigned field.
        /// </summary>
        private static void PreInitActions()
        {
            p_default_Pose = SteamVR_Action.Create<SteamVR_Action_Pose>("/actions/default/in/Pose");
            p_default_SkeletonLeftHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonLeftHand");
            p_default_SkeletonRightHand = SteamVR_Action.Create<SteamVR_Action_Skeleton>("/actions/default/in/SkeletonRightHand");
            p_default_Activate = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Activate");
            p_default_Expression1 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression1");
            p_default_Expression2 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression2");
            p_default_Expression3 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression3");
            p_default_Expression4 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression4");
            p_default_Expression5 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression5");
            p_default_Expression6 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression6");
            p_default_Expression7 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression7");
            p_default_Expression8 = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Expression8");
            p_default_GrabScroll = SteamVR_Action.Create<SteamVR_Action_Vector2>("/actions/default/in/GrabScroll");
            p_default_Teleport = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Teleport");
            p_default_Grab = SteamVR_Action.Create<SteamVR_Action_Boolean>("/actions/default/in/Grab");
            // Only this action's path uses "/out/", which matches its place in actionsOut rather
            // than actionsIn.
            p_default_Haptic = SteamVR_Action.Create<SteamVR_Action_Vibration>("/actions/default/out/Haptic");
        }
        /// <summary>
        /// Entry point for setup. The order is needed because later steps read what earlier ones
        /// assign.
        /// </summary>
        public static void PreInitialize()
        {
            // Creates the set and fills SteamVR_Input.actionSets before the set dictionaries are
            // prepared.
            StartPreInitActionSets();

            // Runs after actionSets is filled and before any action is created.
            SteamVR_Input.PreinitializeActionSetDictionaries();

            // Actions have to exist before the arrays are built, because the arrays read them
            // through the getters.
            PreInitActions();
            // Fills every SteamVR_Input action array used by the dictionary step that follows.
            InitializeActionArrays();

            // Runs only after InitializeActionArrays has filled the action arrays.
            SteamVR_Input.PreinitializeActionDictionaries();

            // Last step, after both the set and action dictionaries are prepared.
            SteamVR_Input.PreinitializeFinishActionSets();
        }
    }
}
