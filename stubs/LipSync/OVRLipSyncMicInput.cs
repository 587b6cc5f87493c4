// Stand-in for Oculus LipSync's OVRLipSyncMicInput: while enabled, plays selectedDevice's recording
// (a looping 1 s clip) on its AudioSource at micInputVolume percent; stopping restores the source.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class OVRLipSyncMicInput : MonoBehaviour
{
    const int MicFrequency = 48000;

    public string selectedDevice;
    public float micInputVolume = 100f;

    AudioSource audioSource;
    AudioClip micClip;
    string recordingDevice;
    string attemptedDevice;
    AudioClip previousClip;
    float previousVolume = 1f;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (string.IsNullOrEmpty(selectedDevice) && Microphone.devices.Length > 0) selectedDevice = Microphone.devices[0];
    }

    void OnEnable()
    {
        StartMicrophone();
    }

    void OnDisable()
    {
        StopMicrophone();
    }

    void Update()
    {
        if (selectedDevice != attemptedDevice) StartMicrophone();
        if (micClip != null && audioSource.clip == micClip) audioSource.volume = micInputVolume / 100f;
    }

    public void StartMicrophone()
    {
        if (audioSource == null) audioSource = GetComponent<AudioSource>();
        StopMicrophone();
        attemptedDevice = selectedDevice;
        if (Microphone.devices.Length == 0) return;
        var clip = Microphone.Start(selectedDevice, true, 1, MicFrequency);
        if (clip == null) return;
        micClip = clip;
        recordingDevice = selectedDevice;
        previousClip = audioSource.clip;
        previousVolume = audioSource.volume;
        audioSource.clip = micClip;
        audioSource.loop = true;
        audioSource.volume = micInputVolume / 100f;
        audioSource.Play();
    }

    public void StopMicrophone()
    {
        if (micClip == null) return;
        Microphone.End(recordingDevice);
        if (audioSource != null && audioSource.clip == micClip)
        {
            audioSource.Stop();
            audioSource.clip = previousClip;
            audioSource.volume = previousVolume;
        }
        micClip = null;
        recordingDevice = null;
    }
}
