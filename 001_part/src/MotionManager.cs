/*
 * Records an avatar's pose over time, replays it by blending between neighbouring samples, and
 * saves or loads the samples as a binary file. Start caches the animator, the root transform, the
 * physics bones, the extra transforms and the skinned mesh renderers keyed by path, and LateUpdate
 * needs these caches in place before it records or plays. While recording, LateUpdate stores
 * humanoid bones, extra transforms, the root and blendshape weights. While playing, it finds the
 * two frames around the elapsed time and interpolates only the parts the replay flags select. The
 * file holds a renderer-name table ended by "---", followed by the frames in order.
 */
using Crosstales.FB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static SerializedConfig;

public class MotionManager : MonoBehaviour
{
    /// <summary>
    /// Sampling interval in seconds: frame n is stored with time n * frameDelay. It is not written
    /// to the file, because playback uses each frame's stored time.
    /// </summary>
    public float frameDelay = 1.0f / 60.0f;

    /// <summary>
    /// Frames in capture order. StartRecording and LoadMotion replace the list, while playback and
    /// SaveMotion read it. It stays null until one of those replaces it.
    /// </summary>
    private List<MotionFrame> savedMotion;
    /// <summary>
    /// LateUpdate checks recording before playback, so while both are true only recording runs.
    /// </summary>
    private bool recording;
    private bool playback;
    /// <summary>
    /// Time.time when recording or playback began. Elapsed time is measured from here.
    /// </summary>
    private float startTime;

    /// <summary>
    /// Start sets all four flags to true. When motion, eyes and hands are all true, the whole pose
    /// is applied in one pass. Otherwise each selected part is applied on its own.
    /// </summary>
    public bool replayMotion { get; set; }
    public bool replayEyes { get; set; }
    public bool replayHands { get; set; }
    public bool replayExpressions { get; set; }

    /// <summary>
    /// While recording, this is the last stored frame number, starting at -1 so the first sample is
    /// stored. While playing, it is the list index of the earlier frame of the pair being blended.
    /// </summary>
    private int currentFrame;

    private Transform avatarRoot;
    private Animator animator;
    /// <summary>
    /// The root is stored apart from the bones in each frame's rootData, and it is replayed in
    /// local space.
    /// </summary>
    private Transform rootTransform;

    /// <summary>
    /// Collected once in Start. ResetPhysics resets these when recording starts and when motion
    /// playback starts.
    /// </summary>
    private DynamicBone[] dynamicBones;
    private VRM.VRMSpringBone[] springBones;

    /// <summary>
    /// TwistRelaxer transforms sorted by name, then AdditionalBone transforms sorted by name. They
    /// fill the boneData slots after bonesToRecord, so this order must match between recording and
    /// playback.
    /// </summary>
    private Transform[] additionalTransforms;
    /// <summary>
    /// Keyed by path from avatarRoot. Its enumeration order sets the order of blendshapeData in
    /// each frame and the renderer indices in saved files.
    /// </summary>
    private Dictionary<string, SkinnedMeshRenderer> renderers;

