/*
 * Keeps one colour channel's slider and text field in step and reports the channel as an integer
 * from 0 to 255 through onValueChanged. Slider changes are rounded down and copied to the field.
 * Field edits are parsed, clamped and pushed to the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// နောက်ခံအရောင်၏ Red Green Blue Alpha ကို ချိန်ရန်
/// </summary>
public class ColorComponent : MonoBehaviour
{
    /// <summary>
    /// The order Red, Green, Blue, Alpha matches Color indices 0 to 3; ColorPanel indexes the
    /// colour with this value.
    /// </summary>
    public enum CComponent { Red, Green, Blue, Alpha }

    public CComponent component;
    public InputField field;
    public Slider slider;
    public ValueChanged onValueChanged;

    private void Awake()
    {
        // Awake replaces any serialized event, so only listeners added at runtime remain.
        onValueChanged = new ValueChanged();
    }

    public void ChangeSlider(float value)
    {
        // The value is rounded down, so 127.9 becomes 127.
        value = Mathf.FloorToInt(value);
        field.text = ((int)value).ToString();
        onValueChanged.Invoke(component, (int)value);
    }

    public void ChangeField(string value)
    {
        int value2;
        // Empty text is read as 0, and the field is reset to show "0".
        if (value == "")
        {
            field.text = "0";
            value2 = 0;
        }
        else
        {
            value2 = int.Parse(value);
        }

        // Values are clamped to 0..255; int.Parse throws on text that is not a number.
        if (value2 > 255)
        {
            value2 = 255;
            field.text = "255";
        }
        else if (value2 < 0)
        {
            value2 = 0;
            field.text = "0";
        }

        slider.value = value2;

        onValueChanged.Invoke(component, value2);
    }

    [System.Serializable]
    public class ValueChanged : UnityEvent<CComponent, int>
    {

    }
}
