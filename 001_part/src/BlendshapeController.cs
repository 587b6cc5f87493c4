using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Blendshape ကို ချိန်ညှိရန် Slider ၏ Script
/// </summary>
public class BlendshapeController : MonoBehaviour
{
    public Text shapeName;
    public SkinnedMeshRenderer meshRenderer;
    public int shapeIndex;

    private Slider slider;

    // Start is called before the first frame update
    void Start()
    {
        shapeName.text = meshRenderer.sharedMesh.GetBlendShapeName(shapeIndex);
        slider = GetComponentInChildren<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        slider.value = meshRenderer.GetBlendShapeWeight(shapeIndex);
    }

    /// <summary>
    /// Sets the slider and also applies the weight to the mesh directly.
    /// </summary>
    public void SetSliderToValue(float value)
    {
        slider.value = value;
        ChangeValue(value);
    }

    public void ChangeValue(float value)
    {
        meshRenderer.SetBlendShapeWeight(shapeIndex, value);
    }

    public float GetValue()
    {
        return slider.value;
    }
}
