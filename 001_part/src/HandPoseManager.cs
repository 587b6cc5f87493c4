/*
 * Blends hand gestures into the avatar's finger muscles, then writes a shared muscle table onto
 * its humanoid pose each frame. During the frame, other code calls ApplyGesture to report how
 * strongly each gesture is held on each hand. LateUpdate runs its work only in Gestures mode. It
 * mixes those reports with the default gesture, writes both hands into muscleSet, clears the
 * reports and pushes every stored muscle value to the avatar. The gesture list and default index
 * are loaded from ConfigSaver's configuration and saved back to it, and each add, replace or
 * delete raises gestureChangedEvent. Awake reads LoadAvatar.avatarIk, so the avatar must already
 * be loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HandPoseManager : MonoBehaviour
{
    public enum HandMode
    {
        Gestures,
        SteamVR,
        LeapMotion
    }

    public enum HandSide
    {
        Left,
        Right
    }

    /// <summary>
    /// One entry per HandSide, indexed by the enum value (Left 0, Right 1). Awake creates each
    /// entry's collections.
    /// </summary>
    readonly Hand[] hands = new Hand[2];

    public HandMode handMode;

    List<Gesture> gestureList;
    public UnityEvent gestureChangedEvent;

    public int DefaultGestureIndex => defaultGestureIndex;

    /// <summary>
    /// A default index of -1 means no default gesture; any other value indexes gestureList.
    /// </summary>
    public Gesture DefaultGesture => defaultGestureIndex == -1 ? null : gestureList[defaultGestureIndex];

    HumanPoseHandler humanPoseHandler;
    HumanPose pose;
    /// <summary>
    /// Maps a muscle index to its value, which LateUpdate writes into the pose. Entries are never
    /// removed, so a value stays applied on later frames until it is overwritten.
    /// </summary>
    readonly Dictionary<int, float> muscleSet = new Dictionary<int, float>();
    Animator theAnimator;
    int defaultGestureIndex;

    struct TimedGesture
    {
        public Gesture gesture;
        public float changeTime;
        public float value;

        public TimedGesture(Gesture _gesture, float _changeTime, float _value)
        {
            gesture = _gesture;
            changeTime = _changeTime;
            value = _value;
        }
    }

    struct Hand
    {
        public Dictionary<string, TimedGesture> activeGestures;
        public HashSet<string> triggeredGestures;
        /// <summary>
        /// Holds the highest influence reported for each gesture this frame. LateUpdate reads it
        /// and then clears it.
        /// </summary>
        public Dictionary<Gesture, float> gestureInfluences;
    }

    void Awake()
    {
        gestureList = new List<Gesture>();
        for (var i = 0; i < hands.Length; i++)
        {
            hands[i].activeGestures = new Dictionary<string, TimedGesture>();
            hands[i].triggeredGestures = new HashSet<string>();
            hands[i].gestureInfluences = new Dictionary<Gesture, float>();
        }
        theAnimator = LoadAvatar.avatarIk.GetComponent<Animator>();
        humanPoseHandler = new HumanPoseHandler(theAnimator.avatar, LoadAvatar.avatarIk.transform);
        defaultGestureIndex = -1;
        gestureChangedEvent = new UnityEvent();
    }

    void Start()
    {
        // Without a saved config the list stays empty and the default stays -1, and that -1 is
        // also written into the configuration.
        if (ConfigSaver.instance.ConfigExists)
        {
            handMode = ConfigSaver.instance.configuration.handMode;
            steamVRSkeletalInput.SetActive(handMode == HandMode.SteamVR);
            gestureList.AddRange(ConfigSaver.instance.configuration.gestures);
            defaultGestureIndex = ConfigSaver.instance.configuration.defaultGesture;
        }
        else
        {
            ConfigSaver.instance.configuration.defaultGesture = -1;
        }
    }

    public void SetHandMode(HandMode mode)
    {
        handMode = mode;
        steamVRSkeletalInput.SetActive(handMode == HandMode.SteamVR);
        ConfigSaver.instance.configuration.handMode = handMode;
        ConfigSaver.instance.SaveConfig();
    }

    public bool ContainsGesture(string name)
    {
        return gestureList.Find(x => x.name == name) != null;
    }

    public Gesture GetGesture(int i)
    {
        return gestureList[i];
    }

    public void AddGesture(Gesture gesture, bool setAsDefault = false)
    {
        gestureList.Add(gesture);
        if (setAsDefault)
        {
            defaultGestureIndex = gestureList.Count - 1;
        }
        ConfigSave();
        gestureChangedEvent.Invoke();
    }

    public void ReplaceGesture(Gesture gesture, int index, bool setAsDefault = false)
    {
        gestureList[index] = gesture;
        if (setAsDefault)
        {
            defaultGestureIndex = index;
        }
        ConfigSave();
        gestureChangedEvent.Invoke();
    }

    public void DeleteGesture(int index)
    {
        // Removing a gesture before the default keeps the default pointing at the same gesture.
        // Deleting the default itself moves it to the gesture before it, or to -1 when it was at
        // index 0. A default of -1 never changes here.
        if (defaultGestureIndex >= index)
        {
            defaultGestureIndex --;
        }

        gestureList.RemoveAt(index);
        ConfigSave();
        gestureChangedEvent.Invoke();
    }

    void ConfigSave()
    {
        // Copies the whole list and the default index into the configuration, then calls
        // SaveConfig.
        ConfigSaver.instance.configuration.gestures = gestureList.ToArray();
        ConfigSaver.instance.configuration.defaultGesture = defaultGestureIndex;
        ConfigSaver.instance.SaveConfig();
    }

    public IEnumerator<Gesture> GetEnumerator()
    {
        return gestureList.GetEnumerator();
    }

    public Gesture[] GetGestureArray()
    {
        return gestureList.ToArray();
    }

    public void SetAllGesture(Gesture[] gestures, int defaultIndex)
    {
        // Appends to the current list rather than replacing it, and neither saves nor raises
        // gestureChangedEvent.
        gestureList.AddRange(gestures);
        defaultGestureIndex = defaultIndex;
    }

    public void SetPose()
    {
        // Pushes the stored pose field, which holds whatever LateUpdate last built.
        humanPoseHandler.SetHumanPose(ref pose);
    }

    public void ChangeMuscle(int muscle, float value)
    {
        // A muscle with no entry starts at the given value, and later calls add to it. For
        // example, ChangeMuscle(60, 0.2) twice gives 0.4.
        if (!muscleSet.ContainsKey(muscle))
        {
            muscleSet[muscle] = value;
        }
        else
        {
            muscleSet[muscle] += value;
        }
    }

    public void SetMuscle(int muscle, float value)
    {
        muscleSet[muscle] = value;
    }

    public void SetGesture(Gesture gesture, bool right)
    {
        // Muscle values are written from index 55 for the left hand and from index 75 for the
        // right. A 20-value gesture fills 55–74 or 75–94, which are the finger muscles in Unity's
        // humanoid muscle order.
        var offset = right ? 75 : 55;

        for (var i = 0; i < gesture.muscles.Length; i ++)
        {
            muscleSet[i + offset] = gesture.muscles[i];
        }
    }

    public void ApplyGesture(HandSide handSide, Gesture gesture, float influence)
    {
        // A zero influence is dropped, so it neither creates an entry nor affects the blend.
        if (influence == 0) return;

        // The struct is copied, but the copy shares the same dictionary, so the write below lands
        // in the stored hand.
        var hand = hands[(int)handSide];
        // When a gesture is reported more than once in a frame, only its strongest influence is
        // kept.
        if (!hand.gestureInfluences.ContainsKey(gesture) || hand.gestureInfluences[gesture] < influence)
        {
            hand.gestureInfluences[gesture] = influence;
        }
    }

    void LateUpdate()
    {
        if (handMode != HandMode.Gestures) return;
        var g = new Gesture();

        for (var i = 0; i < 2; i ++)
        {
            // A fresh zeroed array for each hand, so the weighted sums start from zero.
            g.muscles = new float[20];
        
            // Each gesture's influence is taken from this share; whatever remains goes to the
            // default gesture.
            var totalInfluence = 1.0f;
            foreach (var gestureInfluence in hands[i].gestureInfluences)
            {
                if (gestureInfluence.Value == 0) continue;
                for (var j = 0; j < g.muscles.Length; j++)
                {
                    g.muscles[j] += gestureInfluence.Key.muscles[j] * gestureInfluence.Value;
                }
                totalInfluence -= gestureInfluence.Value;
            }

            // With influences 0.3 and 0.2, 0.5 remains, so the default gesture adds at weight 0.5
            // and the weights sum to 1. With no default set, the result is just the partial sum.
            if (totalInfluence > 0)
            {
                if (defaultGestureIndex != -1)
                {
                    var defaultGesture = gestureList[defaultGestureIndex];
                    for (var j = 0; j < g.muscles.Length; j++)
                    {
                        g.muscles[j] += defaultGesture.muscles[j] * totalInfluence;
                    }
                }
            }
            else if (totalInfluence < 0)
            {
                // When the influences sum past 1, the result is rescaled so the weights sum to 1.
                // For example, 0.8 + 0.6 leaves -0.4, and the sum is multiplied by 1/1.4.
                var normalization = 1.0f / (1.0f - totalInfluence);
                for (var j = 0; j < g.muscles.Length; j++)
                {
                    g.muscles[j] *= normalization;
                }
            }

            // Loop index 1 is the right hand, matching HandSide.Right.
            SetGesture(g, i == 1);
            // Clears the reports so that next frame's blend uses only that frame's ApplyGesture
            // calls.
            hands[i].gestureInfluences.Clear();
        }

        if (muscleSet.Count > 0)
        {
            // The current pose is read first so that muscles missing from muscleSet keep their
            // values.
            humanPoseHandler.GetHumanPose(ref pose);
            debugPos = pose.bodyPosition;
            // Before the muscles are written, the body is pinned one unit up with no rotation. The
            // position read just before is kept in debugPos for the gizmo.
            pose.bodyPosition = Vector3.up;
            pose.bodyRotation = Quaternion.identity;
            foreach(var muscle in muscleSet)
            {
                pose.muscles[muscle.Key] = muscle.Value;
            }
            humanPoseHandler.SetHumanPose(ref pose);
        }
    }

    public GameObject steamVRSkeletalInput;
    public GameObject leapMotionManager;

    public Vector3 debugPos, debugRot;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(debugPos, 0.1f);
    }

    public Transform GetBone(HumanBodyBones bone)
    {
        return theAnimator.GetBoneTransform(bone);
    }

    public bool IsInit()
    {
        // Reads the Animator bool parameter named "initialized".
        return theAnimator.GetBool("initialized");
    }
}
