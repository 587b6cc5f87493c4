/*
 * Binds tracked VR devices to an avatar's VRIK solver and saves or reloads those bindings. Awake
 * puts the avatar on the T-pose controller, and once the animator's "initialized" bool (set by
 * TPoseBehavior) is true, Update calls PositionRef to move the reference markers onto their bones.
 * Calibrate either starts a countdown that Update runs down or calls AssignReferences at once.
 * AssignReferences pairs each connected tracker with a marker, creates a target object under the
 * tracker and wires it into the solver through SetTargetForType. ResetCalibration undoes this
 * through ResetIK, and SaveCalibration and LoadCalibration store and reapply the targets' local
 * poses keyed by device serial number.
 */
using RootMotion.FinalIK;
using System.Collections.Generic;
using Valve.VR;
using System.IO;
using Valve.VR.InteractionSystem;
using UnityEngine;
using System.Reflection;
using Crosstales.FB;
using UnityEngine.UI;
using VRM;

public class Calibrator : MonoBehaviour
{
    /// <summary>
    /// Replaced in Awake by LoadAvatar.avatarIk, so any value set in the inspector is discarded.
    /// </summary>
    public VRIK ik;
    /// <summary>
    /// Both countdown labels always show the same text.
    /// </summary>
    public Text countdownText;
    public Text countdownText2;
    public GameObject referenceRootPrefab;
    public RuntimeAnimatorController TPoseAnimatorController;
    public RuntimeAnimatorController gestureAnimationController;
    public GameObject activableContainer;
    /// <summary>
    /// When true, AssignReferences first binds the head and both hands from
    /// TrackedManager.initialObjects and sets the avatar scale, before the general matching loop.
    /// </summary>
    public bool simpleMode;

    public SteamVR_Action_Pose pose;
    public Material lineMaterial;

    /// <summary>
    /// Markers found under the instantiated reference prefab in Start.
    /// </summary>
    private ReferencePoint[] references;
    /// <summary>
    /// Every target object created by a calibration; ResetIK destroys them and SaveCalibration
    /// reads their local poses.
    /// </summary>
    private List<GameObject> targetList;
    /// <summary>
    /// Set true as soon as Calibrate is called, even while a countdown is still running.
    /// </summary>
    private bool calibrated;
    public bool Calibrated => calibrated;
    private bool refPositioned;
    /// <summary>
    /// Seconds left before AssignReferences runs; only a value above zero makes Update count down.
    /// </summary>
    private float countdown;

    private Animator ikAnimator;

    /// <summary>
    /// Render models hidden by DisableModel; ResetCalibration shows them again and clears the list.
    /// </summary>
    private List<GameObject> models;

    private GameObject referenceInstance;

    /// <summary>
    /// Physics bone components stay disabled while the avatar is in T-pose and are enabled by
    /// ResetDynamic after assignment.
    /// </summary>
    private DynamicBone[] dynamicBones;
    private VRMSpringBone[] springBones;

    /// <summary>
    /// Trackers chosen through FixedAssign; in AssignReferences these win over the nearest-marker
    /// match.
    /// </summary>
    private Dictionary<ReferenceType, TrackedPoint> fixedAssignments;
    /// <summary>
    /// Marker types hidden by DisableReference; the set makes repeated calls do nothing.
    /// </summary>
    private HashSet<ReferenceType> disabledReferences;

    /// <summary>
    /// Runs before Start, so the avatar is already on the T-pose controller when markers are later
    /// snapped to bones.
    /// </summary>
    void Awake()
    {
        ik = LoadAvatar.avatarIk;
        ikAnimator = ik.GetComponent<Animator>();

        if (ikAnimator)
        {
            ikAnimator.runtimeAnimatorController = TPoseAnimatorController;

        }

    }

