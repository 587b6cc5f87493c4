using UnityEngine;
using UnityEngine.UI;

/** <summary> Panel containing the hand pose settings </summary> */
public class HandPanel : MonoBehaviour
{
    /** <summary> The different hand modes selectors </summary> */
    public Toggle[] toggles;

    /** <summary> Script to manage hand poses </summary> */
    public HandPoseManager handPoseManager;

    /** <summary> The container for the gesture settings </summary> */
    public GameObject gesturePanel;

    /** <summary> Called to sets the values of the selectors accordingly to the content of the script </summary> */
    private void OnEnable()
    {
        // Indexed by the enum's integer value, so the toggles array order must match HandMode.
        toggles[(int)handPoseManager.handMode].isOn = true;
        AfterChange();
    }

    /** <summary> Change the hand pose mode </summary> */
    public void OnChangeHandMode(HandPoseManager.HandMode mode)
    {
        handPoseManager.SetHandMode(mode);

        AfterChange();
    }

    /** <summary> Actions to do after the hand pose mode changed </summary> */
    private void AfterChange()
    {
        // we are editing hand poses: open the window
        gesturePanel.SetActive(handPoseManager.handMode == HandPoseManager.HandMode.Gestures);
    }

    /** <summary> Make sure the bone gizmos are not shown when this window is closed </summary> */
    private void OnDisable()
    {
        // Closing this panel also closes the gesture editor, so its gizmos never stay visible on
        // their own.
        gesturePanel.SetActive(false);
    }
}
