/*
 * Shows calibrateText while the Calibrator is not calibrated and resetText once it is. OnEnable
 * sets the label and caches the state. Update compares against that cache every frame and reruns
 * OnEnable only when the state flips.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// ချိန်ညှိ / Reset Button ၏ စာသားကို ပြောင်းပေးသော Script
/// </summary>
public class CalibrateButton : MonoBehaviour
{
    public string calibrateText;
    public string resetText;

    private Text uiText;
    private Calibrator calibrator;
    private bool calibrated;

    private void Awake()
    {
        uiText = GetComponentInChildren<Text>();
        calibrator = FindObjectOfType<Calibrator>();
    }

    private void OnEnable()
    {
        calibrated = calibrator.Calibrated;
        if (calibrator.Calibrated)
        {
            uiText.text = resetText;
        }
        else
        {
            uiText.text = calibrateText;
        }
    }

    private void Update()
    {
        if (calibrator.Calibrated != calibrated)
        {
            OnEnable();
        }
    }
}