    void Start()
    {
        // The marker prefab is spawned at the avatar's pose, as a sibling under the avatar's
        // parent.
        referenceInstance =
            Instantiate(referenceRootPrefab, ik.transform.position, ik.transform.rotation, ik.transform.parent);
        references = referenceInstance.GetComponentsInChildren<ReferencePoint>();
        targetList = new List<GameObject>();
        calibrated = false;
        refPositioned = false;

        models = new List<GameObject>();

        dynamicBones = ik.GetComponentsInChildren<DynamicBone>();

        foreach (var d in dynamicBones)
        {
            d.enabled = false;
        }

        springBones = ik.GetComponentsInChildren<VRMSpringBone>();

        foreach (var s in springBones)
        {
            s.enabled = false;
        }

        fixedAssignments = new Dictionary<ReferenceType, TrackedPoint>();
        disabledReferences = new HashSet<ReferenceType>();
    }
    // Update is called once per frame
    void Update()
    {
        // Markers are placed only after the animator reports "initialized", so bone positions are
        // read once the T-pose state has run its IK pass.
        if (!refPositioned && ikAnimator && ikAnimator.GetBool("initialized"))
            PositionRef();

        

        // With Calibrate(3) the label shows 3, then 2 and 1 (CeilToInt of 2.98 is 3); when the
        // time reaches zero or below, the labels are cleared and AssignReferences runs once.
        if (countdown > 0)
        {
            countdown -= Time.deltaTime;
            if (countdown <= 0)
            {
                countdownText.text = "";
                countdownText2.text = countdownText.text;
                AssignReferences();

            }
            else
            {
                countdownText.text = Mathf.CeilToInt(countdown).ToString();
                countdownText2.text = countdownText.text;
            }

        }

    }

    /// <summary>
    /// Linear search returning the first marker of the type, or null. DisableReference and
    /// FixedAssign use the result directly, so the prefab must contain a marker of each type they
    /// are given.
    /// </summary>
    private ReferencePoint FindReference(ReferenceType type)
    {
        foreach (var r in references)
        {
            if (r.type == type)
                return r;
        }

        return null;
    }

