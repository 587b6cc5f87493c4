/*
 * Builds the Motion panel and connects it to the MotionManager already among the scene roots.
 * Record, play and stop go through MotionPanel, while save and load call the manager directly, and
 * the replay toggles write the manager's flags. The panel is also handed to the ShortcutManager on
 * gameController. Last, an ErrorWindow is built under the canvas; its inner window starts hidden
 * and is closed by its OK button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The Motion panel (record, play, stop, save, load, metronome, close-menu and replay
        /// toggles) wired to the scene's MotionManager, and the ErrorWindow with its hidden window.
        /// </summary>
        static partial void BuildMotion()
        {
            // The manager is not created here but found by name among the root objects.
            var manager = Get<MotionManager>(roots.Find(r => r.name == "MotionManager"));
            var go = Panel("Motion");
            var panel = go.AddComponent<MotionPanel>();
            var p = go.transform;
            panel.recordButton = MakeButton(p, "Record", "Record");
            panel.playButton = MakeButton(p, "Play", "Play");
            panel.stopButton = MakeButton(p, "Stop", "Stop");
            panel.saveButton = MakeButton(p, "Save", "Save");
            panel.loadButton = MakeButton(p, "Load", "Load");
            panel.audioToggle = MakeToggle(p, "Metronome", false);
            // ConfigOn must already exist under the canvas, so the builder that makes it has to
            // run first.
            panel.configOnButton = Get<Button>(canvas.Find("ConfigOn").gameObject);
            panel.recordButton.onClick.AddListener(panel.Record);
            panel.playButton.onClick.AddListener(panel.Play);
            panel.stopButton.onClick.AddListener(panel.Stop);
            panel.saveButton.onClick.AddListener(manager.SaveMotion);
            panel.loadButton.onClick.AddListener(manager.LoadMotion);
            // Listeners are added after each toggle gets its start value, so those values are not
            // written into the panel or the manager here.
            MakeToggle(p, "CloseMenu", false).onValueChanged.AddListener(v => panel.closeMenu = v);
            MakeToggle(p, "ReplayMotion", true).onValueChanged.AddListener(v => manager.replayMotion = v);
            MakeToggle(p, "ReplayEyes", true).onValueChanged.AddListener(v => manager.replayEyes = v);
            MakeToggle(p, "ReplayHands", true).onValueChanged.AddListener(v => manager.replayHands = v);
            MakeToggle(p, "ReplayExpressions", true).onValueChanged.AddListener(v => manager.replayExpressions = v);
            Get<ShortcutManager>(gameController).motionPanel = panel;

            var error = Go("ErrorWindow", canvas, typeof(ErrorWindow));
            // The inner window is a child of ErrorWindow and starts hidden; OK hides only it,
            // leaving ErrorWindow itself active.
            var window = Get<ErrorWindow>(error).window = Go("Window", error.transform);
            window.SetActive(false);
            Label(window.transform, "Text", "");
            MakeButton(window.transform, "Close", "OK").onClick.AddListener(() => window.SetActive(false));
        }
    }
}
