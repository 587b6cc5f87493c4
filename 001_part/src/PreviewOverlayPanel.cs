using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/** <summary> The panel containing the preview overlay settings </summary> */
public class PreviewOverlayPanel : MonoBehaviour
{
  /** <summary> Preview display object </summary> */
  public GameObject previewDisplay;

  /** <summary> Manages the preview overlay </summary> */
  public PreviewOverlay overlay;

  /** <summary> Toggles on or off the preview overlay </summary> */
  public Toggle enabledToggle;

  /** <summary> Handles the slider for controlling the preview opacity </summary> */
  public Slider opacitySlider;

  /** <summary> Tracked point dropdown selection menu</summary> */
  public Dropdown trackedPointDropdown;

  /** <summary> Drag arrow controlling preview's x position </summary> */
  public DragArrow positionX;

  /** <summary> Drag arrow controlling preview's y position </summary> */
  public DragArrow positionY;

  /** <summary> Drag arrow controlling preview's z position </summary> */
  public DragArrow positionZ;

  /** <summary> Rotation gizmo </summary> */
  public PreviewRotationPanel rotationPanel;

  /** <summary> Input field for controlling the scale of the preview </summary> */
  public InputField scaleField;

  /** <summary> Toggle for setting whether or not the preview is mirrored </summary> */
  public Toggle mirroredToggle;

  /** <summary> Duplicate of overlay's position </summary> */
  private Vector3 position;

  /** <summary> Sets the values of the panel accoringly to the content of the script </summary> */
  private void OnEnable()
  {
    // Check the toggle if the preview overlay is on
    enabledToggle.isOn = overlay.enabled;

    // Set the opacity slider with the value of the preview's opacity
    opacitySlider.SetValueWithoutNotify(overlay.alpha);

    // Set the dropdown
    trackedPointDropdown.SetValueWithoutNotify(overlay.GetTrackedPointAsInt());

    // The values of drag arrows are displayed with respect to the preview's position
    position = overlay.transform.localPosition;
    positionX.value = position.x;
    positionY.value = position.y;
    positionZ.value = position.z;

    // Set the values of the rotation handle with the preview's rotation
    rotationPanel.SetQuaternionWithoutNotify(overlay.transform.localRotation);

    // Set the scale field with the preview's scale value
    scaleField.text = overlay.scale.ToString(CultureInfo.InvariantCulture);

    // Set the mirrored toggle with the preview's mirrored value
    mirroredToggle.isOn = overlay.camToTex.mirrorRender;

    // Switch to this panel and its gizmo if the preview is meant to be showing
    previewDisplay.SetActive(overlay.enabled);
  }

  /** <summary> Make sure the preview gizmo is hidden when the panel is closed </summary> */
  private void OnDisable()
  {
    previewDisplay.SetActive(false);
  }

  /** <summary> Called when the preview toggle changes </summary> */
  public void SetEnabled(bool value)
  {
    // Toggles the preview on or off based on what value the toggle is
    overlay.SetEnabled(value);

    // Show the preview gizmo/panel when preview is toggled on, hide it when preview is toggled off
    previewDisplay.SetActive(value);
  }

  /** <summary> Called when the opacity slider changes </summary> */
  public void SetOpacity(float opacity)
  {
    overlay.alpha = opacity;
  }

  /** <summary> Called when the tracked point changes </summary> */
  public void SetAttached(int attached)
  {
    overlay.SetTrackedPointFromInt(attached);
  }

  /** <summary> Called when the position changes </summary> */
  public void SetPositionX(float value)
  {
    // Each axis setter sends the full stored vector; the other two components come from the last
    // OnEnable or edit.
    position.x = value;
    overlay.SetPosition(position);
  }

  public void SetPositionY(float value)
  {
    position.y = value;
    overlay.SetPosition(position);
  }

  public void SetPositionZ(float value)
  {
    position.z = value;
    overlay.SetPosition(position);
  }

  /** <summary> Called when the position has been edited inside the script </summary> */
  public void SavePosition()
  {
    // Position edits apply live through SetPosition; saving happens separately here, at the end of
    // a drag.
    overlay.SavePosition();
  }

  /// <summary> Called when the rotation has been edited </summary>
  public void SaveRotation()
  {
    overlay.SaveRotation();
  }

  /** <summary> Called when the scale changes </summary> */
  public void SetScale(string scaleText)
  {
    // Don't apply if it's invalid
    if (float.TryParse(scaleText, NumberStyles.Float, CultureInfo.InvariantCulture, out float scale))
    {
      overlay.scale = scale;
    }
  }

  /** <summary> Called when the scale Enter key has been pressed </summary> */
  public void SaveScale(string scaleText)
  {
    // Applies the text first so the value saved is the one typed.
    SetScale(scaleText);
    overlay.SaveScale();
  }

  /** <summary> Called when the mirror setting changes </summary> */
  public void SetMirrored(bool value)
  {
    overlay.SetMirrored(value);
  }
}
