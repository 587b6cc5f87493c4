/*
 * Builds the expression side of the UI. An Expressions panel gets a row prefab, a label plus a
 * slider feeding ExpressionController. An editor gets an ExpressionEdit form, whose expressions
 * are listed as toggle rows, and a blend shape panel with its own row prefab. ExpressionManager
 * and BlinkManager are added as parentless objects. Only the blink part of the eye panel is wired
 * here: its mode toggles are only created. BuildEyes later finds this panel by name, reads its
 * toggles by enum index and attaches their behaviour, so this method must run before it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The expression sliders, the expression editor with its blend shape sliders, the
        /// ExpressionManager, blinking and the blink part of the eye panel.
        /// </summary>
        static partial void BuildExpressions()
        {
            var expressions = Panel("Expressions");
            var expressionPanel = expressions.AddComponent<ExpressionPanel>();
            expressionPanel.container = Go("Container", expressions.transform).transform;
            // The expression panel is given a prefab and an empty container rather than finished
            // rows.
            var clipRow = Prefab("ExpressionController", typeof(ExpressionController));
            Label(clipRow.transform, "Label", "");
            MakeSlider(clipRow.transform, "Slider", 0, 1, 0).onValueChanged.AddListener(Get<ExpressionController>(clipRow).ChangeValue);
            expressionPanel.controllerPrefab = clipRow;

            // The list comes before the form so its ToggleGroup starts before the form adds rows.
            var editor = Panel("ExpressionEditor");
            var list = Go("List", editor.transform, typeof(ToggleGroup));
            var edit = Get<ExpressionEdit>(Go("Form", editor.transform, typeof(ExpressionEdit)));
            var form = edit.transform;
            // The form's rows belong to the ToggleGroup on List, so picking one row unpicks the
            // one picked before.
            edit.container = Get<ToggleGroup>(list);
            edit.nameField = MakeField(form, "Name", "");
            edit.timeField = MakeField(form, "Time", "0");
            var key = MakeButton(form, "Key", "None");
            key.onClick.AddListener(edit.BindKey);
            // The Text under the key button, which starts as "None", is handed to the form as
            // keyButtonText.
            edit.keyButtonText = key.GetComponentInChildren<Text>(true);
            MakeButton(form, "Add", "Add").onClick.AddListener(edit.Add);
            var replace = MakeButton(form, "Replace", "Replace");
            replace.onClick.AddListener(edit.Replace);
            edit.replaceButton = replace.gameObject;
            var delete = MakeButton(form, "Delete", "Delete");
            delete.onClick.AddListener(edit.Delete);
            edit.deleteButton = delete.gameObject;
            // Replace and Delete start hidden and are handed over as GameObjects, while Add stays
            // visible.
            replace.gameObject.SetActive(false);
            delete.gameObject.SetActive(false);
            // A row is a toggle of the list; its click also picks it through ExpressionButton.
            var row = Prefab("ExpressionButton", typeof(Image), typeof(Toggle), typeof(Button), typeof(ExpressionButton));
            Label(row.transform, "Label", "");
            Get<Button>(row).onClick.AddListener(Get<ExpressionButton>(row).OnClick);
            edit.expressionPrefab = row;

            // The blend shape panel sits inside the editor. Reset is bound to ResetSliders, and
            // each row's label becomes its controller's shapeName.
            var shapes = Get<BlendshapePanel>(Go("BlendShapes", editor.transform, typeof(BlendshapePanel)));
            shapes.container = Go("Container", shapes.transform).transform;
            MakeButton(shapes.transform, "Reset", "Reset").onClick.AddListener(shapes.ResetSliders);
            var shapeRow = Prefab("BlendshapeController", typeof(BlendshapeController));
            var shapeController = Get<BlendshapeController>(shapeRow);
            shapeController.shapeName = Label(shapeRow.transform, "Name", "");
            MakeSlider(shapeRow.transform, "Slider", 0, 100, 0).onValueChanged.AddListener(shapeController.ChangeValue);
            shapes.controllerPrefab = shapeRow;

            // Passed no parent, like the BlinkManager below, so it is not part of any panel.
            Go("ExpressionManager", null, typeof(ExpressionManager));

            // The eye panel: its blink part here; eye control (issue 7) wires the mode toggles.
            var eyes = Panel("Eyes");
            var eyePanel = eyes.AddComponent<EyePanel>();
            eyePanel.blinkManager = Get<BlinkManager>(Go("BlinkManager", null, typeof(BlinkManager)));
            // EyeManagement is not created here; it is looked up by name among the scene's root
            // objects.
            eyePanel.eyeManagement = Get<EyeManagement>(roots.Find(r => r.name == "EyeManagement"));
            // The eye point starts hidden; BuildEyes positions it and shows it while the Point
            // mode toggle is on.
            eyePanel.eyePoint = Go("EyePoint", eyes.transform);
            eyePanel.eyePoint.SetActive(false);
            var modes = Get<ToggleGroup>(Go("Modes", eyes.transform, typeof(ToggleGroup)));
            // There is one toggle per EyeControlType name, in declaration order, all in one group
            // and all off. BuildEyes casts each index back to the enum, so this array's order must
            // follow the enum's.
            eyePanel.toggles = Array.ConvertAll(Enum.GetNames(typeof(EyeManagement.EyeControlType)), n => MakeToggle(modes.transform, n, false, modes));
            eyePanel.blinkToggle = MakeToggle(eyes.transform, "Blink", false);
            eyePanel.blinkToggle.onValueChanged.AddListener(eyePanel.OnToggleBlink);
            // These three fields start empty and report only when editing ends.
            eyePanel.intervalField = MakeField(eyes.transform, "Interval", "");
            eyePanel.intervalField.onEndEdit.AddListener(eyePanel.OnChangeInterval);
            eyePanel.closedDurationField = MakeField(eyes.transform, "ClosedDuration", "");
            eyePanel.closedDurationField.onEndEdit.AddListener(eyePanel.OnChangeClosedDuration);
            eyePanel.changeTimeField = MakeField(eyes.transform, "ChangeTime", "");
            eyePanel.changeTimeField.onEndEdit.AddListener(eyePanel.OnChangeChangeTime);
        }
    }
}
