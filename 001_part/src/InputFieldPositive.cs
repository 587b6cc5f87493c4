/*
 * Keeps an InputField's text non-negative. Validate resets the field to "0" when the text is
 * negative or can't be parsed as an invariant-culture float.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class InputFieldPositive : MonoBehaviour
{
    InputField field;

    // Start is called before the first frame update
    void Start()
    {
        field = GetComponent<InputField>();
    }

    public void Validate(string value)
    {
        float v;
        if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        {
            if (v < 0) field.text = "0";
        }
        else field.text = "0";
    }
}