    /// <summary>
    /// Slot i of every frame's boneData holds bonesToRecord[i]; 54 slots, with LeftEye at 52 and
    /// RightEye at 53. Reordering or inserting entries shifts the slots, so saved files would drive
    /// the wrong bones.
    /// </summary>
    public static HumanBodyBones[] bonesToRecord = new HumanBodyBones[]{
        HumanBodyBones.Hips,
        HumanBodyBones.Spine,
        HumanBodyBones.Chest,
        HumanBodyBones.UpperChest,
        HumanBodyBones.Neck,
        HumanBodyBones.Head,
        HumanBodyBones.LeftUpperLeg,
        HumanBodyBones.LeftLowerLeg,
        HumanBodyBones.LeftFoot,
        HumanBodyBones.LeftToes,
        HumanBodyBones.RightUpperLeg,
        HumanBodyBones.RightLowerLeg,
        HumanBodyBones.RightFoot,
        HumanBodyBones.RightToes,
        HumanBodyBones.LeftShoulder,
        HumanBodyBones.LeftUpperArm,
        HumanBodyBones.LeftLowerArm,
        HumanBodyBones.LeftHand,
        HumanBodyBones.LeftThumbProximal,
        HumanBodyBones.LeftThumbIntermediate,
        HumanBodyBones.LeftThumbDistal,
        HumanBodyBones.LeftIndexProximal,
        HumanBodyBones.LeftIndexIntermediate,
        HumanBodyBones.LeftIndexDistal,
        HumanBodyBones.LeftMiddleProximal,
        HumanBodyBones.LeftMiddleIntermediate,
        HumanBodyBones.LeftMiddleDistal,
        HumanBodyBones.LeftRingProximal,
        HumanBodyBones.LeftRingIntermediate,
        HumanBodyBones.LeftRingDistal,
        HumanBodyBones.LeftLittleProximal,
        HumanBodyBones.LeftLittleIntermediate,
        HumanBodyBones.LeftLittleDistal,
        HumanBodyBones.RightShoulder,
        HumanBodyBones.RightUpperArm,
        HumanBodyBones.RightLowerArm,
        HumanBodyBones.RightHand,
        HumanBodyBones.RightThumbProximal,
        HumanBodyBones.RightThumbIntermediate,
        HumanBodyBones.RightThumbDistal,
        HumanBodyBones.RightIndexProximal,
        HumanBodyBones.RightIndexIntermediate,
        HumanBodyBones.RightIndexDistal,
        HumanBodyBones.RightMiddleProximal,
        HumanBodyBones.RightMiddleIntermediate,
        HumanBodyBones.RightMiddleDistal,
        HumanBodyBones.RightRingProximal,
        HumanBodyBones.RightRingIntermediate,
        HumanBodyBones.RightRingDistal,
        HumanBodyBones.RightLittleProximal,
        HumanBodyBones.RightLittleIntermediate,
        HumanBodyBones.RightLittleDistal,
        HumanBodyBones.LeftEye,
        HumanBodyBones.RightEye
    };

    /// <summary>
    /// The 30 finger bones, used to pick out or leave out the fingers in partial playback. LeftHand
    /// and RightHand are not in this list, so the wrists replay with body motion.
    /// </summary>
    public static HumanBodyBones[] handBones = new HumanBodyBones[]{
        HumanBodyBones.LeftThumbProximal,
        HumanBodyBones.LeftThumbIntermediate,
        HumanBodyBones.LeftThumbDistal,
        HumanBodyBones.LeftIndexProximal,
        HumanBodyBones.LeftIndexIntermediate,
        HumanBodyBones.LeftIndexDistal,
        HumanBodyBones.LeftMiddleProximal,
        HumanBodyBones.LeftMiddleIntermediate,
        HumanBodyBones.LeftMiddleDistal,
        HumanBodyBones.LeftRingProximal,
        HumanBodyBones.LeftRingIntermediate,
        HumanBodyBones.LeftRingDistal,
        HumanBodyBones.LeftLittleProximal,
        HumanBodyBones.LeftLittleIntermediate,
        HumanBodyBones.LeftLittleDistal,
        HumanBodyBones.RightThumbProximal,
        HumanBodyBones.RightThumbIntermediate,
        HumanBodyBones.RightThumbDistal,
        HumanBodyBones.RightIndexProximal,
        HumanBodyBones.RightIndexIntermediate,
        HumanBodyBones.RightIndexDistal,
        HumanBodyBones.RightMiddleProximal,
        HumanBodyBones.RightMiddleIntermediate,
        HumanBodyBones.RightMiddleDistal,
        HumanBodyBones.RightRingProximal,
        HumanBodyBones.RightRingIntermediate,
        HumanBodyBones.RightRingDistal,
        HumanBodyBones.RightLittleProximal,
        HumanBodyBones.RightLittleIntermediate,
        HumanBodyBones.RightLittleDistal
    };

