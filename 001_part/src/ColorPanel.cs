/*
 * Starts from BackgroundChange's colour and fills each child ColorComponent with its channel
 * scaled to 0–255, then listens for changes. Each change updates one channel in currentColor and
 * assigns the whole colour back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// နောက်ခံအရောင် UI ကို ဖန်တီးပေးသော Script
/// </summary>
public class ColorPanel : MonoBehaviour
{
    public BackgroundChange backgroundChange;

    private Color currentColor;
    private Camera mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        currentColor = backgroundChange.bgColor;

        ColorComponent[] components = GetComponentsInChildren<ColorComponent>();
        int i = 0;
        // The i-th child component found is seeded from colour channel i, so the children must be
        // in red, green, blue, alpha order.
        foreach (ColorComponent item in components)
        {
            item.onValueChanged.AddListener(ComponentChanged);
            item.slider.value = Mathf.Round(currentColor[i] * 255);
            item.field.text = ((int)item.slider.value).ToString();
            i++;
        }
        mainCamera = Camera.main;
    }

    public void ComponentChanged(ColorComponent.CComponent component, int value)
    {
        // For example, 128 becomes about 0.502. Color is a struct, so the whole value is assigned
        // back for the change to take effect.
        currentColor[(int)component] = value / 255.0f;
        backgroundChange.bgColor = currentColor;
    }
}
