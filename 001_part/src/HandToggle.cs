using UnityEngine;
using UnityEngine.UI;

/** <summary> Script for the selectors for hand pose modes </summary> */
public class HandToggle : MonoBehaviour
{
    /** <summary> The hand mode corresponding to this toggle </summary> */
    public HandPoseManager.HandMode handMode;

    /** <summary> Script managing the hand pose settings panel </summary> */
    public HandPanel handPanel;

    /** <summary> This toggle </summary> */
    private Toggle toggle;

    /** <summary> Initiate the toggle </summary> */
    void Awake()
    {
        // Cached for OnChange; a null toggle means it fired before Awake and is ignored.
        toggle = GetComponent<Toggle>();
    }

    /** <summary> Called when the toggle changed </summary> */
    public void OnChange(bool doChange)
    {
        if (toggle == null)
        {
            return;
        }

        // cannot disable if no other option is available
        if (!(doChange || toggle.group.AnyTogglesOn()))
        {
            toggle.isOn = true;
        }

        // apply new hand mode
        if (doChange)
        {
            handPanel.OnChangeHandMode(handMode);
        }
    }
}
