using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/** <summary> Panel containing the eye controller settings </summary> */
public class EyePanel : MonoBehaviour
{
    /** <summary> Point of attractions for the eyes, a child of this script's gameobject </summary> */
    public GameObject eyePoint;

    /** <summary> Script for managing the eye controller </summary> */
    public EyeManagement eyeManagement;

    /** <summary> The different eye controller modes selectors </summary> */
    public Toggle[] toggles;

    /** <summary> Script for managing the blinking </summary> */
    public BlinkManager blinkManager;

    /** <summary> The checkbox for enabling blinking </summary> */
    public Toggle blinkToggle;

    /** <summary> The inputfield for the duration between blinks </summary> */
    public InputField intervalField;

    /** <summary> The inputfield for the duration of the blinking </summary> */
    public InputField closedDurationField;

    /** <summary> The inputfield for the duration of the closing and opening of the eyes </summary> */
    public InputField changeTimeField;

    /** <summary> Sets the values of the selectors accordingly to the content of the scripts </summary> */
    void Start()
    {
        // The toggles array is indexed by the enum's integer value, so its order must match the
        // order of EyeControlType.
        toggles[(int)eyeManagement.eyeControl].isOn = true;

        // Only the closing time is shown here; OnChangeChangeTime always writes the same value to
        // both opening and closing time.
        blinkToggle.isOn = blinkManager.blinker.enabled;
        intervalField.text = blinkManager.interval.ToString(CultureInfo.InvariantCulture);
        closedDurationField.text = blinkManager.closedDuration.ToString(CultureInfo.InvariantCulture);
        changeTimeField.text = blinkManager.closingTime.ToString(CultureInfo.InvariantCulture);
    }

    /** <summary> Called when the blink checkbox changes </summary> */
    public void OnToggleBlink(bool value)
    {
        blinkManager.blinker.enabled = value;

        // Only the blink on/off change is saved right away; the timing handlers below change the
        // configuration but never call SaveConfig.
        ConfigSaver.instance.configuration.blinkInfo.enabled = value;
        ConfigSaver.instance.SaveConfig();
    }

    /** <summary> Called when the inputfield for the duration changes </summary> */
    public void OnChangeInterval(string value)
    {
        // Empty, unparsable or negative text becomes 0; "abc" or "-1.5" both give 0.
        float floatValue = ParseValue(value);

        blinkManager.interval = floatValue;

        ConfigSaver.instance.configuration.blinkInfo.interval = floatValue;
    }

    /** <summary> Called when the inputfield for the closed duration changes </summary> */
    public void OnChangeClosedDuration(string value)
    {
        float floatValue = ParseValue(value);

        blinkManager.closedDuration = floatValue;

        ConfigSaver.instance.configuration.blinkInfo.closedDuration = floatValue;
    }

    /** <summary> Called when the inputfield for the change time changes </summary> */
    public void OnChangeChangeTime(string value)
    {
        float floatValue = ParseValue(value);

        // A single field drives both transitions, so opening and closing always take the same
        // time.
        blinkManager.openingTime = floatValue;
        blinkManager.closingTime = floatValue;

        ConfigSaver.instance.configuration.blinkInfo.openingTime = floatValue;
        ConfigSaver.instance.configuration.blinkInfo.closingTime = floatValue;
    }

    /** <summary> Converts a texte to float </summary> */
    private float ParseValue(string value)
    {
        // check if value is valid
        if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float floatValue) || (floatValue < 0))
        {
            // default to 0
            floatValue = 0.0f;
        }

        // Parsing uses the invariant culture, so "0.25" is read the same on every system locale
        // and a comma decimal separator fails to parse, giving 0.
        return floatValue;
    }

    /// <summary>
    /// Only shows the point and never hides it here; OnDisable does the hiding, so switching mode
    /// while the panel is open does not change its visibility.
    /// </summary>
    private void OnEnable()
    {
        // display the point of interest if the tracker mode is the fixed point
        if (eyeManagement.eyeControl == EyeManagement.EyeControlType.Point)
        {
            eyePoint.SetActive(true);
        }
    }

    /// <summary>
    /// The null check covers teardown order, where the eye point can be destroyed before this panel
    /// is disabled.
    /// </summary>
    private void OnDisable()
    {
        // hide the point of interest when the control window gets closed
        if (eyePoint != null)
        {
            eyePoint.SetActive(false);
        }
    }
}
