using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Calibration အခြေအနေအလိုက် interactable ကို ပြောင်းရန် Script
/// </summary>
public class EnableOnCalibration : MonoBehaviour
{
    public Selectable selectable;
    public bool disableOnCalibrate;
    public Calibrator calibrator;

    private void Update()
    {
        // XOR makes the control enabled after calibration, or before it when disableOnCalibrate is
        // set.
        selectable.interactable = disableOnCalibrate ^ calibrator.Calibrated;
    }
}
