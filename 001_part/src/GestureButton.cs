using UnityEngine;

/** <summary> A gesture button in the hand pose editing window </summary> */
public class GestureButton : MonoBehaviour
{
    /** <summary> The gesture editing script that manages the gesture of this button </summary> */
    public GestureEdit gestureEdit;

    /** <summary> Called when the button is pressed </summary> */
    public void OnClick()
    {
        // update the values in the sliders from this gesture as it has been selected
        gestureEdit.TriggerUpdate();
    }
}
