using UnityEngine;
using UnityEngine.UI;

/** <summary> The panel containing lighting settings </summary> */
public class LightingPanel : MonoBehaviour
{
    /** <summary> Sliders for the lighting and shading setting changes </summary> */
    public Slider[] sliders;

    /** <summary> Script to manager the lighting </summary> */
    public LightingControl lightingControl;

    /** <summary> Sets the lighting settings when the panel is opened </summary> */
    void Start()
    {
        // Slider order is fixed: yaw, pitch, sun intensity, then ambient intensity.
        sliders[0].value = lightingControl.GetSunYaw();
        sliders[1].value = lightingControl.GetSunPitch();
        sliders[2].value = lightingControl.GetSunIntensity();
        sliders[3].value = lightingControl.GetAmbiantIntensity();
    }
}
