/*
 * Builds the main scene in code. Build creates each object either as an inactive root recorded in
 * roots or under another object, sets the fields scripts read and wires buttons, then has the
 * engine activate all recorded roots together. The shared objects (canvas, settings menu, camera,
 * game controller, audio object and LoadAvatar) are kept in static fields so the part builders can
 * reach them. That is why the part builders run after BuildAudio, BuildGameController and
 * BuildCanvas. Originals for Instantiate live under an inactive Prefabs holder, and Inactive drops
 * a root from the activation list so it stays off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Internal;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Builds the main scene as its scene file would hold it: every object the scripts look up,
    /// their public fields set and the UI events wired, all under inactive roots; then wakes them
    /// together so each Awake sees wired fields.
    /// </summary>
    public static partial class MainScene
    {
        /// <summary>
        /// The roots to activate at the end of Build; it clears them first, so each Build activates
        /// only its own roots.
        /// </summary>
        static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// The inactive Prefabs holder. It is never added to roots, so objects under it stay
        /// inactive and only their Instantiate copies run.
        /// </summary>
        static Transform prefabs;

        // The scene's shared objects, for the parts below that wire their panels to them.
        static Transform canvas, menu;
        static Camera camera;
        static GameObject gameController, audioObject;
        static LoadAvatar loadAvatar;

        // Each part of the program wires its own objects and panels (one file each).
        static partial void BuildAvatarLoading();
        /// <summary>
        /// A partial method with no implementing declaration is removed together with its calls, so
        /// Build runs whichever parts are defined.
        /// </summary>
        static partial void BuildSettings();
        static partial void BuildTracking();
        static partial void BuildExpressions();
        static partial void BuildEyes();
        static partial void BuildHands();
        static partial void BuildMotion();
        static partial void BuildAudioPanel();
        static partial void BuildShortcuts();
        static partial void BuildPreview();
        static partial void BuildNetwork();
        static partial void BuildVR();

        /// <summary>Makes an object under a parent (or an inactive scene root), with components.</summary>
        static GameObject Go(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name);
            if (parent == null)
            {
                // The root is made inactive before its components are added, so none of them wakes
                // until ActivateTogether.
                go.SetActive(false);
                roots.Add(go);
            }
            else
            {
                // With worldPositionStays false the new object keeps its default local transform,
                // so a child under a scaled parent takes on the parent's scale.
                go.transform.SetParent(parent, false);
            }
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>A scene root that stays inactive when the scene wakes.</summary>
        static GameObject Inactive(GameObject root)
        {
            // Only the activation list changes; the object remains a scene root.
            roots.Remove(root);
            return root;
        }

        static T Get<T>(GameObject go) where T : Component
        {
            return go.GetComponent<T>();
        }

        /// <summary>An object kept under the inactive prefab holder, for Instantiate.</summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            return Go(name, prefabs, components);
        }

        static Text Label(Transform parent, string name, string text)
        {
            var t = Go(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        static Button MakeButton(Transform parent, string name, string text)
        {
            var go = Go(name, parent, typeof(Image), typeof(Button));
            Label(go.transform, "Text", text);
            return go.GetComponent<Button>();
        }

        static Toggle MakeToggle(Transform parent, string name, bool on, ToggleGroup group = null)
        {
            var go = Go(name, parent, typeof(Image), typeof(Toggle));
            // The label shows the toggle's own name, so its Find path and visible text agree.
            Label(go.transform, "Label", name);
            var toggle = go.GetComponent<Toggle>();
            toggle.isOn = on;
            toggle.group = group;
            return toggle;
        }

        static Slider MakeSlider(Transform parent, string name, float min, float max, float value)
        {
            var slider = Go(name, parent, typeof(Slider)).GetComponent<Slider>();
            // The range is set before the value because Slider clamps value to its range.
            // MakeSlider(p, "Length", 0.5f, 2, 1.5f) with the value set first would clamp to the
            // default maximum of 1.
            slider.minValue = min;
            slider.maxValue = max;
            slider.value = value;
            return slider;
        }

        static InputField MakeField(Transform parent, string name, string text)
        {
            var field = Go(name, parent, typeof(Image), typeof(InputField)).GetComponent<InputField>();
            field.text = text;
            return field;
        }

        static Dropdown MakeDropdown(Transform parent, string name)
        {
            return Go(name, parent, typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
        }

        public static void Build()
        {
            roots.Clear();
            // The holder is made directly instead of through Go, so it is neither a root to
            // activate nor parented.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            prefabs = holder.transform;

            var eventSystem = Go("EventSystem", null, typeof(EventSystem));

            var tracking = Go("TrackingSpace", null);
            // LengthScaler is a child of TrackingSpace, so its scale multiplies the size scale: a
            // height of 1.2 and a length of 1.1 give its children a world scale of 1.32.
            var length = Go("LengthScaler", tracking.transform);
            var config = Get<ConfigSaver>(Go("ConfigSaver", null, typeof(ConfigSaver)));
            // A new configuration for each Build; SizeManager reads or writes its lengthScale in
            // Awake.
            config.configuration = new SerializedConfig.Configuration();
            config.sizeScaler = tracking.transform;
            config.lengthScaler = length.transform;

            var sun = Go("Sun", null, typeof(Light), typeof(LightingControl));
            sun.transform.rotation = Quaternion.Euler(50, 330, 0);
            Get<Light>(sun).intensity = 1f;
            Get<LightingControl>(sun).sun = Get<Light>(sun);
            var probe = Go("ReflectionProbe", null);

            var cameraGo = Go("Main Camera", null, typeof(Camera), typeof(CameraToTexture), typeof(CameraControl), typeof(BackgroundChange));
            cameraGo.tag = "MainCamera";
            // The camera stands 2.5 m out along +z at 1.2 m height, turned 180 degrees to look
            // back along -z toward AvatarContainer at the origin.
            cameraGo.transform.position = new Vector3(0, 1.2f, 2.5f);
            cameraGo.transform.rotation = Quaternion.Euler(0, 180, 0);
            camera = Get<Camera>(cameraGo);
            camera.fieldOfView = 60;
            camera.backgroundColor = new Color(0.2f, 0.3f, 0.5f, 1f);

            var container = Go("AvatarContainer", null);
            var load = loadAvatar = Get<LoadAvatar>(Go("LoadAvatar", null, typeof(LoadAvatar)));
            load.sun = sun;
            load.reflectionProbe = probe;
            load.filmCamera = camera;
            load.parentContainer = container.transform;
            load.disableIfScene = new GameObject[0];
            // The play button is kept under Prefabs, so LoadAvatar gets an inactive original to
            // copy.
            load.playButtonPrefab = Prefab("PlayButton", typeof(Image), typeof(Button));

            Go("EyeManagement", null, typeof(EyeManagement));
            Go("TrackedManager", null, typeof(TrackedManager));
            Go("MotionManager", null, typeof(MotionManager));

            // These run before the part builders, which reach camera, audio, game controller,
            // canvas and menu through the static fields.
            BuildAudio();
            BuildGameController(camera);
            BuildCanvas();

            var quit = Go("QuitPrompt", null, typeof(QuitPrompt));
            var prompt = Go("Prompt", quit.transform);
            // The prompt starts hidden under the QuitPrompt root, which wakes with the scene.
            prompt.SetActive(false);
            Label(prompt.transform, "Text", "Quit?");
            MakeButton(prompt.transform, "Quit", "Quit").onClick.AddListener(Get<QuitPrompt>(quit).QuitPressed);

            // The parts run in this order, so any menu buttons they add through Panel appear in
            // the menu in the same order.
            BuildSettings();
            BuildAvatarLoading();
            BuildTracking();
            BuildExpressions();
            BuildEyes();
            BuildHands();
            BuildMotion();
            BuildAudioPanel();
            BuildShortcuts();
            BuildPreview();
            BuildNetwork();
            BuildVR();

            // All recorded roots wake together, so each Awake finds every other root's fields
            // already set. Roots taken out with Inactive and the Prefabs holder stay off.
            Engine.ActivateTogether(roots);
        }

        /// <summary>
        /// The desktop UI: a button that opens the settings menu (ConfigPanel), whose buttons open
        /// the panels (ShowHidePanel) that sit beside it under the canvas.
        /// </summary>
        static void BuildCanvas()
        {
            // Canvas is an active root, while the menu under it starts closed.
            canvas = Go("Canvas", null).transform;
            var configOn = MakeButton(canvas, "ConfigOn", "Settings");
            var config = Go("Config", canvas, typeof(ConfigPanel));
            config.SetActive(false);
            menu = config.transform;
            // ConfigOn opens the menu, and a second click closes it.
            configOn.onClick.AddListener(() => config.SetActive(!config.activeSelf));
        }

        /// <summary>A settings panel beside the menu, closed, with a menu button that opens it.</summary>
        static GameObject Panel(string name)
        {
            // The panel and its menu button share the name, so Canvas/NAME is the panel and
            // Canvas/Config/NAME is its button.
            var panel = Go(name, canvas, typeof(ShowHidePanel));
            panel.SetActive(false);
            MakeButton(menu, name, name).onClick.AddListener(panel.GetComponent<ShowHidePanel>().Toggle);
            return panel;
        }

        static void BuildAudio()
        {
            // The main source shares its object with the shortcut and lip sync scripts; the
            // advanced and background sources get their own roots.
            var audio = audioObject = Go("Audio", null, typeof(AudioSource), typeof(AudioShortcut), typeof(ExpressionLipSync), typeof(OVRLipSyncMicInput));
            var advanced = Go("AudioAdvanced", null, typeof(AudioSource));
            var background = Go("AudioBackground", null, typeof(AudioSource));
            var shortcut = Get<AudioShortcut>(audio);
            shortcut.audioSource = Get<AudioSource>(audio);
            shortcut.audioSourceAdvanced = Get<AudioSource>(advanced);
            shortcut.bgAudioSource = Get<AudioSource>(background);
        }

        static void BuildGameController(Camera camera)
        {
            var gc = gameController = Go("GameController", null, typeof(Calibrator), typeof(ShortcutManager), typeof(CameraPositionManager), typeof(BlendShapeManager), typeof(HandPoseManager));
            // Tagged so that lookups by the GameController tag find this object.
            gc.tag = "GameController";

            var calibrator = Get<Calibrator>(gc);
            var tpose = new RuntimeAnimatorController { name = "TPose" };
            // A T-pose controller carrying a TPoseBehavior, handed to the calibrator.
            tpose.behaviours.Add(ScriptableObject.CreateInstance<TPoseBehavior>());
            calibrator.TPoseAnimatorController = tpose;
            calibrator.gestureAnimationController = new RuntimeAnimatorController { name = "Gestures" };
            calibrator.lineMaterial = new Material(Shader.Find("Standard"));
            var referenceRoot = Prefab("ReferenceRoot");
            // ReferenceRoot gets one child per ReferenceType value, named after that value with
            // its type set, and is kept under Prefabs for the calibrator to copy.
            foreach (ReferenceType type in Enum.GetValues(typeof(ReferenceType)))
            {
                Get<ReferencePoint>(Go(type.ToString(), referenceRoot.transform, typeof(ReferencePoint))).type = type;
            }
            calibrator.referenceRootPrefab = referenceRoot;
            calibrator.activableContainer = Go("Activable", null);
            var countdown = Go("Countdown", null);
            calibrator.countdownText = Label(countdown.transform, "Text", "");
            calibrator.countdownText2 = Label(countdown.transform, "Text2", "");

            var shortcuts = Get<ShortcutManager>(gc);
            // Eight expression actions in order; the vrbutton command's N picks actions[N - 1].
            shortcuts.actions = new[]
            {
                Valve.VR.SteamVR_Actions.default_Expression1, Valve.VR.SteamVR_Actions.default_Expression2,
                Valve.VR.SteamVR_Actions.default_Expression3, Valve.VR.SteamVR_Actions.default_Expression4,
                Valve.VR.SteamVR_Actions.default_Expression5, Valve.VR.SteamVR_Actions.default_Expression6,
                Valve.VR.SteamVR_Actions.default_Expression7, Valve.VR.SteamVR_Actions.default_Expression8
            };
            shortcuts.playKey = KeyCode.P;
            shortcuts.stopKey = KeyCode.S;
            shortcuts.recordKey = KeyCode.R;
            shortcuts.stopRecordKey = KeyCode.T;
            shortcuts.calibrateKey = KeyCode.C;
            // Empty events are made here so parts built later can add listeners before anything
            // invokes them.
            shortcuts.onExpressionShortcutsChanged = new UnityEngine.Events.UnityEvent();
            shortcuts.onGestureShortcutsChanged = new UnityEngine.Events.UnityEvent();

            Get<CameraPositionManager>(gc).mainCamera = camera;

            var hands = Get<HandPoseManager>(gc);
            // The skeletal input object stays inactive when the scene wakes; the Leap Motion
            // object wakes with the rest.
            hands.steamVRSkeletalInput = Inactive(Go("SteamVRSkeletalInput", null));
            hands.leapMotionManager = Go("LeapMotionManager", null);
        }
    }
}