    // Event to occur when playback stops
    public UnityEvent onPlayStopEvent;

    // Event to occur when a motion file is loaded
    public UnityEvent onLoadMotionEvent;

    /// <summary>
    /// One sampled pose. The number field is set only when recording and is not written to the
    /// file, so loaded frames have number 0.
    /// </summary>
    [Serializable]
    public struct MotionFrame
    {
        public int number;
        public float time;
        public TransformData[] boneData;
        public TransformData rootData;
        public BlendshapeData[] blendshapeData;

        public MotionFrame(int number, float time, TransformData[] boneData, TransformData rootData, BlendshapeData[] blendshapeData)
        {
            this.number = number;
            this.time = time;
            this.boneData = boneData;
            this.rootData = rootData;
            this.blendshapeData = blendshapeData;
        }

        /// <summary>
        /// Write order: time, bone count, bones, root, blendshape count, blendshapes. Deserialize
        /// must read in exactly this order. Renderer names are written as indices from
        /// renderIndexes, and a missing name throws KeyNotFoundException.
        /// </summary>
        public void Serialize(BinaryWriter stream, Dictionary<string, int> renderIndexes)
        {
            stream.Write(time);
            stream.Write(boneData.Length);
            Array.ForEach(boneData, (td) => td.Serialize(stream));
            rootData.Serialize(stream);
            stream.Write(blendshapeData.Length);
            Array.ForEach(blendshapeData, (bd) => bd.Serialize(stream, renderIndexes));
        }

        /// <summary>
        /// Array sizes come from the counts read off the stream. If the stream ends partway through
        /// a frame, EndOfStreamException escapes from here, and LoadMotion uses that to detect the
        /// end of the file.
        /// </summary>
        public static MotionFrame Deserialize(BinaryReader stream, Dictionary<int, string> renderIndexes)
        {
            MotionFrame motionFrame = new MotionFrame();
            motionFrame.time = stream.ReadSingle();
            motionFrame.boneData = new TransformData[stream.ReadInt32()];
            for (int i = 0; i < motionFrame.boneData.Length; i++)
            {
                motionFrame.boneData[i] = TransformData.Deserialize(stream);
            }
            motionFrame.rootData = TransformData.Deserialize(stream);
            motionFrame.blendshapeData = new BlendshapeData[stream.ReadInt32()];
            for (int i = 0; i < motionFrame.blendshapeData.Length; i++)
            {
                motionFrame.blendshapeData[i] = BlendshapeData.Deserialize(stream, renderIndexes);
            }
            return motionFrame;
        }
    }

    /// <summary>
    /// Blendshape weights of one renderer, which is named by its path key in renderers.
    /// </summary>
    [Serializable]
    public struct BlendshapeData
    {
        public string renderer;
        public float[] morphValues;

        public BlendshapeData(string rendererName, float[] morphValues)
        {
            renderer = rendererName;
            this.morphValues = morphValues;
        }

        /// <summary>
        /// Reads every weight in blendshape index order. Playback writes them back by the same
        /// indices, so it assumes the mesh has the same blendshape layout.
        /// </summary>
        public BlendshapeData(SkinnedMeshRenderer renderer, string rendererName)
        {
            this.renderer = rendererName;
            morphValues = new float[renderer.sharedMesh.blendShapeCount];
            for (int i = 0; i < morphValues.Length; i++)
            {
                morphValues[i] = renderer.GetBlendShapeWeight(i);
            }
        }

        /// <summary>
        /// Writes an int renderer index, an int weight count, then the float weights.
        /// </summary>
        public void Serialize(BinaryWriter stream, Dictionary<string, int> renderIndexes)
        {
            stream.Write(renderIndexes[renderer]);
            stream.Write(morphValues.Length);
            Array.ForEach(morphValues, (f) => stream.Write(f));
        }

