/*
 * Builds the hand controls. A Hands panel gets one grouped toggle per HandPoseManager.HandMode,
 * each carrying a HandToggle that passes its mode back to the panel. A gesture editor is created
 * under the canvas, hidden, and the panel holds it as gesturePanel. Its GestureEdit gets the
 * finger gizmo container, a toggle list of gesture buttons, name and default fields, and the Flat,
 * Add, Replace and Delete actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The hand panel (one toggle per hand mode), the gesture editor beside it with its
        /// gesture button prefab, and the finger gizmos shown while gestures are edited.
        /// </summary>
        static partial void BuildHands()
        {
            var panelGo = Panel("Hands");
            var panel = panelGo.AddComponent<HandPanel>();
            // HandPoseManager comes from the existing gameController, not from a new object.
            panel.handPoseManager = Get<HandPoseManager>(gameController);
            var modes = Go("Modes", panelGo.transform, typeof(ToggleGroup));
            var modeNames = Enum.GetNames(typeof(HandPoseManager.HandMode));
            panel.toggles = new Toggle[modeNames.Length];
            for (int i = 0; i < modeNames.Length; i++)
            {
                // Index i is both the array slot and the cast HandMode, so the toggles line up
                // with the enum's declaration order.
                var toggle = panel.toggles[i] = MakeToggle(modes.transform, modeNames[i], false, Get<ToggleGroup>(modes));
                var handToggle = toggle.gameObject.AddComponent<HandToggle>();
                handToggle.handMode = (HandPoseManager.HandMode)i;
                handToggle.handPanel = panel;
                toggle.onValueChanged.AddListener(handToggle.OnChange);
            }

            // The gizmo root is made as a parentless object and handed to GestureEdit below as
            // gizmoContainer.
            var gizmos = Inactive(Go("HandGizmos", null, typeof(HandGizmoContainer)));
            var container = Get<HandGizmoContainer>(gizmos);
            // Fingers: the horizontal gizmo is the proximal spread, the vertical ones the stretches.
            container.horGizmo = Prefab("HorGizmo", typeof(RotateGizmo));
            // Only the horizontal gizmo's dof is set, to 1; the vertical prefab keeps
            // RotateGizmo's own value.
            Get<RotateGizmo>(container.horGizmo).dof = 1;
            container.verGizmo = Prefab("VerGizmo", typeof(RotateGizmo));

            // The editor is a child of the canvas, not of the Hands panel, and starts inactive
            // until the panel shows it.
            var editorGo = Go("GestureEditor", canvas, typeof(GestureEdit));
            editorGo.SetActive(false);
            panel.gesturePanel = editorGo;
            var editor = Get<GestureEdit>(editorGo);
            editor.gizmoContainer = gizmos;
            editor.container = Get<ToggleGroup>(Go("List", editorGo.transform, typeof(ToggleGroup)));
            // Set as the scene would: clicking the picked gesture again clears the form.
            editor.container.allowSwitchOff = true;
            // Each gesture button is a toggle of the editor's list; its click also reaches
            // GestureButton.OnClick.
            var button = editor.buttonPrefab = Prefab("GestureButton", typeof(Image), typeof(Toggle), typeof(Button), typeof(GestureButton));
            Label(button.transform, "Text", "");
            Get<Button>(button).onClick.AddListener(Get<GestureButton>(button).OnClick);
            editor.nameField = MakeField(editorGo.transform, "Name", "");
            editor.defaultToggle = MakeToggle(editorGo.transform, "Default", false);
            MakeButton(editorGo.transform, "ResetFlat", "Flat").onClick.AddListener(editor.ResetFlat);
            MakeButton(editorGo.transform, "Add", "Add").onClick.AddListener(editor.AddGesture);
            // Replace and Delete sit under one Editing object that the editor holds, rather than
            // being held as separate buttons.
            editor.editingButtons = Go("Editing", editorGo.transform);
            MakeButton(editor.editingButtons.transform, "Replace", "Replace").onClick.AddListener(editor.ReplaceGesture);
            MakeButton(editor.editingButtons.transform, "Delete", "Delete").onClick.AddListener(editor.DeleteGesture);
        }
    }
}
