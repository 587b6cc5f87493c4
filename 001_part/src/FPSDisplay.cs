using UnityEngine;
using UnityEngine.UI;

/** <summary> Displays the frame rate on a text UI object </summary>
  * <remarks> Taken from https://wiki.unity3d.com/index.php/FramesPerSecond </remarks> */
public class FPSDisplay: MonoBehaviour
{
    public float timeInterval = 0.5f;
    private Text text;

    private float delay;

    private float lastUpdateTime;

    // frames elapsed since last update
    private int framesElapsed;

    /** <summary> Gets the UI text from the object </summary> */
    private void Awake()
    {
        text = GetComponent<Text>();
    }

    /** <summary> Initiate with the correct values </summary> */
    private void OnEnable()
    {
        lastUpdateTime = Time.unscaledTime;
        framesElapsed = 0;
    }

    /** <summary> Called every frame </summary> */
    void Update()
    {
        framesElapsed++;

        // update time elapsed
        if (lastUpdateTime + timeInterval <= Time.unscaledTime)
        {
            // display the framerate
            text.text = Mathf.RoundToInt(framesElapsed / (Time.unscaledTime - lastUpdateTime)).ToString("0");

            // reset frame timer
            lastUpdateTime = Time.unscaledTime;
            framesElapsed = 0;
        }
    }
}
