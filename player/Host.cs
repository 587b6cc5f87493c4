/*
 * Drives the program from typed commands. The constructor resets the engine, input, application
 * and OpenVR state, points persistent data at dataDir, sets the update order of key components and
 * registers the Main and Startup scenes. Start then loads the avatar and the Main scene and runs
 * one frame. Command splits a line into words, and Run turns the first word into UI events, key
 * and mouse state, simulated VR devices and presses, or queued file answers. Most commands are
 * followed by one frame, so the scene reacts before the next line. Find and Show let commands name
 * objects by path and print their state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Internal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>A command that can't be carried out as typed.</summary>
    public class CommandError : Exception
    {
        /// <summary>
        /// Thrown when a command's target can't be found; Command prints its message as one line
        /// instead of logging a stack trace.
        /// </summary>
        public CommandError(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Plays the host's part: sets the start state, registers the scenes, runs frames of 1/60 s
    /// and turns typed commands into input for the scene.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Receives every printed line, and Debug output too once the constructor routes Debug.Sink
        /// to it.
        /// </summary>
        readonly Action<string> print;
        /// <summary>
        /// Numbers parsed from commands and those formatted through it use '.' as the decimal point
        /// whatever the machine's locale.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>
        /// Set by Frame once the application reports it has quit; Frames stops early on it.
        /// </summary>
        public bool Quit { get; private set; }

        /// <summary>True while the title step ("Startup") waits for `open PATH`.</summary>
        public bool AtTitle { get; private set; }

        public Host(string dataDir, Action<string> print)
        {
            this.print = print;
            // Debug output goes to the same printer as command results, so one stream holds both
            // in the order they happened.
            Debug.Sink = print;
            // Every global is reset before anything is registered, so each Host starts from a
            // reset state.
            Engine.Reset();
            Input.HostReset();
            Application.HostReset();
            Valve.VR.OpenVR.HostReset();
            // The directory is created before it becomes persistentDataPath, so code saving under
            // that path finds it in place.
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            // These values set the order in which the listed component types run, lower first:
            // ConfigSaver before LoadAvatar before EyeManagement, the SteamVR tracked objects and
            // hands well ahead of all of them, and Animator and Camera after.
            Engine.ExecutionOrder[typeof(ConfigSaver)] = -200;
            Engine.ExecutionOrder[typeof(LoadAvatar)] = -100;
            Engine.ExecutionOrder[typeof(EyeManagement)] = -50;
            Engine.ExecutionOrder[typeof(Valve.VR.SteamVR_TrackedObject)] = -30000;
            Engine.ExecutionOrder[typeof(Valve.VR.InteractionSystem.Hand)] = -29000;
            Engine.ExecutionOrder[typeof(Animator)] = 10000;
            Engine.ExecutionOrder[typeof(Camera)] = 20000;
            SceneManager.RegisterScene("Main", () =>
            {
                AtTitle = false;
                // An avatar file that isn't a .vrm (compared in lower case, so .VRM counts as vrm)
                // is registered as a bundle before the scene is built.
                if (Path.GetExtension(LoadAvatar.avatarFilePath).ToLower() != ".vrm") Bundles.RegisterAvatar(LoadAvatar.avatarFilePath);
                MainScene.Build();
            });
            SceneManager.RegisterScene("Startup", () =>
            {
                // The title step only marks the wait; the open command leaves it.
                AtTitle = true;
                print("Startup: waiting for open PATH");
            });
        }

        /// <summary>Starts on an avatar file, as the title screen would.</summary>
        public void Start(string avatarPath)
        {
            // The InitializeOnLoad methods of the SteamVR and program assemblies run before
            // anything loads.
            Engine.RunInitializeOnLoadMethods(typeof(Valve.VR.SteamVR_Input).Assembly);
            Engine.RunInitializeOnLoadMethods(typeof(LoadAvatar).Assembly);
            Open(avatarPath);
            // The scene loads at once here, and the frame after it means the first Update has run
            // when Start returns.
            SceneManager.HostLoadNow("Main", LoadSceneMode.Single);
            Frame();
        }

        /// <summary>Sets the avatar to load, as the title screen does.</summary>
        static void Open(string avatarPath)
        {
            // Stored as a full path, so a relative path resolves against the current directory at
            // the time of the command.
            LoadAvatar.avatarFilePath = Path.GetFullPath(avatarPath);
        }

        public void Stop()
        {
            Engine.Shutdown();
        }

        public void Frame()
        {
            Engine.Frame();
            if (Application.HasQuit) Quit = true;
        }

        public void Frames(int n)
        {
            // Stops as soon as a frame sets Quit, so a wait after a quit runs no more frames.
            for (int i = 0; i < n && !Quit; i++) Frame();
        }

        /// <summary>
        /// Finds an object by its name path from a root, inactive ones included; NAME#N is the Nth
        /// (from 1) of the siblings with that name, as instantiated copies share one.
        /// </summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            IEnumerable<Transform> level = Engine.Roots().Select(r => r.transform);
            Transform found = null;
            foreach (var part in parts)
            {
                int hash = part.LastIndexOf('#');
                // Example: "Canvas/Row#3" takes the third child named Row under Canvas. A part
                // with no '#', or with '#' as its first character, is taken whole with N=1. A
                // suffix that is not a number still cuts the name at '#' but takes the first
                // match, and an N of 0 or below also gives the first match because Skip ignores
                // it.
                int n = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? n : 1;
                string name = hash > 0 ? part.Substring(0, hash) : part;
                found = level.Where(t => t.name == name).Skip(n - 1).FirstOrDefault();
                if (found == null) return null;
                // Only the found object's direct children are searched for the next part.
                level = found.Cast<Transform>();
            }
            return found.gameObject;
        }

        static float F(string s)
        {
            // A bad number throws FormatException, which Command logs instead of printing.
            return float.Parse(s, Inv);
        }

        static KeyCode Key(string name)
        {
            // Parsing ignores case, so `key space` and `key Space` both give KeyCode.Space.
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        /// <summary>Runs one typed command, then one frame (`wait` runs its own frames).</summary>
        public void Command(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so command scripts can hold
            // comments.
            if (line.Length == 0 || line.StartsWith("#")) return;
            string[] a = line.Split(' ');
            // rest is everything after the first word and one space, further spaces kept, for
            // arguments that are paths with spaces: "show Canvas/My Panel" gives rest "Canvas/My
            // Panel". The words in a come from splitting on single spaces, so doubled spaces leave
            // empty words.
            string rest = line.Length > a[0].Length ? line.Substring(a[0].Length + 1) : "";
            try
            {
                // Commands that run their own frames return false, so no extra frame follows them.
                if (Run(a, rest)) Frame();
            }
            catch (CommandError e)
            {
                // A CommandError is an input problem and prints one line. Anything else, such as a
                // missing argument word, goes to Debug.LogException.
                print("Command failed: " + line + ": " + e.Message);
            }
            catch (Exception e)
            {
                // What a handler throws is logged, as Unity's event system does.
                Debug.LogException(e);
            }
        }

        GameObject Target(string path)
        {
            var go = Find(path);
            if (go == null) throw new CommandError("no object " + path);
            return go;
        }

        bool Run(string[] a, string rest)
        {
            switch (a[0])
            {
                case "wait":
                    // Seconds become frames at 60 per second, rounded, with at least one: `wait
                    // 0.5` runs 30 frames, and `wait 0` or `wait 0.001` runs one.
                    Frames(Math.Max(1, (int)Math.Round(F(a[1]) * 60)));
                    return false;
                case "click":
                    // ExecuteEvents.Execute reaches only handlers on that object, not its parents.
                    // The path is the whole rest, so it may contain spaces.
                    ExecuteEvents.Execute(Target(rest), Pointer(PointerEventData.InputButton.Left), ExecuteEvents.pointerClickHandler);
                    return true;
                case "toggle":
                    // Any third word but "on" turns the toggle off. Setting isOn fires
                    // onValueChanged as a click would.
                    Target(a[1]).GetComponent<Toggle>().isOn = a[2] == "on";
                    return true;
                case "slider":
                    Target(a[1]).GetComponent<Slider>().value = F(a[2]);
                    return true;
                case "input":
                {
                    var field = Target(a[1]).GetComponent<InputField>();
                    // The field is selected first, as a user's click would, before the text is
                    // typed and submitted.
                    EventSystem.current?.SetSelectedGameObject(field.gameObject);
                    // The text is everything after the path and one space: `input Canvas/Name two
                    // words` types "two words", and with no text an empty string is typed.
                    field.HostType(rest.Length > a[1].Length ? rest.Substring(a[1].Length + 1) : "");
                    field.HostSubmit();
                    return true;
                }
                case "dropdown":
                    // The option index counts from 0; setting value fires onValueChanged.
                    Target(a[1]).GetComponent<Dropdown>().value = int.Parse(a[2], Inv);
                    return true;
                case "drag":
                    // An optional fifth word names the button, in any case: `drag Canvas/Slider 40
                    // 0 right`.
                    Drag(Target(a[1]), F(a[2]), F(a[3]), a.Length > 4 ? (PointerEventData.InputButton)Enum.Parse(typeof(PointerEventData.InputButton), a[4], true) : PointerEventData.InputButton.Left);
                    return false;
                case "scroll":
                {
                    var data = Pointer(PointerEventData.InputButton.Left);
                    data.scrollDelta = new Vector2(0, F(a[2]));
                    // The wheel amount goes both into the event data and into Input, so scroll
                    // handlers and code polling the wheel both see it.
                    Input.HostScroll(F(a[2]));
                    ExecuteEvents.Execute(Target(a[1]), data, ExecuteEvents.scrollHandler);
                    return true;
                }
                case "press":
                {
                    var button = (PointerEventData.InputButton)Enum.Parse(typeof(PointerEventData.InputButton), a[2], true);
                    var go = Target(a[1]);
                    // KeyCode.Mouse0, Mouse1 and Mouse2 follow Left, Right and Middle in order, so
                    // Left maps to Mouse0 and Right to Mouse1. The button stays down for one frame
                    // between the down and up events, and Command then runs one more frame after
                    // the release.
                    Input.HostKeyDown(KeyCode.Mouse0 + (int)button);
                    ExecuteEvents.Execute(go, Pointer(button), ExecuteEvents.pointerDownHandler);
                    Frame();
                    Input.HostKeyUp(KeyCode.Mouse0 + (int)button);
                    ExecuteEvents.Execute(go, Pointer(button), ExecuteEvents.pointerUpHandler);
                    return true;
                }
                case "key":
                    // The key is down for one frame, then released; Command then runs a frame with
                    // it up.
                    Input.HostKeyDown(Key(a[1]));
                    Frame();
                    Input.HostKeyUp(Key(a[1]));
                    return true;
                case "hold":
                    // hold and release keep the key's state across commands, for keys held through
                    // several other steps.
                    Input.HostKeyDown(Key(a[1]));
                    return true;
                case "release":
                    Input.HostKeyUp(Key(a[1]));
                    return true;
                case "mouse":
                    // Only the mouse position changes; no pointer events are sent.
                    Input.HostMouseMove(F(a[1]), F(a[2]));
                    return true;
                case "file":
                    // A .trscene file is registered as a scene bundle before its path is queued as
                    // the answer.
                    if (rest.EndsWith(".trscene")) Bundles.RegisterScene(Path.GetFullPath(rest));
                    // "-" queues null, as a cancelled choice. No frame follows, so the answer is
                    // queued before the command that opens the browser.
                    Crosstales.FB.FileBrowser.QueueAnswer(rest == "-" ? null : Path.GetFullPath(rest));
                    return false;
                case "device":
                    // Takes a device index, a device class by name in any case, a fourth word
                    // passed through as is, and an x, y, z position.
                    Valve.VR.OpenVR.SimulateDevice(uint.Parse(a[1], Inv), (Valve.VR.ETrackedDeviceClass)Enum.Parse(typeof(Valve.VR.ETrackedDeviceClass), a[2], true), a[3], new Vector3(F(a[4]), F(a[5]), F(a[6])));
                    return true;
                case "vrbutton":
                {
                    // N from 1, as a controller binding stores and shows it (ExpressionN).
                    var source = (Valve.VR.SteamVR_Input_Sources)Enum.Parse(typeof(Valve.VR.SteamVR_Input_Sources), a[1], true);
                    // `vrbutton LeftHand 3` presses default_Expression3 for the left hand, the
                    // third action MainScene puts in actions.
                    Valve.VR.SteamVR_Input.SimulatePress(source, ShortcutManager.instance.actions[int.Parse(a[2], Inv) - 1]);
                    return true;
                }
                case "hover":
                    // `hover PATH SIDE`, where SIDE chooses the hand as HandOf reads it.
                    HandOf(a[2]).HostHover(Target(a[1]));
                    return true;
                case "pinch":
                    HandOf(a[1]).HostPinch();
                    return true;
                case "show":
                    print(Show(Target(rest), rest));
                    // show only prints, so no frame runs and the state printed is the one left by
                    // the last frame.
                    return false;
                case "open":
                    // open works only while the Startup step waits; elsewhere it prints a note and
                    // runs no frame.
                    if (!AtTitle)
                    {
                        print("open: only from the title step");
                        return false;
                    }
                    Open(rest);
                    // The Main registration clears AtTitle when this scene builds.
                    SceneManager.LoadScene("Main");
                    return true;
                case "quit":
                    // The frame run after this picks up HasQuit and sets Quit.
                    Application.Quit();
                    return true;
                default:
                    print("Unknown command: " + a[0]);
                    return false;
            }
        }

        static Valve.VR.InteractionSystem.Hand HandOf(string side)
        {
            // Any word starting with l or L means the left hand; any other word means the right.
            var source = side.StartsWith("l", StringComparison.OrdinalIgnoreCase) ? Valve.VR.SteamVR_Input_Sources.LeftHand : Valve.VR.SteamVR_Input_Sources.RightHand;
            // First throws when no Hand of that side exists, and Command logs it.
            return UnityEngine.Object.FindObjectsOfType<Valve.VR.InteractionSystem.Hand>().First(h => h.handType == source);
        }

        static PointerEventData Pointer(PointerEventData.InputButton button)
        {
            // Each call makes new event data at the current mouse position, so press sends
            // separate objects for down and up.
            return new PointerEventData(EventSystem.current) { button = button, position = Input.mousePosition };
        }

        /// <summary>A drag: the button (left unless named) goes down on the object, the mouse moves by (dx, dy) over a few frames, then up.</summary>
        void Drag(GameObject go, float dx, float dy, PointerEventData.InputButton button)
        {
            // Example: `drag X 100 -50` from mouse (10, 10) moves to (30, 0), (50, -10), (70,
            // -20), (90, -30), (110, -40), each step with delta (20, -10). With the frame after
            // the down event, one per step and one after the up event, seven frames run.
            const int steps = 5;
            var data = Pointer(button);
            Vector3 start = Input.mousePosition;
            // The button stays down in Input for the whole drag, so handlers that poll it each
            // frame see it held.
            Input.HostKeyDown(KeyCode.Mouse0 + (int)button);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.beginDragHandler);
            Frame();
            for (int i = 1; i <= steps; i++)
            {
                Input.HostMouseMove(start.x + dx * i / steps, start.y + dy * i / steps);
                data.delta = new Vector2(dx / steps, dy / steps);
                // The event's position follows Input after each move, so handlers and polling code
                // see the same point.
                data.position = Input.mousePosition;
                ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
                Frame();
            }
            Input.HostKeyUp(KeyCode.Mouse0 + (int)button);
            ExecuteEvents.Execute(go, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            Frame();
        }

        static string V(Vector3 v)
        {
            // Three decimals with '.', so show output reads the same on any locale.
            return string.Format(Inv, "({0:F3}, {1:F3}, {2:F3})", v.x, v.y, v.z);
        }

        /// <summary>The object's visible state, one line for the object and one a component.</summary>
        public static string Show(GameObject go, string path)
        {
            var sb = new StringBuilder();
            var t = go.transform;
            sb.AppendFormat(Inv, "{0}: active={1} position={2} rotation={3} scale={4}", path, go.activeInHierarchy, V(t.position), V(t.eulerAngles), V(t.localScale));
            foreach (var c in go.GetComponents<Component>())
            {
                string d = Describe(c);
                // Components Describe doesn't know, such as Transform, add no line.
                if (d != null) sb.Append("\n  ").Append(c.GetType().Name).Append(": ").Append(d);
            }
            return sb.ToString();
        }

        static string Describe(Component c)
        {
            // The first case whose type fits wins. The UI types therefore match before the
            // Behaviour case, and SkinnedMeshRenderer and MeshRenderer before Renderer. Any other
            // Behaviour reports only enabled.
            switch (c)
            {
                // fontStyle is shown only when it is not Normal.
                case Text x: return "text=\"" + x.text + "\" color=" + x.color + (x.fontStyle == FontStyle.Normal ? "" : " fontStyle=" + x.fontStyle);
                case Toggle x: return "isOn=" + x.isOn + " interactable=" + x.interactable;
                case Slider x: return string.Format(Inv, "value={0} interactable={1}", x.value, x.interactable);
                case InputField x: return "text=\"" + x.text + "\" interactable=" + x.interactable;
                case Dropdown x: return "value=" + x.value + " options=[" + string.Join(", ", x.options.Select(o => o.text)) + "] interactable=" + x.interactable;
                case Button x: return "interactable=" + x.interactable;
                case Image x: return "color=" + x.color;
                case SkinnedMeshRenderer x:
                {
                    var mesh = x.sharedMesh;
                    if (mesh == null) return "no mesh";
                    var parts = new List<string>();
                    // Each blend shape appears by name with its weight, to at most two decimals.
                    for (int i = 0; i < mesh.blendShapeCount; i++) parts.Add(mesh.GetBlendShapeName(i) + "=" + x.GetBlendShapeWeight(i).ToString("0.##", Inv));
                    return "enabled=" + x.enabled + " " + string.Join(" ", parts);
                }
                case RootMotion.FinalIK.VRIK x:
                {
                    var r = x.references;
                    var bones = new[] { r.pelvis, r.spine, r.chest, r.neck, r.head, r.leftShoulder, r.leftUpperArm, r.leftForearm, r.leftHand, r.rightShoulder, r.rightUpperArm, r.rightForearm, r.rightHand, r.leftThigh, r.leftCalf, r.leftFoot, r.leftToes, r.rightThigh, r.rightCalf, r.rightFoot, r.rightToes };
                    // Unset bones show as "-", so the list always keeps its 21 slots in order.
                    return string.Format(Inv, "enabled={0} weight={1} bones: {2}", x.enabled, x.solver.IKPositionWeight, string.Join(" ", bones.Select(b => b == null ? "-" : b.name + V(b.position))));
                }
                case Animator x:
                {
                    // The humanoid pose kept for this root: its non-zero muscles by index.
                    var pose = new HumanPose();
                    if (x.isHuman) new HumanPoseHandler(x.avatar, x.transform).GetHumanPose(ref pose);
                    // A non-humanoid keeps the empty pose, whose muscles are null, and lists none.
                    // Zero muscles are left out, so "12=0.5" means muscle 12 is at 0.5.
                    var muscles = (pose.muscles ?? new float[0]).Select((v, i) => v == 0 ? null : i + "=" + v.ToString("0.###", Inv)).Where(m => m != null);
                    return "enabled=" + x.enabled + " controller=" + (x.runtimeAnimatorController == null ? "none" : x.runtimeAnimatorController.name) + " muscles: " + string.Join(" ", muscles);
                }
                case Camera x: return string.Format(Inv, "fieldOfView={0} clearFlags={1} background={2}", x.fieldOfView, x.clearFlags, x.backgroundColor);
                case Light x: return string.Format(Inv, "intensity={0}", x.intensity);
                case AudioSource x: return "clip=" + (x.clip == null ? "none" : x.clip.name) + " isPlaying=" + x.isPlaying + string.Format(Inv, " time={0:F2}", x.time);
                case Valve.VR.SteamVR_Overlay x: return string.Format(Inv, "enabled={0} scale={1} alpha={2} trackedIndex={3} picture={4}", x.enabled, x.scale, x.alpha, x.trackedIndex, x.texture is RenderTexture tex ? tex.blitSource?.name + string.Format(Inv, " scale ({0}, {1})", tex.blitScale.x, tex.blitScale.y) : "none");
                // With no shared material, both the alpha and the material name print empty.
                case MeshRenderer x: return string.Format(Inv, "enabled={0} _Alpha={1} material={2}", x.enabled, x.sharedMaterial?.GetFloat("_Alpha"), x.sharedMaterial?.name);
                case Renderer x: return "enabled=" + x.enabled;
                case Behaviour x: return "enabled=" + x.enabled;
                default: return null;
            }
        }
    }
}
