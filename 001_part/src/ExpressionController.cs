/*
 * One slider for a VRM blend shape key on the loaded avatar. Each frame the slider is set from the
 * proxy's current value, so it follows changes made elsewhere. ChangeValue writes a value into the
 * proxy.
 */
using UnityEngine;
using UnityEngine.UI;
using VRM;
/// <summary>
/// Expression Controller ၏ Slider Script
/// </summary>
public class ExpressionController : MonoBehaviour
{
    public BlendShapeKey bsKey;

    private VRMBlendShapeProxy blendShapeProxy;
    private Slider slider;

    // Start is called before the first frame update
    void Start()
    {
        blendShapeProxy = LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>();
        slider = GetComponentInChildren<Slider>();
        GetComponentInChildren<Text>().text = bsKey.ToString();
    }

    private void Update()
    {
        slider.value = blendShapeProxy.GetValue(bsKey);
    }

    /// <summary>
    /// Sets the slider and the avatar in one call.
    /// </summary>
    public void SetSliderToValue(float value)
    {
        slider.value = value;
        ChangeValue(value);
    }

    public void ChangeValue(float value)
    {
        blendShapeProxy.SetValue(bsKey, value);
    }

    public float GetValue()
    {
        return slider.value;
    }
}