    /// <summary>
    /// A hidden marker is skipped by FindNearestReference, since that checks activeSelf.
    /// </summary>
    public void DisableReference(ReferenceType referenceType)
    {

        if (disabledReferences.Add(referenceType))
        {
            var reference = FindReference(referenceType);

            reference.PreAssign(null, null);
            reference.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// An index of -1 clears the fixed tracker for the type; any other value indexes
    /// TrackedManager.instance.trackedPoints and must be in range.
    /// </summary>
    public void FixedAssign(ReferenceType referenceType, int index)
    {
        var reference = FindReference(referenceType);

        // Re-enables the marker in case DisableReference hid it; the type leaves
        // disabledReferences, so a later DisableReference hides it again.
        reference.gameObject.SetActive(true);
        disabledReferences.Remove(referenceType);

        if (index == -1)
        {
            fixedAssignments.Remove(referenceType);
            reference.PreAssign(null, null);
        }
        else
        {
            // Overwrites any tracker fixed earlier for this type.
            fixedAssignments[referenceType] = TrackedManager.instance.trackedPoints[index];
            reference.PreAssign(TrackedManager.instance.trackedPoints[index], lineMaterial);
        }
    }

    /// <summary>
    /// Does nothing unless calibrated. ResetIK runs first so the solver targets are cleared before
    /// the markers, models and UI are shown again.
    /// </summary>
    public void ResetCalibration()
    {
        if (calibrated)
        {
            ResetIK();
            countdownText.text = "";
            countdownText2.text = "";
            // Zeroing the countdown cancels a pending one, so Update will not call
            // AssignReferences later.
            countdown = 0;
            calibrated = false;


            foreach (var m in models)
            {
                m.SetActive(true);
            }

            models.Clear();

            referenceInstance.SetActive(true);
            activableContainer.SetActive(true);

            foreach (var d in dynamicBones)
            {
                d.enabled = false;
            }

            foreach (var s in springBones)
            {
                s.Setup(false);
                s.enabled = false;
            }

            if (ikAnimator != null)
            {
                ikAnimator.runtimeAnimatorController = TPoseAnimatorController;
            }

            // Each Hand's attachment and hover points go back to its own transform, undoing the
            // redirection done in AssignReferences.
            var handList = FindObjectsOfType<Hand>();
            foreach (var hand in handList)
            {
                hand.objectAttachmentPoint = hand.transform;
                hand.hoverSphereTransform = hand.transform;
            }

        }

    }

    /// <summary>
    /// Works as a toggle: the first call calibrates after delay seconds, or at once for 0, and the
    /// next call resets. Because calibrated is set immediately, a second call during a countdown
    /// cancels it through ResetCalibration.
    /// </summary>
    public void Calibrate(int delay)
    {
        if (!calibrated)
        {
            if (delay != 0)
            {
                countdown = delay;
            }
            else
            {
                AssignReferences();
            }

            calibrated = true;

        }
        else
        {
            ResetCalibration();
        }
    }

    /// <summary>
    /// Only markers without a bone get one from FindBone and are moved onto it. That bone must
    /// exist, since its position is read directly, so every marker type must be one FindBone maps
    /// and the avatar must have.
    /// </summary>
    public void PositionRef()
    {
        if (!refPositioned)
        {
            foreach (var r in references)
            {
                if (!r.bone)
                {
                    r.bone = FindBone(r.type);
                    r.transform.position = r.bone.position;
                }
            }

            refPositioned = true;
        }

    }

    /// <summary>
    /// Hides the tracker's render model and the one under its scaledObject, recording both for
    /// ResetCalibration. If the tracker has no model, the scaled object is not checked.
    /// </summary>
    private void DisableModel(TrackedPoint tracker)
    {
        var model = tracker.GetComponentInChildren<SteamVR_RenderModel>();

        if (model)
        {

            models.Add(model.gameObject);
            model.gameObject.SetActive(false);

            var scaled = tracker.scaledObject.GetComponentInChildren<SteamVR_RenderModel>();

            if (scaled)
            {
                models.Add(scaled.gameObject);
                scaled.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Uses initialObjects[2] as the head and initialObjects[0] and [1] as the left and right
    /// hands. Each of these is removed from trackers, so the general loop in AssignReferences does
    /// not bind it again.
    /// </summary>
    private void AssignReferencesSimple(List<TrackedPoint> trackers)
    {
        var tm = FindObjectOfType<TrackedManager>();

        var headTracker = tm.initialObjects[2];

        var vrmFirstPerson = LoadAvatar.avatarIk.GetComponent<VRMFirstPerson>();

        var trackerObj = headTracker.GetComponent<TrackedPoint>();

        var sm = headTracker.GetComponentInParent<SizeManager>();

        // The scale is set to 1 before the head target is placed, so the ratio below is taken
        // against that setting.
        sm.SetScale(1, 1);
        DisableModel(trackerObj);
        GameObject target = new GameObject(ReferenceType.Head + "Target");
        target.transform.parent = headTracker.transform;
        target.transform.localPosition = -vrmFirstPerson.FirstPersonOffset;
        target.transform.localRotation = vrmFirstPerson.FirstPersonBone.rotation;

        SetTargetForType(target.transform, ReferenceType.Head);
        targetList.Add(target);

        // Avatar eye height over the head target's world height. With a bone y of 1.40, an offset
        // y of 0.10 and a target at 1.60, the result is 1.50 / 1.60 = 0.9375. The target height
        // must not be zero.
        float scale = (vrmFirstPerson.FirstPersonBone.position.y + vrmFirstPerson.FirstPersonOffset.y) / target.transform.position.y;

        sm.SetScale(scale, 1);

        trackers.Remove(trackerObj);

        for (int i = 0; i < 2; i++)
        {
            ReferenceType refType = i == 0 ? ReferenceType.LeftHand : ReferenceType.RightHand;

            trackerObj = tm.initialObjects[i].GetComponent<TrackedPoint>();

            DisableModel(trackerObj);

            target = new GameObject(refType + "Target");
            // Hand targets go under scaledObject, as hands do in AssignReferences.
            target.transform.parent = trackerObj.scaledObject.transform;
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = FindBone(refType).transform.rotation;

            SetTargetForType(target.transform, refType);
            targetList.Add(target);

            // The arm scale is measured from the left hand only.
            if (i == 0)
            {
                // Horizontal distance from the avatar's eye point to the left-hand scaled object,
                // divided by the horizontal length of that object's local offset (the target's own
                // local position is zero). With 0.8 over 0.6, armsScale is about 1.333.
                float armsScale = (VectorYZero(vrmFirstPerson.FirstPersonBone.position + vrmFirstPerson.FirstPersonOffset) - VectorYZero(target.transform.parent.position)).magnitude /
                    VectorYZero(target.transform.localPosition + target.transform.parent.localPosition).magnitude;

                sm.LoadValue(scale, armsScale);
            }

            trackers.Remove(trackerObj);
        }
    }

    /// <summary>
    /// Drops the vertical part so the arm measurement above is horizontal only.
    /// </summary>
    private Vector3 VectorYZero(Vector3 vec)
    {
        return new Vector3(vec.x, 0, vec.z);
    }
    /// <summary>
    /// A null dictionary means live matching by marker position; otherwise trackers are matched by
    /// serial number to saved poses. Both paths then add default bend goals where none were set,
    /// add a root controller when needed, switch to the gesture controller, set the leg bend
    /// normals, turn on IK, hide the markers and enable the physics bones.
    /// </summary>
    private void AssignReferences(Dictionary<string, SavedCalibration> savedCalibrations = null)
    {
        var trackers = new List<TrackedPoint>(FindObjectsOfType<TrackedPoint>());

        if (savedCalibrations == null)
        {
            if (simpleMode)
            {
                AssignReferencesSimple(trackers);
            }

            foreach (var tracker in trackers)
            {
                // A disconnected tracker is skipped entirely, and its model stays visible.
                if (tracker.IsConnected())
                {
                    DisableModel(tracker);
                    ReferencePoint referencePoint = null;


                    // If one tracker is fixed to several types, the first entry found in the
                    // dictionary wins.
                    foreach (var tp in fixedAssignments)
                    {
                        if (tracker == tp.Value)
                        {
                            referencePoint = FindReference(tp.Key);
                            break;
                        }
                    }

                    if (!referencePoint)
                        referencePoint = FindNearestReference(tracker.transform);

                    if (referencePoint)
                    {
                        // Marking the marker keeps FindNearestReference from giving it to another
                        // tracker in the same pass; ResetIK clears the flag.
                        referencePoint.assigned = true;

                        var bone = FindBone(referencePoint.type);
                        if (bone)
                        {
                            GameObject target = new GameObject(referencePoint.type + "Target");
                            // The target takes the marker's world position and the bone's world
                            // rotation. Assigning parent afterwards keeps that world pose, so the
                            // stored local offset is the tracker-to-marker offset at calibration
                            // time.
                            target.transform.position = referencePoint.transform.position;
                            target.transform.rotation = bone.rotation;

                            // Hands and elbows follow the tracker's scaledObject; all other parts
                            // follow the tracker itself.
                            if (referencePoint.type == ReferenceType.LeftHand || referencePoint.type == ReferenceType.RightHand || referencePoint.type == ReferenceType.LeftElbow || referencePoint.type == ReferenceType.RightElbow)
                            {

                                if (referencePoint.type == ReferenceType.LeftElbow)
                                {
                                    // Elbow goals are pushed 10 units in world space: the left one
                                    // to x-10, y-10, z+10 and the right one to x+10, y-10, z+10.
                                    // This happens before parenting.
                                    target.transform.position -= new Vector3(10, 10, -10);
                                }
                                else if (referencePoint.type == ReferenceType.RightElbow)
                                {
                                    target.transform.position -= new Vector3(-10, 10, -10);
                                }

                                target.transform.parent = tracker.scaledObject.transform;
                            }
                            else
                            {
                                if (referencePoint.type == ReferenceType.LeftKnee)
                                {
                                    // Knee goals are moved one unit along world +z before
                                    // parenting.
                                    target.transform.position += Vector3.forward;
                                }
                                else if (referencePoint.type == ReferenceType.RightKnee)
                                {
                                    target.transform.position += Vector3.forward;
                                }
                                target.transform.parent = tracker.transform;
                            }


                            SetTargetForType(target.transform, referencePoint.type);
                            targetList.Add(target);

                            // A tracker with a Hand has its attachment and hover points moved to
                            // the target.
                            var hand = tracker.GetComponent<Hand>();
                            if (hand != null)
                            {
                                hand.objectAttachmentPoint = target.transform;
                                hand.hoverSphereTransform = target.transform;
                            }
                        }

                    }

                }
            }

        }
        else
        {
            var error = ETrackedPropertyError.TrackedProp_Success;

            foreach (var tracker in trackers)
            {
                if (tracker.IsConnected())
                {
                    DisableModel(tracker);
                    string tSerial = null;
                    // Uses the OpenVR two-call pattern: a null buffer of size 0 returns the needed
                    // size including the terminator, so a capacity above 1 means a non-empty
                    // serial.
                    var capacity = OpenVR.System.GetStringTrackedDeviceProperty((uint)tracker.index,
                    ETrackedDeviceProperty.Prop_SerialNumber_String, null, 0, ref error);

                    if (capacity > 1)
                    {
                        var sb = new System.Text.StringBuilder((int)capacity);
                        OpenVR.System.GetStringTrackedDeviceProperty((uint)tracker.index,
                            ETrackedDeviceProperty.Prop_SerialNumber_String, sb, capacity, ref error);
                        tSerial = sb.ToString();
                    }

                    // A tracker without a serial number is skipped (a null key would throw).
                    if (tSerial != null && savedCalibrations.ContainsKey(tSerial))
                    {

                        var calibration = savedCalibrations[tSerial];

                        // A saved entry is applied only if its type maps to a bone on this avatar.
                        if (FindBone(calibration.type))
                        {
                            GameObject target = new GameObject(calibration.type + "Target");

                            if (calibration.type == ReferenceType.LeftHand || calibration.type == ReferenceType.RightHand || calibration.type == ReferenceType.LeftElbow || calibration.type == ReferenceType.RightElbow)
                            {
                                target.transform.parent = tracker.scaledObject.transform;
                            }
                            else
                            {
                                target.transform.parent = tracker.transform;
                            }

                            // The saved local pose is applied under the same kind of parent used
                            // at save time: scaledObject for hands and elbows, the tracker for the
                            // rest.
                            target.transform.localPosition = calibration.transform.position;
                            target.transform.localRotation = calibration.transform.rotation;
                            SetTargetForType(target.transform, calibration.type);
                            targetList.Add(target);

                            var hand = tracker.GetComponent<Hand>();
                            if (hand != null)
                            {
                                hand.objectAttachmentPoint = target.transform;
                                hand.hoverSphereTransform = target.transform;
                            }
                        }

                    }

                }
            }
        }

        // Each limb left without a bend goal gets one parented to the chest or pelvis, so the
        // solver always has elbow and knee goals. The left elbow lands at x-10, y-10, z-10 from
        // the chest.
        if (ik.solver.leftArm.bendGoal == null)
        {
            GameObject target = new GameObject(ReferenceType.LeftElbow + "Target");
            target.transform.parent = ik.references.chest;
            target.transform.localPosition = Vector3.zero;
            target.transform.position -= new Vector3(10, 10, 10);
            SetTargetForType(target.transform, ReferenceType.LeftElbow);

            targetList.Add(target);
        }

        if (ik.solver.rightArm.bendGoal == null)
        {
            GameObject target = new GameObject(ReferenceType.RightElbow + "Target");
            target.transform.parent = ik.references.chest;
            target.transform.localPosition = Vector3.zero;
            // The right default elbow goal mirrors the left: x+10, y-10, z-10 from the chest.
            target.transform.position -= new Vector3(-10, 10, 10);
            SetTargetForType(target.transform, ReferenceType.RightElbow);

            targetList.Add(target);
        }

        if (ik.solver.leftLeg.bendGoal == null)
        {
            GameObject target = new GameObject(ReferenceType.LeftKnee + "Target");
            target.transform.parent = ik.references.pelvis;
            target.transform.localPosition = Vector3.zero;
            // Default knee goals sit one unit along world +z from the pelvis.
            target.transform.position += Vector3.forward;
            SetTargetForType(target.transform, ReferenceType.LeftKnee);

            targetList.Add(target);
        }

        if (ik.solver.rightLeg.bendGoal == null)
        {
            GameObject target = new GameObject(ReferenceType.RightKnee + "Target");
            target.transform.parent = ik.references.pelvis;
            target.transform.localPosition = Vector3.zero;
            target.transform.position += Vector3.forward;
            SetTargetForType(target.transform, ReferenceType.RightKnee);

            targetList.Add(target);
        }

        // A root controller is added only when the pelvis or both feet are targeted. ResetIK
        // destroys it, so each calibration adds at most one.
        if (ik.solver.spine.pelvisTarget != null || (ik.solver.leftLeg.target != null && ik.solver.rightLeg.target != null))
        {
            ik.gameObject.AddComponent<VRIKRootController>();

        }

        if (ikAnimator != null)
        {
            // Replaces the T-pose controller set in Awake or ResetCalibration.
            ikAnimator.runtimeAnimatorController = gestureAnimationController;
        }

        ik.gameObject.SetActive(true);

        // Sets the private field bendNormalRelToPelvis of both legs to the avatar's local right
        // axis by reflection. The string must match the field name in the library, because
        // GetField returns null otherwise and SetValue would then throw.
        FieldInfo field = typeof(IKSolverVR.Leg).GetField("bendNormalRelToPelvis", BindingFlags.Instance | BindingFlags.NonPublic);
        field.SetValue(ik.solver.leftLeg, Quaternion.Inverse(ik.transform.rotation) * Vector3.right);
        field.SetValue(ik.solver.rightLeg, Quaternion.Inverse(ik.transform.rotation) * Vector3.right);

        // Full IK weight; ResetIK returns it to 0.
        ik.solver.IKPositionWeight = 1;
        ik.enabled = true;


        // Markers and the UI container stay hidden until ResetCalibration.
        referenceInstance.SetActive(false);
        activableContainer.SetActive(false);

        ResetDynamic();

    }

    /// <summary>
    /// Turns the physics bones back on once the targets are in place.
    /// </summary>
    private void ResetDynamic()
    {
        foreach (var d in dynamicBones)
        {
            d.enabled = true;
        }

        foreach (var s in springBones)
        {
            s.enabled = true;
        }
    }

    /// <summary>
    /// Elbows map to forearms and knees to calves; for feet, the toe bone is used when the avatar
    /// has one. Unlisted types return null.
    /// </summary>
    private Transform FindBone(ReferenceType type)
    {
        switch (type)
        {
            case ReferenceType.Head:
                return ik.references.head;
            case ReferenceType.Waist:
                return ik.references.pelvis;
            case ReferenceType.LeftElbow:
                return ik.references.leftForearm;
            case ReferenceType.LeftHand:
                return ik.references.leftHand;
            case ReferenceType.RightElbow:
                return ik.references.rightForearm;
            case ReferenceType.RightHand:
                return ik.references.rightHand;
            case ReferenceType.LeftKnee:
                return ik.references.leftCalf;
            case ReferenceType.LeftFoot:
                if (ik.references.leftToes != null)
                    return ik.references.leftToes;
                return ik.references.leftFoot;
            case ReferenceType.RightKnee:
                return ik.references.rightCalf;
            case ReferenceType.RightFoot:
                if (ik.references.rightToes != null)
                    return ik.references.rightToes;
                return ik.references.rightFoot;

        }

        return null;
    }

    /// <summary>
    /// Fills the solver slot for the type and its weights. Foot targets also turn off locomotion.
    /// Each target is tagged with a ReferenceTarget so SaveCalibration can read its type back;
    /// types not listed only get the tag.
    /// </summary>
    private void SetTargetForType(Transform target, ReferenceType type)
    {
        switch (type)
        {
            case ReferenceType.Head:
                ik.solver.spine.headTarget = target;
                break;
            case ReferenceType.Waist:
                ik.solver.spine.pelvisTarget = target;
                // The pelvis follows the target's position at half weight and its rotation fully,
                // and foot planting is turned off.
                ik.solver.spine.pelvisPositionWeight = 0.5f;
                ik.solver.spine.pelvisRotationWeight = 1f;
                ik.solver.plantFeet = false;

                break;
            case ReferenceType.LeftElbow:
                ik.solver.leftArm.bendGoal = target;
                ik.solver.leftArm.bendGoalWeight = 1;
                break;
            case ReferenceType.LeftHand:
                ik.solver.leftArm.target = target;
                break;
            case ReferenceType.RightElbow:
                ik.solver.rightArm.bendGoal = target;
                ik.solver.rightArm.bendGoalWeight = 1;
                break;
            case ReferenceType.RightHand:
                ik.solver.rightArm.target = target;
                break;
            case ReferenceType.LeftKnee:
                ik.solver.leftLeg.bendGoal = target;
                ik.solver.leftLeg.bendGoalWeight = 1;
                break;
            case ReferenceType.LeftFoot:
                ik.solver.leftLeg.target = target;
                ik.solver.leftLeg.positionWeight = 1;
                ik.solver.leftLeg.rotationWeight = 1;
                DisableLocomotion();
                break;
            case ReferenceType.RightKnee:
                ik.solver.rightLeg.bendGoal = target;
                ik.solver.rightLeg.bendGoalWeight = 1;
                break;
            case ReferenceType.RightFoot:
                ik.solver.rightLeg.target = target;
                ik.solver.rightLeg.positionWeight = 1;
                ik.solver.rightLeg.rotationWeight = 1;
                DisableLocomotion();
                break;

        }

        target.gameObject.AddComponent<ReferenceTarget>().referenceType = type;
    }

    /// <summary>
    /// Turns off procedural stepping once a foot is tracked. ResetIK restores the values 1, 25 and
    /// 0.2.
    /// </summary>
    private void DisableLocomotion()
    {
        ik.solver.plantFeet = false;
        ik.solver.locomotion.weight = 0;
        ik.solver.spine.maxRootAngle = 180;
        ik.solver.spine.neckStiffness = 0;
    }

    /// <summary>
    /// Returns the closest active, unassigned marker whose squared distance is below 1, so within
    /// one unit, or null. Markers at 0.5 and 0.9 units give 0.25 and 0.81, and the first is chosen;
    /// one at 1.2 units (1.44) is never chosen.
    /// </summary>
    private ReferencePoint FindNearestReference(Transform tracker)
    {

        float distance = float.PositiveInfinity;
        ReferencePoint point = null;
        foreach (var reference in references)
        {
            if (!reference.gameObject.activeSelf || reference.assigned)
                continue;
            float currDist = (reference.transform.position - tracker.transform.position).sqrMagnitude;

            if (currDist < 1 && distance > currDist)
            {
                distance = currDist;
                point = reference;
            }
        }

        return point;
    }

    /// <summary>
    /// Clears every solver target and weight, destroys the target objects, clears the marker flags
    /// and returns the avatar to the origin, leaving it ready for the next AssignReferences.
    /// </summary>
    void ResetIK()
    {
        ik.solver.plantFeet = true;
        ik.solver.locomotion.weight = 1;
        ik.solver.spine.headTarget = null;
        ik.solver.spine.maxRootAngle = 25;
        ik.solver.spine.neckStiffness = 0.2f;
        ik.solver.spine.pelvisTarget = null;
        ik.solver.spine.pelvisPositionWeight = 0;
        ik.solver.spine.pelvisRotationWeight = 0;
        ik.solver.leftArm.bendGoal = null;
        ik.solver.leftArm.bendGoalWeight = 0;
        ik.solver.leftArm.target = null;
        ik.solver.rightArm.bendGoal = null;
        ik.solver.rightArm.bendGoalWeight = 0;
        ik.solver.rightArm.target = null;
        ik.solver.leftLeg.bendGoal = null;
        ik.solver.leftLeg.bendGoalWeight = 0;
        ik.solver.leftLeg.target = null;
        ik.solver.leftLeg.positionWeight = 0;
        ik.solver.leftLeg.rotationWeight = 0;
        ik.solver.rightLeg.bendGoal = null;
        ik.solver.rightLeg.bendGoalWeight = 0;
        ik.solver.rightLeg.target = null;
        ik.solver.rightLeg.positionWeight = 0;
        ik.solver.rightLeg.rotationWeight = 0;
        ik.solver.IKPositionWeight = 0;

        foreach (var target in targetList)
        {
            Destroy(target);
        }

        targetList.Clear();

        // The root controller AssignReferences added goes too, so the next calibration has one only.
        Destroy(ik.GetComponent<VRIKRootController>());

        foreach (var r in references)
        {
            r.assigned = false;
        }

        ik.transform.position = Vector3.zero;
        ik.transform.rotation = Quaternion.identity;

    }

    /// <summary>
    /// Writes Height, Length, the entry count, each entry, and finally the three pelvisTargetRight
    /// floats when a root controller exists. LoadCalibration reads them back in the same order.
    /// </summary>
    public void SaveCalibration()
    {
        if (!calibrated)
        {
            return;
        }

        var savePath = FileBrowser.SaveFile("Calibration data", "", "Calibration", new ExtensionFilter[] { new ExtensionFilter("Calibration", new string[] { "trclb" }) });
        if (savePath == null || savePath.Length == 0)
            return;
        FindObjectsOfType<TrackedPoint>();
        var error = ETrackedPropertyError.TrackedProp_Success;
        var savedCalibrationList = new List<SavedCalibration>();


        foreach (var target in targetList)
        {
            // The owning tracker is found up the parent chain, or through a CopyTransform's
            // original. A target with neither is not saved.
            var parent = target.GetComponentInParent<TrackedPoint>();

            if (parent == null)
            {
                var copyTransform = target.GetComponentInParent<CopyTransform>();
                if (copyTransform == null)
                    continue;
                var original = copyTransform.original.GetComponent<TrackedPoint>();

                if (original == null)
                    continue;
                parent = original;
            }

            SavedCalibration savedCal = new SavedCalibration();

            var capacity = OpenVR.System.GetStringTrackedDeviceProperty((uint)parent.index,
                            ETrackedDeviceProperty.Prop_SerialNumber_String, null, 0, ref error);

            if (capacity > 1)
            {
                var sb = new System.Text.StringBuilder((int)capacity);
                OpenVR.System.GetStringTrackedDeviceProperty((uint)parent.index,
                    ETrackedDeviceProperty.Prop_SerialNumber_String, sb, capacity, ref error);
                savedCal.serialId = sb.ToString();
            }
            // A tracker without a serial number cannot be matched on load, so it is not saved.
            else continue;

            // The pose is local to the target's immediate parent, matching how AssignReferences
            // reapplies it.
            savedCal.transform = new SerializedConfig.TransformData(target.transform.localPosition, target.transform.localRotation);
            savedCal.type = target.GetComponent<ReferenceTarget>().referenceType;

            savedCalibrationList.Add(savedCal);
        }

        var sizeManager = FindObjectOfType<SizeManager>();
        using (var stream = new BinaryWriter(File.Open(savePath, FileMode.Create, FileAccess.Write)))
        {
            stream.Write(sizeManager.Height);
            stream.Write(sizeManager.Length);
            // The count comes first so the loader knows how many entries follow.
            stream.Write(savedCalibrationList.Count);
            savedCalibrationList.ForEach(calibration => calibration.Serialize(stream));
            //Save pelvis position if needed
            var vrikRootController = LoadAvatar.avatarIk.GetComponent<VRIKRootController>();
            if (vrikRootController != null)
            {
                stream.Write(vrikRootController.pelvisTargetRight.x);
                stream.Write(vrikRootController.pelvisTargetRight.y);
                stream.Write(vrikRootController.pelvisTargetRight.z);
            }

        }
    }

    /// <summary>
    /// Refused while calibrated. If several entries share a serial, the last one read wins. A file
    /// that ends after the entries raises EndOfStreamException, which is caught, and the pelvis
    /// data is skipped.
    /// </summary>
    public void LoadCalibration()
    {
        if (calibrated)
            return;
        var savePath = FileBrowser.OpenSingleFile("Calibration data", "", new ExtensionFilter[] { new ExtensionFilter("Calibration", new string[] { "trclb" }) });
        if (savePath == null || savePath.Length == 0)
            return;

        var sizeManager = FindObjectOfType<SizeManager>();
        Dictionary<string, SavedCalibration> savedCalibrationDictionary = new Dictionary<string, SavedCalibration>();

        //Can they haz pelvis target?
        bool hasPelvisTarget = false;
        Vector3 pelvisTarget = Vector3.zero;
        using (var stream = new BinaryReader(File.OpenRead(savePath)))
        {
            // C# evaluates arguments left to right, so the first float read is the Height written
            // first.
            sizeManager.LoadValue(stream.ReadSingle(), stream.ReadSingle());
            var size = stream.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                var savedCalibration = SavedCalibration.Deserialize(stream);
                savedCalibrationDictionary[savedCalibration.serialId] = savedCalibration;
            }

            //Try to load saved pelvis data
            try
            {
                pelvisTarget.x = stream.ReadSingle();
                pelvisTarget.y = stream.ReadSingle();
                pelvisTarget.z = stream.ReadSingle();
                hasPelvisTarget = true;
            }
            catch (EndOfStreamException)
            {
                //No pelvis target. it's OK
                hasPelvisTarget = false;
            }

        }

        // Set before assignment, as Calibrate does.
        calibrated = true;

        AssignReferences(savedCalibrationDictionary);

        // The saved vector is applied only if AssignReferences added a root controller.
        if (hasPelvisTarget)
        {
            var vrikRootController = LoadAvatar.avatarIk.GetComponent<VRIKRootController>();
            if (vrikRootController != null)
            {
                VRIKCalibrator.CalibrationData data = new VRIKCalibrator.CalibrationData();
                data.pelvisTargetRight = pelvisTarget;
                vrikRootController.Calibrate(data);
            }
        }

    }

    /// <summary>
    /// One saved target. Serialize and Deserialize use the same order: serial string, type as one
    /// byte, then the transform. Type values must fit in a byte for the round trip to hold.
    /// </summary>
    [System.Serializable]
    public struct SavedCalibration
    {
        public string serialId;
        public SerializedConfig.TransformData transform;
        public ReferenceType type;

        public void Serialize(BinaryWriter stream)
        {
            stream.Write(serialId);
            stream.Write((byte)type);
            transform.Serialize(stream);
        }

        public static SavedCalibration Deserialize(BinaryReader stream)
        {
            return new SavedCalibration()
            {
                serialId = stream.ReadString(),
                type = (ReferenceType)stream.ReadByte(),
                transform = SerializedConfig.TransformData.Deserialize(stream)
            };

        }

    }


}
