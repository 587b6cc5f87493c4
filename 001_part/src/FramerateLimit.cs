using UnityEngine;
using UnityEngine.UI;

/** <summary> Manages the panel for the FPS limit </summary> */
public class FramerateLimit : MonoBehaviour
{
    /** <summary> Toggle for enabling the limit </summary> */
    public Toggle limitToggle;

    /** <summary> Input field for setting the framerate limit </summary> */
    public InputField framerateInput;

    /** <summary> Initiate with the corresponding influences from the main script </summary> */
    void OnEnable()
    {
        // A targetFrameRate of -1 means no cap is set, so the toggle shows on for any other value.
        limitToggle.isOn = Application.targetFrameRate != -1;
        if(limitToggle.isOn) {
            framerateInput.text = Application.targetFrameRate.ToString();
        }
        Debug.Log(Application.targetFrameRate);
    }

    /** <summary> Called when the toggle changes </summary> */
    public void SetFramerate()
    {
        // The text is read only for a limit: int.Parse throws on empty or non-numeric text, so an
        // empty field with the toggle on makes this call fail.
        FramerateManager.SetFramerate(limitToggle.isOn, limitToggle.isOn ? int.Parse(framerateInput.text) : -1);
    }
}