        /// <summary>
        /// An index not listed in the file's renderer table throws KeyNotFoundException.
        /// </summary>
        public static BlendshapeData Deserialize(BinaryReader stream, Dictionary<int, string> renderIndexes)
        {
            BlendshapeData blendshapeData = new BlendshapeData();
            blendshapeData.renderer = renderIndexes[stream.ReadInt32()];
            blendshapeData.morphValues = new float[stream.ReadInt32()];
            for (int i = 0; i < blendshapeData.morphValues.Length; i++)
            {
                blendshapeData.morphValues[i] = stream.ReadSingle();
            }
            return blendshapeData;
        }
    }

    /// <summary>
    /// Read-only view of the playback flag.
    /// </summary>
    public bool playing
    {
        get
        {
            return playback;
        }
    }

    /// <summary>
    /// Creates both events before any Start runs. Any listeners serialized on these fields are
    /// replaced, so listeners must be added from code after Awake.
    /// </summary>
    private void Awake()
    {
        onPlayStopEvent = new UnityEvent();
        onLoadMotionEvent = new UnityEvent();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Needs LoadAvatar.avatarIk to exist already. Everything cached here reflects the avatar
        // as it is at Start.
        animator = LoadAvatar.avatarIk.GetComponent<Animator>();
        rootTransform = LoadAvatar.avatarIk.references.root;
        dynamicBones = animator.GetComponentsInChildren<DynamicBone>();
        springBones = animator.GetComponentsInChildren<VRM.VRMSpringBone>();
        replayEyes = true;
        replayHands = true;
        replayExpressions = true;
        replayMotion = true;
        // OrderBy is stable, so transforms with equal names keep their hierarchy order. A
        // transform with both components would appear twice.
        IEnumerable<Transform> noRelaxers = LoadAvatar.avatarIk.GetComponentsInChildren<RootMotion.FinalIK.TwistRelaxer>().Select((t) => t.transform).OrderBy((t) => t.gameObject.name);
        noRelaxers = noRelaxers.Concat(LoadAvatar.avatarIk.GetComponentsInChildren<AdditionalBone>().Select((t) => t.transform).OrderBy((t) => t.gameObject.name));
        additionalTransforms = noRelaxers.ToArray();

        avatarRoot = LoadAvatar.avatarIk.transform;
        SkinnedMeshRenderer[] skinnedMeshRenderers = LoadAvatar.avatarIk.GetComponentsInChildren<SkinnedMeshRenderer>();
        renderers = new Dictionary<string, SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer renderer in skinnedMeshRenderers)
        {
            // If two renderers have the same path, the later one overwrites the earlier one.
            renderers[GeneralUtil.GetObjectPath(renderer.transform, avatarRoot)] = renderer;
        }
    }

    /// <summary>
    /// Builds an array of bonesToRecord.Length plus the extra transforms, for example 54 + 3 = 57
    /// slots. Humanoid bones and extra transforms without AdditionalBone are stored in local space,
    /// and AdditionalBone transforms in world space. A bone the avatar lacks, such as a missing
    /// UpperChest, leaves its slot at the default TransformData.
    /// </summary>
    private TransformData[] GetHumanoidTransforms()
    {
        TransformData[] transformData = new TransformData[bonesToRecord.Length + additionalTransforms.Length];
        for (int i = 0; i < transformData.Length; i++)
        {
            Transform bone;
            if (i < bonesToRecord.Length)
            {
                bone = animator.GetBoneTransform(bonesToRecord[i]);
            }
            else
            {
                bone = additionalTransforms[i - bonesToRecord.Length];
            }
            if (bone != null)
            {
                if (bone.GetComponent<AdditionalBone>() == null)
                {
                    transformData[i] = new TransformData(bone.localPosition, bone.localRotation);
                }
                else
                {
                    transformData[i] = new TransformData(bone.position, bone.rotation);
                }
            }
        }
        return transformData;
    }

    /// <summary>
    /// Loops over the recorded array, so its length must not exceed bonesToRecord.Length plus
    /// additionalTransforms.Length, and transformDataNext must be at least as long. It chooses
    /// local or world space from each bone's current components, matching GetHumanoidTransforms.
    /// </summary>
    private void SetHumanoidTransforms(TransformData[] transformData, TransformData[] transformDataNext, float rate)
    {
        for (int i = 0; i < transformData.Length; i++)
        {
            Transform bone;
            if (i < bonesToRecord.Length)
            {
                bone = animator.GetBoneTransform(bonesToRecord[i]);
            }
            else
            {
                bone = additionalTransforms[i - bonesToRecord.Length];
            }
            if (bone != null)
            {
                if (bone.GetComponent<AdditionalBone>() == null)
                {
                    bone.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    bone.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
                else
                {
                    bone.position = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    bone.rotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
            }
        }
    }

    /// <summary>
    /// Humanoid bones are set in local space, and only those listed in bonesToApply. For the eye
    /// pair, only slots 52 and 53 change. When doAdditionalTransforms is true, every extra
    /// transform is applied whatever bonesToApply holds.
    /// </summary>
    private void SetPartialHumanoidTransforms(HumanBodyBones[] bonesToApply, TransformData[] transformData, TransformData[] transformDataNext, float rate, bool doAdditionalTransforms = false)
    {
        for (int i = 0; i < bonesToRecord.Length; i++)
        {
            if (bonesToApply.Contains(bonesToRecord[i]))
            {
                Transform bone = animator.GetBoneTransform(bonesToRecord[i]);
                if (bone != null)
                {
                    bone.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                    bone.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                }
            }
        }
        if (doAdditionalTransforms)
        {
            for (int i = bonesToRecord.Length; i < bonesToRecord.Length + additionalTransforms.Length; i++)
            {
                Transform bone = additionalTransforms[i - bonesToRecord.Length];
                if (bone != null)
                {
                    if (bone.GetComponent<AdditionalBone>() == null)
                    {
                        bone.localPosition = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                        bone.localRotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                    }
                    else
                    {
                        bone.position = Vector3.Lerp(transformData[i].position, transformDataNext[i].position, rate);
                        bone.rotation = Quaternion.Slerp(transformData[i].rotation, transformDataNext[i].rotation, rate);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One entry per renderer, in dictionary enumeration order. Frames from one session share this
    /// order, which SetBlendshapeData relies on when it pairs entries by index.
    /// </summary>
    private BlendshapeData[] GetBlendshapeData()
    {
        BlendshapeData[] blendshapeData = new BlendshapeData[renderers.Count];
        int index = 0;
        foreach (KeyValuePair<string, SkinnedMeshRenderer> pair in renderers)
        {
            blendshapeData[index] = new BlendshapeData(pair.Value, pair.Key);
            index++;
        }
        return blendshapeData;
    }

    /// <summary>
    /// Each data[i] is paired with dataNext[i] by position, and the renderer is looked up by
    /// data[i]'s name. Example: weights 0 and 100 at rate 0.25 give 25.
    /// </summary>
    private void SetBlendshapeData(BlendshapeData[] data, BlendshapeData[] dataNext, float rate)
    {
        for (int i = 0; i < data.Length; i++)
        {
            for (int j = 0; j < data[i].morphValues.Length; j++)
            {
                renderers[data[i].renderer].SetBlendShapeWeight(j, Mathf.Lerp(data[i].morphValues[j], dataNext[i].morphValues[j], rate));
            }
        }
    }
    /// <summary>
    /// Runs after the Animator has been evaluated for the frame. Recording therefore captures the
    /// animated pose, and playback overwrites it.
    /// </summary>
    private void LateUpdate()
    {
        if (recording)
        {
            // Example with frameDelay 1/60: an elapsed 0.05 s gives frame 3, stored with time
            // 0.05. If the last stored frame was 1, frame 2 is skipped, and at most one frame is
            // stored per call.
            int frame = Mathf.FloorToInt((Time.time - startTime) / frameDelay);
            if (frame > currentFrame)
            {
                currentFrame = frame;
                savedMotion.Add(new MotionFrame(currentFrame, frame * frameDelay, GetHumanoidTransforms(), new TransformData(rootTransform), GetBlendshapeData()));
            }
        }
        else if (playback)
        {
            float currTime = Time.time - startTime;
            // Moves forward until the next frame's time is not earlier than now. With times 0,
            // 1/60 and 2/60 and currTime 0.03, the pair becomes indices 1 and 2.
            while ((currentFrame + 1) < savedMotion.Count && savedMotion[currentFrame + 1].time < currTime)
            {
                currentFrame++;
            }
            // On the last frame there is no later frame to blend toward, so playback ends and the
            // event fires. A motion with a single frame stops on the first call.
            if (currentFrame + 1 >= savedMotion.Count)
            {
                StopPlayback();
                onPlayStopEvent.Invoke();
            }
            else
            {
                // A fraction from 0 at the earlier frame to 1 at the later one. With times 0.01667
                // and 0.03333 and currTime 0.03, rate is 0.8.
                float rate = (currTime - savedMotion[currentFrame].time) / (savedMotion[currentFrame + 1].time - savedMotion[currentFrame].time);
                // All parts are selected, so everything is applied in one pass, including the
                // extra transforms in their own space.
                if (replayMotion && replayEyes && replayHands)
                {
                    SetHumanoidTransforms(savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate);
                    rootTransform.localPosition = Vector3.Lerp(savedMotion[currentFrame].rootData.position, savedMotion[currentFrame + 1].rootData.position, rate);
                    rootTransform.localRotation = Quaternion.Slerp(savedMotion[currentFrame].rootData.rotation, savedMotion[currentFrame + 1].rootData.rotation, rate);
                }
                else
                {
                    if (replayMotion)
                    {
                        // Rebuilt on every call: 54 bones minus 30 finger bones minus 2 eyes
                        // leaves 22 body bones. The extra transforms are applied too.
                        List<HumanBodyBones> noHandsOrEyes = new List<HumanBodyBones>(bonesToRecord);
                        noHandsOrEyes.RemoveAll((b) => handBones.Contains(b));
                        noHandsOrEyes.Remove(HumanBodyBones.RightEye);
                        noHandsOrEyes.Remove(HumanBodyBones.LeftEye);
                        SetPartialHumanoidTransforms(noHandsOrEyes.ToArray(), savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate, true);
                        rootTransform.localPosition = Vector3.Lerp(savedMotion[currentFrame].rootData.position, savedMotion[currentFrame + 1].rootData.position, rate);
                        rootTransform.localRotation = Quaternion.Slerp(savedMotion[currentFrame].rootData.rotation, savedMotion[currentFrame + 1].rootData.rotation, rate);
                    }
                    // The eye and finger passes touch only their own humanoid slots and never the
                    // extra transforms.
                    if (replayEyes)
                    {
                        SetPartialHumanoidTransforms(new HumanBodyBones[] { HumanBodyBones.RightEye, HumanBodyBones.LeftEye }, savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate, false);
                    }
                    if (replayHands)
                    {
                        SetPartialHumanoidTransforms(handBones, savedMotion[currentFrame].boneData, savedMotion[currentFrame + 1].boneData, rate, false);
                    }
                }
                // Expressions replay whatever the motion, eye and hand flags are.
                if (replayExpressions)
                {
                    SetBlendshapeData(savedMotion[currentFrame].blendshapeData, savedMotion[currentFrame + 1].blendshapeData, rate);
                }
            }
        }
    }

    /// <summary>
    /// A new list discards any previous unsaved motion. Because currentFrame is -1, the first
    /// LateUpdate, at elapsed 0, stores frame 0.
    /// </summary>
    public void StartRecording()
    {
        recording = true;
        startTime = Time.time;
        currentFrame = -1;
        savedMotion = new List<MotionFrame>();
        ResetPhysics();
    }

    public void StopRecording()
    {
        recording = false;
    }

    /// <summary>
    /// Does nothing when there is no motion. The IK component is disabled only if replayMotion is
    /// true at this moment, and changing the flag later does not turn IK back on.
    /// </summary>
    public void StartPlayback()
    {
        if (savedMotion == null || savedMotion.Count == 0)
        {
            return;
        }
        playback = true;
        startTime = Time.time;
        currentFrame = 0;

        if (replayMotion)
        {
            LoadAvatar.avatarIk.enabled = false;
            ResetPhysics();
        }
    }

    /// <summary>
    /// Always re-enables IK. It does not fire onPlayStopEvent; only LateUpdate fires that, when
    /// playback reaches the end.
    /// </summary>
    public void StopPlayback()
    {
        playback = false;
        LoadAvatar.avatarIk.enabled = true;
    }

    public void ResetPhysics()
    {
        foreach (DynamicBone dynamicBone in dynamicBones)
        {
            dynamicBone.ResetPosition();
        }
        foreach (VRM.VRMSpringBone springBone in springBones)
        {
            springBone.Setup(false);
        }
    }

    /// <summary>
    /// Runs only when not recording and some motion exists. An empty path from the dialog skips
    /// saving. Renderer indices come from the current renderers enumeration. Errors are shown in
    /// ErrorWindow, and a file that was already created may be left partly written.
    /// </summary>
    public void SaveMotion()
    {
        if (!recording && savedMotion != null)
        {
            string fileName = FileBrowser.SaveFile("Motion data", "", "motion", new ExtensionFilter("Motion", "trmotion"));
            if (fileName != null && fileName.Length > 0)
            {
                try
                {
                    using (BinaryWriter stream = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write)))
                    {
                        Dictionary<string, int> renderIndexes = new Dictionary<string, int>();
                        int idx = 0;
                        foreach (string key in renderers.Keys)
                        {
                            renderIndexes[key] = idx;
                            stream.Write(key);
                            stream.Write(idx);
                            idx++;
                        }
                        stream.Write("---");
                        savedMotion.ForEach((m) => m.Serialize(stream, renderIndexes));
                    }
                }
                catch (Exception ex)
                {
                    ErrorWindow.instance.DisplayErrorWindow(ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Refused during recording or playback. Renderer names in the file are not checked against
    /// this avatar, so a mismatch appears only later, as a KeyNotFoundException in
    /// SetBlendshapeData.
    /// </summary>
    public void LoadMotion()
    {
        if (!recording && !playing)
        {
            string fileName = FileBrowser.OpenSingleFile("Motion data", "", new ExtensionFilter("Motion", "trmotion"));
            if (fileName != null && fileName.Length > 0)
            {
                try
                {
                    using (BinaryReader stream = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read)))
                    {
                        Dictionary<int, string> renderIndexes = new Dictionary<int, string>();
                        string renderName;
                        // Reads length-prefixed name and index pairs until the "---" marker.
                        while ((renderName = stream.ReadString()) != "---")
                        {
                            renderIndexes[stream.ReadInt32()] = renderName;
                        }
                        savedMotion = new List<MotionFrame>();
                        try
                        {
                            // Frames are read until the stream runs out. A truncated last frame
                            // throws before Add, so it is dropped.
                            while (true)
                            {
                                savedMotion.Add(MotionFrame.Deserialize(stream, renderIndexes));
                            }
                        }
                        catch (EndOfStreamException)
                        {
                            //Done
                        }
                    }
                    // Reached only if reading finished without any exception other than end of
                    // stream. On other errors, savedMotion keeps the frames read so far.
                    onLoadMotionEvent.Invoke();
                }
                catch (Exception ex)
                {
                    ErrorWindow.instance.DisplayErrorWindow("Error: " + ex.Message);
                }
            }
        }
    }
}
