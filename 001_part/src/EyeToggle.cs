using UnityEngine;
using UnityEngine.UI;

/** <summary> Manages the selector for the eye controller mode </summary> */
public class EyeToggle : MonoBehaviour
{
    /** <summary> The eye controller mode corresponding to the toggle </summary> */
    public EyeManagement.EyeControlType typeToSet;

    /** <summary> Script for managing the eye controller </summary> */
    public EyeManagement eyeManagement;

    /** <summary> The toggle </summary> */
    private Toggle toggle;

    /** <summary> Initiate the toggle </summary> */
    private void Awake()
    {
        // The toggle is cached here; ValueChanged can fire before Awake while the scene loads, and
        // the null check there covers that case.
        toggle = GetComponent<Toggle>();
    }

    /** <summary> Called when the eye control mode toggle changes </summary> */
    public void ValueChanged(bool value)
    {
        if (toggle == null)
        {
            return;
        }

        // cannot disable if no other option is available
        if (!(value || toggle.group.AnyTogglesOn()))
        {
            toggle.isOn = true;
        }

        // apply new eye controller mode
        if (value)
        {
            eyeManagement.eyeControl = typeToSet;
        }
    }

    /** <summary> Check that the selector is up to date with the script every frame </summary> */
    private void Update()
    {
        // Keeps the UI in step when eyeManagement.eyeControl is changed from elsewhere, for
        // example by loaded settings.
        if ((eyeManagement.eyeControl == typeToSet) && !toggle.isOn)
        {
            toggle.isOn = true;
        }
    }
}
