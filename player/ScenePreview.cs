/*
 * Builds the headset preview, in which the main camera's image is drawn into a 1024×576 render
 * texture that a PreviewOverlay shows. The overlay is given the head and hand TrackedPoints from
 * TrackedManager.initialObjects, which BuildTracking fills. It also builds a PreviewDisplay that
 * starts inactive and the Preview panel. Most controls call a PreviewOverlayPanel setter on every
 * change and a Save method only when the drag or edit ends, so the overlay moves live but is saved
 * once per gesture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The preview overlay (the main camera's copy shown in the headset), its gizmo, and the
        /// Preview panel: on/off, opacity, followed point, position arrows and fields, rotation
        /// arrows and x/y/z fields, scale and mirrored.
        /// </summary>
        static partial void BuildPreview()
        {
            // The texture is 16:9 (1024/576) with a 24-bit depth buffer, and the overlay keeps
            // both the texture and the CameraToTexture that fills it.
            var camToTex = Get<CameraToTexture>(camera.gameObject);
            camToTex.renderTexture = new RenderTexture(1024, 576, 24) { name = "Preview" };
            var overlay = Get<PreviewOverlay>(Go("PreviewOverlay", null, typeof(PreviewOverlay)));
            // With no parent given, the overlay starts 1.5 m up and 1 m along z.
            overlay.transform.localPosition = new Vector3(0, 1.5f, 1);
            overlay.texture = camToTex.renderTexture;
            overlay.camToTex = camToTex;
            // A scale of 1 matches the Scale field's starting text "1".
            overlay.scale = 1;
            // TrackedManager's slots: 0 the left hand, 1 the right hand, 2 the head.
            var points = TrackedManager.instance.initialObjects;
            overlay.leftHand = Get<TrackedPoint>(points[0]);
            overlay.rightHand = Get<TrackedPoint>(points[1]);
            overlay.hmd = Get<TrackedPoint>(points[2]);

            // The display is not shown at first; the panel keeps it as previewDisplay, and its
            // material draws with the Unlit/Preview shader.
            var display = Inactive(Go("PreviewDisplay", null, typeof(MeshRenderer), typeof(PreviewDisplay)));
            Get<MeshRenderer>(display).material = new Material(Shader.Find("Unlit/Preview"));
            Get<PreviewDisplay>(display).previewOverlay = overlay;

            var go = Panel("Preview");
            var panel = go.AddComponent<PreviewOverlayPanel>();
            var p = go.transform;
            panel.previewDisplay = display;
            panel.overlay = overlay;
            panel.enabledToggle = MakeToggle(p, "Enabled", true);
            panel.enabledToggle.onValueChanged.AddListener(panel.SetEnabled);
            panel.opacitySlider = MakeSlider(p, "Opacity", 0, 1, 1);
            panel.opacitySlider.onValueChanged.AddListener(panel.SetOpacity);
            panel.trackedPointDropdown = MakeDropdown(p, "TrackedPoint");
            // SetAttached gets the option index in this order: 0 None, 1 HMD, 2 left hand, 3 right
            // hand. This is not TrackedManager's slot order, where the head is 2, so reordering
            // this list changes what each index means.
            panel.trackedPointDropdown.AddOptions(new List<string> { "None", "HMD", "Left hand", "Right hand" });
            panel.trackedPointDropdown.onValueChanged.AddListener(panel.SetAttached);
            // Each arrow's direction is the screen direction its drag is measured along. Z has no
            // screen axis, so its arrow takes the diagonal (1, 1).
            panel.positionX = MakeArrow(p, "PositionX", Vector2.right, panel.SetPositionX, panel);
            panel.positionY = MakeArrow(p, "PositionY", new Vector2(0, 1), panel.SetPositionY, panel);
            panel.positionZ = MakeArrow(p, "PositionZ", Vector2.one, panel.SetPositionZ, panel);

            var rotation = Go("Rotation", p, typeof(PreviewRotationPanel));
            var rp = panel.rotationPanel = Get<PreviewRotationPanel>(rotation);
            rp.onChange = new PreviewRotationPanel.OnChangeEvent();
            // Every rotation change turns the overlay at once, while the rotation is saved only on
            // onEndChange.
            rp.onChange.AddListener(q => overlay.transform.localRotation = q);
            rp.onEndChange = new PreviewRotationPanel.OnEndChangeEvent();
            rp.onEndChange.AddListener(q => panel.SaveRotation());
            // RotationField finds the PreviewRotationPanel on this object, so the fields can only
            // be made after it is added above.
            rp.inputX = RotationField(rotation.transform, "X");
            rp.inputY = RotationField(rotation.transform, "Y");
            rp.inputZ = RotationField(rotation.transform, "Z");
            foreach (var axis in new[] { "X", "Y", "Z" })
            {
                var arrow = Get<RotationArrow>(Go("Rotate" + axis, rotation.transform, typeof(Image), typeof(RotationArrow)));
                // X turns about right, Y about up and Z about forward; these arrows are not stored
                // on the panel.
                arrow.axis = axis == "X" ? Vector3.right : axis == "Y" ? Vector3.up : Vector3.forward;
            }

            panel.scaleField = MakeField(p, "Scale", "1");
            // SetScale applies each keystroke's text, while SaveScale runs only when editing ends.
            panel.scaleField.onValueChanged.AddListener(panel.SetScale);
            panel.scaleField.onEndEdit.AddListener(panel.SaveScale);
            panel.mirroredToggle = MakeToggle(p, "Mirrored", false);
            panel.mirroredToggle.onValueChanged.AddListener(panel.SetMirrored);
        }

        /// <summary>An arrow dragged at 0.01 m a pixel, with its field beside it.</summary>
        static DragArrow MakeArrow(Transform parent, string name, Vector2 direction, UnityEngine.Events.UnityAction<float> set, PreviewOverlayPanel panel)
        {
            // The tied field is a sibling named after the arrow plus "Field", starting at "0".
            var arrow = Get<DragArrow>(Go(name, parent, typeof(Image), typeof(DragArrow)));
            arrow.direction = direction;
            arrow.rate = 0.01f;
            arrow.tiedField = MakeField(parent, name + "Field", "0");
            arrow.onChange = new DragArrow.OnChangeEvent();
            arrow.onChange.AddListener(set);
            arrow.onEndChange = new DragArrow.OnEndChangeEvent();
            // Every position arrow saves through SavePosition whatever its axis, and the dragged
            // value is not passed on.
            arrow.onEndChange.AddListener(v => panel.SavePosition());
            return arrow;
        }

        /// <summary>An angle field: Enter applies the three fields, then ends the change.</summary>
        static InputField RotationField(Transform rotation, string name)
        {
            // The rotation transform must already carry a PreviewRotationPanel, as BuildPreview
            // adds it when it makes the object.
            var rp = rotation.GetComponent<PreviewRotationPanel>();
            var field = MakeField(rotation, name, "0");
            field.onEndEdit.AddListener(s => rp.RotationFromInputField());
            // UnityEvent calls listeners in the order they were added, so the three fields are
            // read before the change is ended.
            field.onEndEdit.AddListener(s => rp.EndChange());
            return field;
        }
    }
}
