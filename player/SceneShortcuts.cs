/*
 * Builds the shortcuts UI around the ShortcutManager on the game controller. The Shortcuts panel
 * rebuilds its rows whenever the expression or gesture shortcuts change. A hidden
 * AssignBackground, holding a prompt and the same manager, is handed to the panel. A scene
 * PlayButton with the shortcut name "Reset camera" resets the camera position when triggered.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The shortcut list with the AssignBackground it opens, and a scene button with a
        /// shortcut name (Reset camera) that puts the camera back at its start.
        /// </summary>
        static partial void BuildShortcuts()
        {
            var manager = Get<ShortcutManager>(gameController);
            var go = Panel("Shortcuts");
            var panel = go.AddComponent<ShortcutPanel>();
            panel.manager = manager;
            panel.container = Go("List", go.transform).transform;
            // Rows are copied from a button prefab with empty text, into the List container.
            panel.rowPrefab = MakeButton(prefabs, "Row", "");
            manager.onExpressionShortcutsChanged.AddListener(panel.Refresh);
            manager.onGestureShortcutsChanged.AddListener(panel.Refresh);

            var assign = Go("AssignBackground", canvas, typeof(Image), typeof(AssignBackground));
            // The assign overlay is hidden until the panel shows it.
            assign.SetActive(false);
            Label(assign.transform, "Text", "Press a key or a controller button");
            panel.assignBackground = Get<AssignBackground>(assign);
            panel.assignBackground.manager = manager;

            var button = Get<PlayButton>(Go("SceneButton", null, typeof(PlayButton)));
            button.transform.position = new Vector3(0.5f, 1f, 0.5f);
            button.shortcutName = "Reset camera";
            button.onTrigger = new PlayButton.PlayButtonEvent();
            button.onTrigger.AddListener(Get<CameraPositionManager>(gameController).ResetPosition);
        }
    }
}
