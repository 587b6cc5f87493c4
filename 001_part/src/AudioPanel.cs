/*
 * Connects the audio settings UI to the lip-sync components: the microphone dropdown, the mic/file
 * source toggles and three sliders. Start fills the controls from the current state of micInput
 * and lipsync. Each handler then writes the change back to those components and to ConfigSaver's
 * configuration. Source changes and microphone selection save the config immediately, while slider
 * handlers only update the configuration in memory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lipsync အတွက် အသံရင်းမြစ်အား ပြောင်းလဲရန်အတွက် Audio Panel
/// </summary>
public class AudioPanel : MonoBehaviour
{
    public Dropdown micDropdown;
    public Toggle micToggle;
    public Toggle fileToggle;
    public InteractPanel filePanel;
    public InteractPanel micPanel;
    public ExpressionLipSync lipsync;
    public OVRLipSyncMicInput micInput;
    public Slider[] sliders;

    private AudioSource source;

    private void Start()
    {
        // Options follow Microphone.devices order, so a dropdown index maps directly into that
        // array. If the selected device is not found, the dropdown keeps its default value.
        micDropdown.AddOptions(new List<string>(Microphone.devices));
        int i = System.Array.IndexOf(Microphone.devices, micInput.selectedDevice);
        if (i != -1)
        {
            micDropdown.value = i;
        }

        source = micInput.GetComponent<AudioSource>();

        //initialize toggle
        if (micInput.enabled)
        {
            micToggle.isOn = true;
            micToggle.onValueChanged.Invoke(true);
        }
        else
        {
            fileToggle.isOn = true;
            fileToggle.onValueChanged.Invoke(true);
        }

        // The slider order is fixed: smoothness, amplification, then microphone volume.
        sliders[0].value = lipsync.SmoothAmount;
        sliders[1].value = lipsync.amplification;
        sliders[2].value = micInput.micInputVolume;

    }
    /// <summary>
    /// ဖိုင်ကို အသံရင်းမြစ်အဖြစ် ရွေးရန်
    /// </summary>
    public void SetAudioToFile(bool value)
    {
        // If the file toggle turns off while no toggle in its group is on, it is switched back on,
        // so a source stays selected.
        if (!value && !fileToggle.group.AnyTogglesOn())
        {
            fileToggle.isOn = true;
        }

        if (value)
        {
            OnChangeAudio(false);
        }
    }
    /// <summary>
    /// Mic ကို အသံရင်းမြစ်အဖြစ် ရွေးရန်
    /// </summary>
    public void SetAudioToMic(bool value)
    {
        // This mirrors SetAudioToFile for the microphone toggle.
        if (!value && !micToggle.group.AnyTogglesOn())
        {
            micToggle.isOn = true;
        }
        if (value)
        {
            OnChangeAudio(true);
        }
    }

    public void OnChangeAudio(bool micOn)
    {
        // With micOn true, the mic panel is usable, the file panel is not, mic input runs and the
        // AudioSource loops. With micOn false, all of these reverse.
        filePanel.Interactable = !micOn;
        micPanel.Interactable = micOn;
        micInput.enabled = micOn;
        source.loop = micOn;
        //save config
        ConfigSaver.instance.configuration.useMicrophone = micOn;
        ConfigSaver.instance.SaveConfig();
    }
    /// <summary>
    /// Mic Dropdown မှ ရွေးချယ်ခြင်း
    /// </summary>
    public void OnValue(int value)
    {
        // The current microphone is stopped before the device changes and restarted only if mic
        // input is enabled. Picking a device while the file source is active only records the
        // choice.
        micInput.StopMicrophone();
        micInput.selectedDevice = micDropdown.options[value].text;
        if (micInput.enabled)
        {
            micInput.StartMicrophone();
        }

        //save config
        ConfigSaver.instance.configuration.micName = micDropdown.options[value].text;
        ConfigSaver.instance.SaveConfig();
    }
    /// <summary>
    /// ချောမွေ့မှုပမာဏကိုပြောင်းရန် Slider
    /// </summary>
    public void OnSmoothnessChange(float value)
    {
        // The smoothness value is rounded to the nearest integer, so 2.6 becomes 3.
        int newSmooth = Mathf.RoundToInt(value);
        lipsync.SmoothAmount = newSmooth;

        ConfigSaver.instance.configuration.audioSmoothness = newSmooth;
    }
    /// <summary>
    /// Lipsync ၏ ချဲ့ထွင်မှု တန်ဖိုး
    /// </summary>
    public void OnAmplificationChange(float value)
    {
        lipsync.amplification = value;
        // The value is not written to disk here; it is stored on the next SaveConfig call.
        ConfigSaver.instance.configuration.audioAmplification = value;
    }
    /// <summary>
    /// မိုက္ကရိုဖုန်းအသံ တန်ဖိုး
    /// </summary>
    public void OnVolumeChange(float value)
    {
        micInput.micInputVolume = value;

        ConfigSaver.instance.configuration.micVolume = value;
    }
}
