using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Cubemap resolution ကို ရွေးရန်
/// </summary>
public class CubemapDropDown : MonoBehaviour
{
    private Dropdown dropdown;
    private CameraToTexture camToTex;

    // Start is called before the first frame update
    void Start()
    {
        camToTex = Camera.main.GetComponent<CameraToTexture>();
        dropdown = GetComponent<Dropdown>();
        dropdown.value = ConfigSaver.instance.configuration.cubemapResolution;
    }

    public void OnChangeResolution(int value)
    {
        // Resolution is 2 to the power of 9 plus the option: option 0 gives 512, 1 gives 1024, and
        // 2 gives 2048.
        camToTex.cubeDimension = (int)Mathf.Pow(2, 9 + value);

        ConfigSaver.instance.configuration.cubemapResolution = value;
        ConfigSaver.instance.SaveConfig();
    }
}
