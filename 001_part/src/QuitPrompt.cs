using UnityEngine;

/** <summary> Controls the quitting of the app </summary> */
public class QuitPrompt : MonoBehaviour
{
    /** <summary> Whether the app is being quit right now </summary> */
    static bool quitPressed = false;

    /** <summary> Called when the 'actual' quit button is pressed </summary> */
    public void QuitPressed()
    {
        // Set before Application.Quit so WhenQuitting lets this quit through.
        quitPressed = true;
        Application.Quit();
    }

    /** <summary> When the app starts, attach an event to warn before quitting </summary> */
    [RuntimeInitializeOnLoadMethod]
    static void OnStart()
    {
        // Registered once at startup, before any scene loads, so it covers every quit request.
        Application.wantsToQuit += WhenQuitting;
    }

    /** <summary> Called whenever the app runs the Application.Quit routine </summary> */
    static bool WhenQuitting()
    {
        // Check if it has already been confirmed to quit through the prompt
        if (!quitPressed)
        {
            // Enable the prompt if it hasn't been confirmed in this app run
            QuitPrompt quitPrompt = FindObjectOfType<QuitPrompt>();
            // Without a prompt in the scene, the quit is allowed instead of blocking it forever.
            if (quitPrompt == null)
            {
                // No display, abort
                return true;
            }
            // The first child is assumed to be the confirmation dialog; returning false cancels
            // this quit.
            quitPrompt.transform.GetChild(0).gameObject.SetActive(true);
            return false;
        }
        else
        {
            return true;
        }
    }
}
