/*
 * Drives three audio sources together and applies the saved lip-sync and microphone settings at
 * start. Play, Pause and Stop act on all three sources, but audioSource can start late: Play arms
 * a countdown, and Update starts audioSource once that countdown runs out while
 * audioSourceAdvanced is playing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AudioShortcut : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource audioSourceAdvanced;
    public AudioSource bgAudioSource;
    public float delay = 0;
    /// <summary>
    /// Seconds left before audioSource starts. Update only counts it down while audioSourceAdvanced
    /// is playing, so pausing freezes it.
    /// </summary>
    float currentDelay;

    void Start()
    {
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();

        // With a saved config, its values are pushed into the lip-sync and microphone components.
        // Without one, the config is filled from those components' current values.
        if (ConfigSaver.instance.ConfigExists)
        {
            ExpressionLipSync som = GetComponent<ExpressionLipSync>();
            som.amplification = ConfigSaver.instance.configuration.audioAmplification;
            som.SmoothAmount = ConfigSaver.instance.configuration.audioSmoothness;
            OVRLipSyncMicInput miv = GetComponent<OVRLipSyncMicInput>();
            miv.enabled = ConfigSaver.instance.configuration.useMicrophone;
            audioSource.loop = ConfigSaver.instance.configuration.useMicrophone;
            // The saved device name is applied only if that microphone is present now.
            if (Microphone.devices.Contains(ConfigSaver.instance.configuration.micName))
            {
                miv.selectedDevice = ConfigSaver.instance.configuration.micName;
            }
            miv.micInputVolume = ConfigSaver.instance.configuration.micVolume;
        }
        else
        {
            // With no microphones the saved name is left as it was.
            if (Microphone.devices.Length > 0)
                ConfigSaver.instance.configuration.micName = Microphone.devices[0];
            ExpressionLipSync som = GetComponent<ExpressionLipSync>();
            ConfigSaver.instance.configuration.audioAmplification = som.amplification;
            ConfigSaver.instance.configuration.audioSmoothness = som.SmoothAmount;
            OVRLipSyncMicInput miv = GetComponent<OVRLipSyncMicInput>();
            ConfigSaver.instance.configuration.micVolume = miv.micInputVolume;
        }
    }

    void Update()
    {
        if (currentDelay > 0 && audioSourceAdvanced.isPlaying)
        {
            currentDelay -= Time.deltaTime;
            if (currentDelay <= 0)
            {
                audioSource.Play();
            }
        }
    }

    public void SetDelay(string delayString)
    {
        // Uses the invariant culture, so "1.5" always means 1.5 seconds. Text that fails to parse
        // gives 0, and negatives are clamped, so "-2" becomes 0.
        if (!float.TryParse(delayString, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out delay))
        {
            delay = 0;
        }
        if (delay < 0) delay = 0;
    }

    public void PlayPause()
    {
        if (audioSourceAdvanced.isPlaying)
            Pause();
        else
            Play();
    }

    public void Play()
    {
        // A paused playback keeps its time, and resumes with what is left of its delay.
        bool resume = !audioSourceAdvanced.isPlaying && audioSourceAdvanced.time > 0;
        audioSourceAdvanced.Play();
        // With delay 2, a fresh Play sets the countdown to 2. Resuming after 1.2 s keeps the
        // remaining 0.8 s. Resuming after the countdown has finished starts audioSource at once.
        if (delay == 0 || resume && currentDelay <= 0)
        {
            audioSource.Play();
        } else if (!resume)
        {
            currentDelay = delay;
        }
        bgAudioSource.Play();
    }

    public void PlayDelay(float seconds)
    {
        StartCoroutine(PlayDelay_Coroutine(seconds));
    }

    IEnumerator PlayDelay_Coroutine(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Play();
    }

    public void Pause()
    {
        audioSource.Pause();
        audioSourceAdvanced.Pause();
        bgAudioSource.Pause();
    }

    public void Stop()
    {
        audioSource.Stop();
        audioSourceAdvanced.Stop();
        bgAudioSource.Stop();
    }
}
