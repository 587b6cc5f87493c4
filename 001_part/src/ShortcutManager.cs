/*
 * Polls keyboard keys and SteamVR boolean actions every frame and passes them to shortcuts that
 * run application actions, fade avatar expressions, apply hand gestures or trigger scene buttons.
 * Awake collects sibling and scene components and builds four shortcut lists, which are viewed
 * together through a read-only CombinedList. The first Update runs Initialize once. Initialize
 * fills the application list, syncs the expression and gesture lists with the avatar's clips and
 * the hand pose manager, subscribes to gesture changes, then applies saved bindings from the
 * config. After that, each Update calls OnActive or OnInactive on every shortcut, unless an
 * InputField is selected. ActionKey reads its VR actions through the static instance.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VRM;
using Valve.VR;

public class ShortcutManager : MonoBehaviour
{
    /// <summary>
    /// A binding that is either a keyboard key or a VR action, with zero meaning unset. When both
    /// are set, the keyboard key wins in every query.
    /// </summary>
    [Serializable]
    public struct ActionKey
    {
        /// <summary>
        /// One-based index into the singleton's actions array, so 0 can mean no VR binding. For
        /// example, vrAction 2 reads actions[1]. A nonzero value must not exceed actions.Length.
        /// </summary>
        public int vrAction;
        public SteamVR_Input_Sources vrSource;
        public KeyCode keyboardKey;

        /// <summary>
        /// Returns the key name when a keyboard key is set, otherwise the VR source plus "
        /// Expression" and the action number, otherwise "None".
        /// </summary>
        public string label
        {
            get
            {
                if (keyboardKey != 0)
                    return keyboardKey.ToString();

                if (vrAction != 0)
                    return vrSource.ToString() + " Expression" + vrAction.ToString();

                return "None";
            }
        }

        /// <summary>
        /// A struct constructor must assign every field, so the VR half is zeroed to leave a
        /// keyboard-only binding.
        /// </summary>
        public ActionKey(KeyCode keyboardKey)
        {
            this.keyboardKey = keyboardKey;
            this.vrAction = 0;
            this.vrSource = 0;
        }

        public ActionKey(SteamVR_Input_Sources vrSource, int actionId)
        {
            this.vrAction = actionId;
            this.vrSource = vrSource;
            this.keyboardKey = 0;
        }

        /// <summary>
        /// True only on the frame the key or action goes down. Update uses this for shortcuts that
        /// are not held.
        /// </summary>
        public bool IsPressDown()
        {
            if (keyboardKey != 0)
                return Input.GetKeyDown(keyboardKey);

            if (vrAction != 0)
                return instance.actions[vrAction - 1].GetStateDown(vrSource);

            return false;
        }

        public bool IsPressUp()
        {
            if (keyboardKey != 0)
                return Input.GetKeyUp(keyboardKey);

            if (vrAction != 0)
                return instance.actions[vrAction - 1].GetStateUp(vrSource);

            return false;
        }

        /// <summary>
        /// True on every frame the binding is down. Update uses this for hold shortcuts.
        /// </summary>
        public bool IsPress()
        {
            if (keyboardKey != 0)
                return Input.GetKey(keyboardKey);

            if (vrAction != 0)
                return instance.actions[vrAction - 1].GetState(vrSource);

            return false;
        }

        /// <summary>
        /// A default ActionKey() is empty, and that is how unbound shortcuts are created.
        /// </summary>
        public bool IsEmpty()
        {
            return keyboardKey == 0 && vrAction == 0;
        }
    }

    // Shortcut can call something OnActive, but also need to call it when action released
    public abstract class Shortcut
    {
        public ActionKey key;
        /// <summary>
        /// When true, Update calls OnActive on every frame the key is held. When false, it calls
        /// OnActive only on the press frame. OnInactive runs on all other frames.
        /// </summary>
        public bool hold = false;
        /// <summary>
        /// For application and scene button shortcuts this label is also the id that LoadConfig
        /// matches saved bindings against.
        /// </summary>
        public string label;

        public abstract void OnActive();
        /// <summary>
        /// Called on nearly every frame the shortcut is not active, so overrides must tolerate
        /// repeated calls.
        /// </summary>
        public virtual void OnInactive() { }

        public abstract SerializedConfig.ShortcutSerialized Serialize();
    }

    /// <summary>
    /// Ramps rate between 0 and 1 over changeTime seconds while active or inactive. With toggle
    /// set, each press flips a latched on/off state that keeps ramping after release.
    /// </summary>
    public abstract class TimedShortcut : Shortcut
    {
        /// <summary>
        /// Seconds for a full 0-to-1 ramp. Zero makes rate jump straight to the end value.
        /// </summary>
        public float changeTime = 0;
        public bool toggle;

        protected float rate = 0;
        protected bool isOn = false;
        /// <summary>
        /// Because OnActive repeats every held frame, this flag makes a toggle flip only once per
        /// press. It is cleared in OnInactive.
        /// </summary>
        protected bool justPressed = false;

        protected abstract void UpdateRate();

        /// <summary>
        /// Non-toggle shortcuts just ramp up. For a toggle held three frames, the first frame flips
        /// isOn and sets justPressed, and later frames keep ramping toward the latched state
        /// without flipping it again.
        /// </summary>
        public override void OnActive()
        {
            if (!toggle)
            {
                Activate();
                return;
            }

            if (!justPressed)
            {
                isOn = !isOn;
            }

            justPressed = true;

            if (isOn)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        /// <summary>
        /// A non-toggle shortcut ramps down once released. A toggle clears justPressed so the next
        /// press flips again, and it keeps ramping toward isOn, so a fade finishes after release.
        /// </summary>
        public override void OnInactive()
        {
            if (!toggle)
            {
                Deactivate();
                return;
            }

            justPressed = false;

            if (isOn)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        /// <summary>
        /// With changeTime 0.5 and deltaTime 0.02, rate grows by 0.04 a frame and reaches 1 after
        /// 25 frames. UpdateRate runs only when rate actually changed, so a shortcut at rest issues
        /// no calls.
        /// </summary>
        protected void Activate()
        {
            float oldRate = rate;
            if (changeTime == 0)
                rate = 1;
            else if (rate < 1)
                rate = Mathf.Min(1, rate + Time.deltaTime / changeTime);

            if (oldRate != rate)
                UpdateRate();
        }

        /// <summary>
        /// Mirror of Activate toward 0, clamped so rate never goes below 0.
        /// </summary>
        protected void Deactivate()
        {
            float oldRate = rate;
            if (changeTime == 0)
                rate = 0;
            else if (rate > 0)
                rate = Mathf.Max(0, rate - Time.deltaTime / changeTime);

            if (oldRate != rate)
                UpdateRate();
        }
    }

    /// <summary>
    /// Drives the weight of one avatar blend-shape clip with the ramped rate.
    /// </summary>
    public class ExpressionShortcut : TimedShortcut
    {
        private BlendShapeManager blendShapeManager;

        private BlendShapeKey expressionKey;

        /// <summary>
        /// toggle is not set here and stays false until LoadConfig copies a saved value.
        /// </summary>
        public ExpressionShortcut(BlendShapeManager blendShapeManager, BlendShapeKey expressionKey, ActionKey key, bool hold, float changeTime)
        {
            this.blendShapeManager = blendShapeManager;
            this.expressionKey = expressionKey;
            this.key = key;
            this.changeTime = changeTime;
            this.hold = hold;
            label = expressionKey.ToString();
        }

        /// <summary>
        /// Two shortcuts are equal when they target the same blend-shape key, whatever their
        /// bindings.
        /// </summary>
        public override bool Equals(object obj)
        {
            var shortcut = obj as ExpressionShortcut;
            return shortcut != null &&
                   EqualityComparer<BlendShapeKey>.Default.Equals(this.expressionKey, shortcut.expressionKey);
        }

        public override int GetHashCode()
        {
            // Hashes only the expression key, which keeps it consistent with Equals.
            return -1173503582 + EqualityComparer<BlendShapeKey>.Default.GetHashCode(expressionKey);
        }

        protected override void UpdateRate()
        {
            blendShapeManager.ApplyExpression(expressionKey, rate);
        }

        public BlendShapeKey blendShapeKey => expressionKey;

        public bool MatchKey(BlendShapeKey k)
        {
            return expressionKey.Equals(k);
        }

        /// <summary>
        /// The id is expressionKey.ToString(), the same string LoadConfig compares saved entries
        /// with.
        /// </summary>
        public override SerializedConfig.ShortcutSerialized Serialize()
        {
            return new SerializedConfig.ShortcutSerialized(SerializedConfig.ShortcutType.Expression, expressionKey.ToString(), key, changeTime, toggle);
        }
    }

    /// <summary>
    /// Applies one gesture to one hand. It is always a hold shortcut, so it stays active only while
    /// the key is down.
    /// </summary>
    public class GestureShortcut : TimedShortcut
    {
        private Gesture gesture;
        private HandPoseManager handPoseManager;
        private HandPoseManager.HandSide side;

        public string GestureName => gesture.name;

        /// <summary>
        /// changeTime stays 0 and toggle stays false unless LoadConfig overrides them.
        /// </summary>
        public GestureShortcut(Gesture _gesture, HandPoseManager.HandSide _side, HandPoseManager _handPoseManager)
        {
            gesture = _gesture;
            handPoseManager = _handPoseManager;
            side = _side;
            this.label = string.Format("{0}[{1}]", gesture.name, side.ToString());
            hold = true;
        }

        /// <summary>
        /// Equal when both the gesture and the hand side match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var shortcut = obj as GestureShortcut;
            return shortcut != null &&
                   EqualityComparer<Gesture>.Default.Equals(gesture, shortcut.gesture) &&
                   side == shortcut.side;
        }

        public override int GetHashCode()
        {
            var hashCode = -905899502;
            hashCode = hashCode * -1521134295 + EqualityComparer<Gesture>.Default.GetHashCode(gesture);
            hashCode = hashCode * -1521134295 + side.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// UpdateRate fires only when rate changes, so once the ramp sits at 1 the gesture is
        /// re-applied here on each active frame.
        /// </summary>
        public override void OnActive()
        {
            base.OnActive();

            if (rate == 1)
                handPoseManager.ApplyGesture(side, gesture, rate);
        }

        /// <summary>
        /// Compares the gesture name only, ignoring side, so UpdateGestureShortcut treats a gesture
        /// as present when either hand's shortcut exists.
        /// </summary>
        public bool MatchName(string otherName)
        {
            return (gesture.name.Equals(otherName));
        }

        /// <summary>
        /// Combines gesture name and side. A gesture named Fist on the left hand gives "Fist|Left",
        /// which is the saved id LoadConfig looks for.
        /// </summary>
        public string SerialID()
        {
            return string.Format("{0}|{1}", gesture.name, side.ToString());
        }

        public override SerializedConfig.ShortcutSerialized Serialize()
        {
            return new SerializedConfig.ShortcutSerialized(SerializedConfig.ShortcutType.Gesture, SerialID(), key, changeTime, toggle);
        }

        /// <summary>
        /// A ramp that reaches 0 issues no ApplyGesture call. Only nonzero rates are pushed to the
        /// hand pose manager.
        /// </summary>
        protected override void UpdateRate()
        {
            if (rate > 0)
                handPoseManager.ApplyGesture(side, gesture, rate);
        }
    }

    /// <summary>
    /// Runs its delegate on the press frame only, since hold is false. OnInactive keeps the base
    /// no-op.
    /// </summary>
    public class ActionShortcut : Shortcut
    {
        protected Action action;

        public ActionShortcut(Action action, string label, ActionKey defaultKey)
        {
            this.action = action;
            this.label = label;
            key = defaultKey;
            hold = false;
        }

        public override void OnActive()
        {
            action();
        }

        /// <summary>
        /// Saved with changeTime 0 and toggle false. The label is the id, so renaming a label
        /// detaches its saved binding.
        /// </summary>
        public override SerializedConfig.ShortcutSerialized Serialize()
        {
            return new SerializedConfig.ShortcutSerialized(SerializedConfig.ShortcutType.Application, label, key, 0, false);
        }
    }

    /// <summary>
    /// Same behavior as ActionShortcut, but it is saved under the SceneButton type, so its labels
    /// are matched separately from application labels.
    /// </summary>
    public class SceneButtonShortcut : ActionShortcut
    {
        public SceneButtonShortcut(Action action, string label, ActionKey defaultKey) : base(action, label, defaultKey) { }

        public override SerializedConfig.ShortcutSerialized Serialize()
        {
            return new SerializedConfig.ShortcutSerialized(SerializedConfig.ShortcutType.SceneButton, label, key, 0, false);
        }
    }

    /// <summary>
    /// A read-only view that walks several lists back to back without copying them. Changes to the
    /// underlying lists show through immediately, and the mutating members throw
    /// NotSupportedException.
    /// </summary>
    public class CombinedList<T> : ICollection<T>
    {
        public struct CombinedEnumerator : IEnumerator<T>
        {
            private IList<T>[] lists;
            private int currentList;
            private int currentId;

            public CombinedEnumerator(IList<T>[] lists)
            {
                this.lists = lists;
                currentId = -1;
                currentList = 0;
            }

            public T Current
            {
                get
                {
                    // Returns default(T) instead of indexing once the enumerator has moved past
                    // the last list.
                    if (currentList >= lists.Length || currentId >= lists[currentList].Count)
                        return default(T);

                    return lists[currentList][currentId];
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public void Dispose()
            { }

            /// <summary>
            /// With list counts [2,0,1], the first two calls yield list 0 items 0 and 1. The third
            /// call finds currentId 2 ≥ 2, skips empty list 1, lands on list 2 item 0 and returns
            /// true. The fourth call moves currentList to 3 and returns false.
            /// </summary>
            public bool MoveNext()
            {
                currentId++;

                if (currentId >= lists[currentList].Count)
                {
                    do
                    {
                        currentList++;
                        currentId = 0;
                    } while (currentList < lists.Length && lists[currentList].Count == 0);

                    if (currentList >= lists.Length)
                        return false;
                }

                return true;
            }

            public void Reset()
            {
                currentId = -1;
                currentList = 0;
            }
        }

        private IList<T>[] lists;

        public CombinedList(params IList<T>[] inputLists)
        {
            lists = inputLists;
        }

        /// <summary>
        /// Recomputed by summing every list on each read.
        /// </summary>
        public int Count => lists.Sum(l => l.Count);

        public bool IsReadOnly => true;

        public void Add(T item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(T item)
        {
            return lists.Any(l => l.Contains(item));
        }

        /// <summary>
        /// Copies each list in order, starting at arrayIndex. The array needs room for Count
        /// elements from that position.
        /// </summary>
        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var l in lists)
            {
                l.CopyTo(array, arrayIndex);
                arrayIndex += l.Count;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new CombinedEnumerator(lists);
        }

        public bool Remove(T item)
        {
            throw new NotSupportedException();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CombinedEnumerator(lists);
        }
    }

    /// <summary>
    /// Indexed by ActionKey.vrAction - 1.
    /// </summary>
    public SteamVR_Action_Boolean[] actions;

    /// <summary>
    /// Assigned in the constructor rather than Awake, so instance refers to the most recently
    /// constructed ShortcutManager.
    /// </summary>
    private static ShortcutManager singleton;
    public static ShortcutManager instance => singleton;

    private ExpressionLipSync expressionLipSync;

    private EventSystem system;

    /// <summary>
    /// While true, every shortcut gets OnInactive each frame, so timed shortcuts ramp back toward
    /// off or toward their latched toggle state.
    /// </summary>
    public bool shortcutDisabled { get; set; }

    /// <summary>
    /// playKey and stopKey each bind both an audio shortcut and a motion shortcut, so one press
    /// triggers both.
    /// </summary>
    public KeyCode playKey;
    public KeyCode stopKey;
    public KeyCode recordKey;
    public KeyCode stopRecordKey;
    public KeyCode calibrateKey;

    private Calibrator calibrator;
    private CameraPositionManager cameraManager;
    private AudioShortcut audioManagement;

    public MotionPanel motionPanel;

    private BlendShapeManager blendShapeManager;
    private HandPoseManager handPoseManager;
    private EyeManagement eyeManager;
    private CameraToTexture cameraToTexture;

    private List<Shortcut> expressionShortcuts;
    private List<Shortcut> gestureShortcuts;
    public List<Shortcut> sceneButtonShortcuts;

    public UnityEvent onExpressionShortcutsChanged;
    public UnityEvent onGestureShortcutsChanged;

    /// <summary>
    /// Builds a new array on every read.
    /// </summary>
    public ExpressionShortcut[] expressionShortcutArray => expressionShortcuts.Cast<ExpressionShortcut>().ToArray();
    public GestureShortcut[] gestureShortcutArray => gestureShortcuts.Cast<GestureShortcut>().ToArray();

    private VRMBlendShapeProxy blendShapeProxy;

    private CombinedList<Shortcut> shortcuts;

    public List<Shortcut> applicationShortcuts;

    private ShortcutManager()
    {
        singleton = this;
    }

    /// <summary>
    /// LoadAvatar.avatarIk must already hold the avatar here because the blend-shape proxy is read
    /// from it. The order of the lists given to CombinedList fixes both the per-frame processing
    /// order and the order of saved entries.
    /// </summary>
    void Awake()
    {
        calibrator = GetComponent<Calibrator>();
        cameraManager = GetComponent<CameraPositionManager>();
        system = FindObjectOfType<EventSystem>();
        audioManagement = FindObjectOfType<AudioShortcut>();
        blendShapeManager = GetComponent<BlendShapeManager>();
        handPoseManager = GetComponent<HandPoseManager>();
        eyeManager = FindObjectOfType<EyeManagement>();
        cameraToTexture = FindObjectOfType<CameraToTexture>();

        applicationShortcuts = new List<Shortcut>();
        expressionShortcuts = new List<Shortcut>();
        gestureShortcuts = new List<Shortcut>();
        sceneButtonShortcuts = new List<Shortcut>();

        blendShapeProxy = LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>();

        shortcuts = new CombinedList<Shortcut>(
            applicationShortcuts,
            expressionShortcuts,
            gestureShortcuts,
            sceneButtonShortcuts
        );

        expressionLipSync = FindObjectOfType<ExpressionLipSync>();
    }

    /// <summary>
    /// Initialize is deferred to the first Update so it runs after every Awake has completed. The
    /// flag keeps it to a single run.
    /// </summary>
    bool initDone;
    void Initialize()
    {
        if (initDone)
            return;

        initDone = true;

        // Every list is filled before LoadConfig, so saved bindings can find their shortcuts.
        InitApplicationShortcuts();

        UpdateExpressionShortcut();
        UpdateGestureShortcut();

        handPoseManager.gestureChangedEvent.AddListener(UpdateGestureShortcut);

        // Scene button shortcuts added later through AddSceneButtonShortcut are not matched
        // against the config, because this is the only LoadConfig call.
        LoadConfig();
    }

    void InitApplicationShortcuts()
    {
        applicationShortcuts.Add(new ActionShortcut(() => audioManagement.PlayPause(), "Play/Pause audio", new ActionKey(playKey)));
        applicationShortcuts.Add(new ActionShortcut(() => audioManagement.Stop(), "Stop audio", new ActionKey(stopKey)));

        applicationShortcuts.Add(new ActionShortcut(() => motionPanel.Play(), "Play motion", new ActionKey(playKey)));
        applicationShortcuts.Add(new ActionShortcut(() => motionPanel.Stop(), "Stop motion", new ActionKey(stopKey)));

        applicationShortcuts.Add(new ActionShortcut(() => motionPanel.Record(), "Start motion record", new ActionKey(recordKey)));
        applicationShortcuts.Add(new ActionShortcut(() => motionPanel.StopRecording(), "Stop motion record", new ActionKey(stopRecordKey)));

        applicationShortcuts.Add(new ActionShortcut(() => calibrator.Calibrate(0), "Calibrate", new ActionKey(calibrateKey)));

        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(0), "Camera position 1", new ActionKey(KeyCode.Alpha1)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(1), "Camera position 2", new ActionKey(KeyCode.Alpha2)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(2), "Camera position 3", new ActionKey(KeyCode.Alpha3)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(3), "Camera position 4", new ActionKey(KeyCode.Alpha4)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(4), "Camera position 5", new ActionKey(KeyCode.Alpha5)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(5), "Camera position 6", new ActionKey(KeyCode.Alpha6)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(6), "Camera position 7", new ActionKey(KeyCode.Alpha7)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(7), "Camera position 8", new ActionKey(KeyCode.Alpha8)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(8), "Camera position 9", new ActionKey(KeyCode.Alpha9)));
        applicationShortcuts.Add(new ActionShortcut(() => cameraManager.LoadPosition(9), "Camera position 10", new ActionKey(KeyCode.Alpha0)));

        // An empty ActionKey leaves these shortcuts unbound until a binding is loaded.
        applicationShortcuts.Add(new ActionShortcut(() => eyeManager.eyeControl = EyeManagement.EyeControlType.None, "Eye control None", new ActionKey()));
        applicationShortcuts.Add(new ActionShortcut(() => eyeManager.eyeControl = EyeManagement.EyeControlType.Camera, "Eye control Camera", new ActionKey()));
        applicationShortcuts.Add(new ActionShortcut(() => eyeManager.eyeControl = EyeManagement.EyeControlType.Mouse, "Eye control Mouse", new ActionKey()));
        applicationShortcuts.Add(new ActionShortcut(() => eyeManager.eyeControl = EyeManagement.EyeControlType.Point, "Eye control Point", new ActionKey()));

        applicationShortcuts.Add(new ActionShortcut(() => cameraToTexture.Toggle360(), "Toggle 360", new ActionKey()));
    }

    /// <summary>
    /// Adds an unbound hold shortcut for each avatar clip that has none yet and is not a lip-sync
    /// viseme, then removes shortcuts whose clip is gone. Surviving shortcuts keep their bindings
    /// and ramp state. The HashSet records every clip key, including visemes.
    /// </summary>
    public void UpdateExpressionShortcut()
    {
        HashSet<BlendShapeKey> presentKeys = new HashSet<BlendShapeKey>();

        foreach (var clip in blendShapeProxy.BlendShapeAvatar.Clips)
        {
            BlendShapeKey key = clip.Key;
            if (!expressionShortcuts.Any(s => ((ExpressionShortcut)s).MatchKey(key)) && !expressionLipSync.visemeKeys.Contains(key))
                expressionShortcuts.Add(new ExpressionShortcut(blendShapeManager, key, new ActionKey(), true, 0));

            presentKeys.Add(key);
        }

        expressionShortcuts.RemoveAll(s => !presentKeys.Contains(((s as ExpressionShortcut).blendShapeKey)));

        onExpressionShortcutsChanged.Invoke();
    }

    /// <summary>
    /// Skips the default gesture. Each new gesture gets a left and a right shortcut, and shortcuts
    /// for gestures that no longer exist are removed. Initialize also hooks this to
    /// gestureChangedEvent.
    /// </summary>
    public void UpdateGestureShortcut()
    {
        HashSet<string> presentKeys = new HashSet<string>();

        foreach (var gesture in handPoseManager)
        {
            if (handPoseManager.DefaultGesture != gesture)
            {
                if (!gestureShortcuts.Any(s => ((GestureShortcut)s).MatchName(gesture.name)))
                {
                    gestureShortcuts.Add(new GestureShortcut(gesture, HandPoseManager.HandSide.Left, handPoseManager));
                    gestureShortcuts.Add(new GestureShortcut(gesture, HandPoseManager.HandSide.Right, handPoseManager));
                }

                presentKeys.Add(gesture.name);
            }
        }

        gestureShortcuts.RemoveAll(s => !presentKeys.Contains(((s as GestureShortcut).GestureName)));

        onGestureShortcutsChanged.Invoke();
    }

    public void AddSceneButtonShortcut(PlayButton button)
    {
        // Starts unbound and invokes the button's onTrigger. Adding the same button twice creates
        // two shortcuts.
        sceneButtonShortcuts.Add(new SceneButtonShortcut(() => button.onTrigger.Invoke(), button.shortcutName, new ActionKey()));
    }

    /// <summary>
    /// With no saved config, the current defaults are written into the in-memory configuration
    /// without saving to disk. Otherwise each shortcut looks up its entry by type and id. Single
    /// throws InvalidOperationException on zero matches or more than one, and the catch leaves that
    /// shortcut on its defaults.
    /// </summary>
    private void LoadConfig()
    {
        if (!ConfigSaver.instance.ConfigExists)
        {
            ConfigSaver.instance.configuration.shortcuts = GetShorcutsSerialized();
            return;
        }

        SerializedConfig.ShortcutSerialized[] shortcuts = ConfigSaver.instance.configuration.shortcuts;

        if (shortcuts == null)
            return;

        foreach (var shortcut in applicationShortcuts)
        {
            try
            {
                // If two saved Application entries share a label, neither is used and the default
                // key stays.
                var found = shortcuts.Single(s => s.type == SerializedConfig.ShortcutType.Application && s.id == shortcut.label);
                shortcut.key = found.key;
            }
            catch (InvalidOperationException) { }
        }

        foreach (var shortcut in expressionShortcuts)
        {
            try
            {
                // Timed shortcuts also restore their ramp time and toggle mode from the saved
                // entry.
                var found = shortcuts.Single(s => s.type == SerializedConfig.ShortcutType.Expression && ((shortcut as ExpressionShortcut).blendShapeKey.ToString() == s.id));
                shortcut.key = found.key;
                (shortcut as TimedShortcut).changeTime = found.changeTime;
                (shortcut as TimedShortcut).toggle = found.toggle;
            }
            catch (InvalidOperationException) { }
        }

        foreach (var shortcut in gestureShortcuts)
        {
            try
            {
                var found = shortcuts.Single(s => s.type == SerializedConfig.ShortcutType.Gesture && ((shortcut as GestureShortcut).SerialID() == s.id));
                shortcut.key = found.key;
                (shortcut as TimedShortcut).changeTime = found.changeTime;
                (shortcut as TimedShortcut).toggle = found.toggle;
            }
            catch (InvalidOperationException) { }
        }

        foreach (var shortcut in sceneButtonShortcuts)
        {
            try
            {
                var found = shortcuts.Single(s => s.type == SerializedConfig.ShortcutType.SceneButton && s.id == shortcut.label);
                Debug.Log(found.key);
                shortcut.key = found.key;
            }
            catch (InvalidOperationException) { }
        }
    }

    /// <summary>
    /// Replaces the saved shortcut array with a fresh snapshot of every shortcut, then writes the
    /// config.
    /// </summary>
    public void SaveConfig()
    {
        ConfigSaver.instance.configuration.shortcuts = GetShorcutsSerialized();
        ConfigSaver.instance.SaveConfig();
    }

    void Update()
    {
        if (!initDone)
        {
            Initialize();
        }

        // While an InputField is selected, neither OnActive nor OnInactive runs, so typed keys
        // trigger nothing and timed shortcuts pause mid-ramp.
        if (system.currentSelectedGameObject != null && system.currentSelectedGameObject.GetComponent<InputField>() != null)
            return;

        // Application shortcuts go first, then expressions, gestures and scene buttons, because
        // that is the order CombinedList was built with.
        foreach (Shortcut s in shortcuts)
        {
            if (s.hold)
            {
                if (!shortcutDisabled && s.key.IsPress())
                    s.OnActive();
                else
                    s.OnInactive();
            }
            else
            {
                if (!shortcutDisabled && s.key.IsPressDown())
                    s.OnActive();
                else
                    s.OnInactive();
            }
        }
    }

    /// <summary>
    /// Sized by Count and filled in that same combined order, so the saved array holds one entry
    /// per shortcut.
    /// </summary>
    public SerializedConfig.ShortcutSerialized[] GetShorcutsSerialized()
    {
        SerializedConfig.ShortcutSerialized[] serialized = new SerializedConfig.ShortcutSerialized[shortcuts.Count];

        int i = 0;

        foreach (Shortcut s in shortcuts)
        {
            serialized[i] = s.Serialize();
            i++;
        }

        return serialized;
    }
}
