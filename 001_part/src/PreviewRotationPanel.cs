using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/** <summary> Gizmo for rotating the preview overlay </summary> */
public class PreviewRotationPanel: MonoBehaviour
{
    /** <summary> Unity Event to apply changes to panel </summary> */
    [System.Serializable] public class OnChangeEvent : UnityEvent<Quaternion> {}
    /** <summary> Unity Event to apply changes to rotation display </summary> */
    [System.Serializable] public class OnEndChangeEvent : UnityEvent<Quaternion> {}

    /** <summary> Unity Event that applies the rotation gizmo's changes to the preview </summary> */
    public OnChangeEvent onChange;
    /// <summary>
    /// Fires only when a drag ends, so the overlay can save once instead of on every drag step.
    /// </summary>
    public OnEndChangeEvent onEndChange;

    /** <summary> x value of preview </summary> */
    public InputField inputX;
    /** <summary> y value of preview </summary> */
    public InputField inputY;
    /** <summary> z 0value of preview</summary> */
    public InputField inputZ;

    /** <summary> Private variable that stores its quaternion</summary> */
    private Quaternion m_internalQuaternion;

    /** <summary> Getter and setter for internalQuaternion</summary> */
    public Quaternion internalQuaternion {
        get {
            return m_internalQuaternion;
        }
        set {
            m_internalQuaternion = value;
            onChange.Invoke(value);
            UpdateInputFields();
        }
    }

    private void Start()
    {

    }

    /** <summary> Rotates the Rotation Panel based off a transform's Euler angle </summary> */
    public void SetEuler(Vector3 euler)
    {
        // Unlike the property setter, this does not rewrite the input fields, so typed text is
        // kept as entered.
        m_internalQuaternion = Quaternion.Euler(euler);
        onChange.Invoke(m_internalQuaternion);
    }

    /** <summary> Quaternion setter for gizmo </summary> */
    public void SetQuaternionWithoutNotify(Quaternion value)
    {
        // Used to show an external rotation without firing onChange back to the overlay.
        m_internalQuaternion = value;
        UpdateInputFields();
    }

    /** <summary> Changes the rotation gizmo </summary> */
    public void ApplyRotation(Vector3 axis, float angle)
    {
        // Rotation is multiplied on the left, so the axis is in the parent's space, not the
        // current local frame.
        internalQuaternion = Quaternion.AngleAxis(angle, axis) * m_internalQuaternion;
        // The property setter already refreshes the fields, so this second refresh is redundant
        // but harmless.
        UpdateInputFields();
    }

    /** <summary> Invoked when the user has stopped changing the rotation </summary> */
    public void EndChange()
    {
        onEndChange.Invoke(m_internalQuaternion);
    }

    /** <summary> Updates the rotation gizmo </summary> */
    private void UpdateInputFields()
    {
        // Euler angles read back lie in 0 to 360, so typing -90 is shown afterwards as 270.
        Vector3 euler = m_internalQuaternion.eulerAngles;
        inputX.text = euler.x.ToString(CultureInfo.InvariantCulture);
        inputY.text = euler.y.ToString(CultureInfo.InvariantCulture);
        inputZ.text = euler.z.ToString(CultureInfo.InvariantCulture);
    }

    /** <summary> Sets text input fields based on rotation values </summary> */
    public void RotationFromInputField()
    {
        try
        {
            Vector3 euler = Vector3.zero;
            // Only FormatException is caught; a value too large for a float or an empty field
            // handled differently could still throw.
            euler.x = float.Parse(inputX.text, CultureInfo.InvariantCulture);
            euler.y = float.Parse(inputY.text, CultureInfo.InvariantCulture);
            euler.z = float.Parse(inputZ.text, CultureInfo.InvariantCulture);
            SetEuler(euler);
        }
        catch (System.FormatException)
        {
            // Ignore invalid values
        }
    }
}
