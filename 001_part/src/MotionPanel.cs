using UnityEngine;
using UnityEngine.UI;

/** <summary> A contianer for the motion recording and replay settings </summary> */
public class MotionPanel : MonoBehaviour
{
    /** <summary> Button to control the recording of body motion </summary> */
    public Button recordButton;

    /** <summary> Button to control the playing of body motion </summary> */
    public Button playButton;

    /** <summary> Button to stop the recording and playing of body motion </summary> */
    public Button stopButton;

    /** <summary> Checkbox for whether to play the metronome countdown when recording or playing motion </summary> */
    public Toggle audioToggle;

    /** <summary> Button to save the current motion </summary> */
    public Button saveButton;

    /** <summary> Button to laod a previouly saved motion </summary> */
    public Button loadButton;

    /** <summary> Used to close the avatar settings window when recording/playing </summary> */
    public Button configOnButton;

    /** <summary> Whether to close the avatar settings window when recording/playing </summary> */
    public bool closeMenu { get; set; }

    /** <summary> Reference to the main recorder script </summary> */
    private MotionManager manager;
    /** <summary> Manages the circa 3s delay between the start of the recording/playing and the actual data acquisition </summary> */
    private AudioShortcut audioManager;

    /** <summary> Whether the avatar is currently recording its motion </summary> */
    private bool recording;

    /** <summary> Whether the avatar is currently playing a motion </summary> */
    private bool playing;

    /** <summary> Whether the panel got opened and initialized once </summary> */
    private bool init;

    /** <summary> Sets the initial layout of the panel </summary> */
    void Start()
    {
        // Start is also called by every public handler, so the guard keeps setup, and the listener
        // registration, to a single run.
        if (init)
        {
            return;
        }
        init = true;

        // cannot play, stop or save the motion yet
        playButton.interactable = false;
        stopButton.interactable = false;
        saveButton.interactable = false;

        manager = FindObjectOfType<MotionManager>();
        audioManager = FindObjectOfType<AudioShortcut>();
        // Playback ending on its own calls StopButton through this event to restore the buttons.
        manager.onPlayStopEvent.AddListener(StopButton);
        manager.onLoadMotionEvent.AddListener(OnLoad);
    }

    /** <summary> Makes the play and save button avaible once a motion is loaded by the menu </summary> */
    void OnLoad()
    {
        playButton.interactable = true;
        saveButton.interactable = true;
    }

    /** <summary> Toggle a recording </summary> */
    public void Record()
    {
        // Makes sure setup has run, since this handler can be invoked before the panel was ever
        // shown.
        Start();

        // don't record unless the record button is interactable
        if (!recordButton.interactable)
        {
            return;
        }

        // start recording
        if (!recording)
        {
            manager.StartRecording();

            // change available buttons
            playButton.interactable = false;
            stopButton.interactable = true;
            loadButton.interactable = false;
            saveButton.interactable = false;

            // mark record as on
            recordButton.GetComponent<Image>().color = Color.red;
            recording = true;

            // play the delay sound
            if (audioToggle.isOn)
            {
                // The 3 s delay matches the countdown before data acquisition starts.
                audioManager.PlayDelay(3.0f);
            }

            // close the avatar window
            if (closeMenu)
            {
                configOnButton.onClick.Invoke();
            }
        }
        // stop recording
        else
        {
            StopRecording();
        }
    }

    /** <summary> Stop the recording </summary> */
    public void StopRecording()
    {
        // Setup is run first, since Record can reach this method before Start.
        Start();

        // don't stop recording unless the stop button is interactable
        if (!stopButton.interactable)
        {
            return;
        }

        manager.StopRecording();

        // unmark record button
        recordButton.GetComponent<Image>().color = Color.white;

        // enable switching to playback
        playButton.interactable = true;
        stopButton.interactable = false;
        loadButton.interactable = true;
        saveButton.interactable = true;
        recording = false;

        // stop playing the delay sound
        if (audioToggle.isOn)
        {
            audioManager.Stop();
        }
    }

    /** <summary> Toggle a playback </summary> */
    public void Play()
    {
        Start();

        // don't play unless the play button is interactable
        if (!playButton.interactable)
        {
            return;
        }

        manager.StartPlayback();

        recordButton.interactable = false;
        // Play stays interactable during playback so it can be pressed again to restart.
        playButton.interactable = true;
        stopButton.interactable = true;
        loadButton.interactable = false;

        // mark playback on
        playing = true;

        // play the delay sound
        if (audioToggle.isOn)
        {
            audioManager.PlayDelay(3.0f);
        }

        // close the avatar menu
        if (closeMenu)
        {
            configOnButton.onClick.Invoke();
        }
    }

    /** <summary> Stop playing back </summary> */
    public void Stop()
    {
        Start();

        // don't stop playing back unless the stop button is interactable
        if (!stopButton.interactable)
        {
            return;
        }

        // stop the currently going operation
        if (recording)
        {
            StopRecording();
        }
        // stop playback ourselves as otherwise it will fail to trigger the UI element selection back to normal
        else if (playing)
        {
            manager.StopPlayback();
            StopButton();

            // stop playing the delay sound
            if (audioToggle.isOn)
            {
                audioManager.Stop();
            }
        }
    }

    /** <summary> Restores the UI back to normal, regardless of whether recording or playing </summary> */
    private void StopButton()
    {
        // Does not reset the recording flag, so it is only meant for ending playback.
        playing = false;

        recordButton.interactable = true;
        stopButton.interactable = false;
        saveButton.interactable = true;
        loadButton.interactable = true;
    }
}
