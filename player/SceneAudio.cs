/*
 * Builds the Audio panel and wires its controls to components already on audioObject. The
 * AudioShortcut supplies both audio sources to LoadAudio and takes the delay, play/pause and stop
 * actions. AudioPanel receives the source toggles, the two source rows, the microphone dropdown
 * and the sliders, together with the ExpressionLipSync and OVRLipSyncMicInput found on the same
 * object. This method only creates controls, assigns fields and adds listeners; the behaviour
 * lives in those components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The audio panel: the file to play (load button, its name, delay, play/pause and stop), the
        /// lip-sync source (microphone or file, one on) with the microphone list and volume, and the
        /// smoothness and amplification of lip sync.
        /// </summary>
        static partial void BuildAudioPanel()
        {
            var panel = Panel("Audio");
            var audio = panel.AddComponent<AudioPanel>();
            var load = panel.AddComponent<LoadAudio>();
            var shortcut = Get<AudioShortcut>(audioObject);
            // LoadAudio gets the shortcut's own two AudioSources, so a loaded file and the
            // shortcut's play/pause and stop refer to the same sources.
            load.audioSource = shortcut.audioSource;
            load.secondAudioSource = shortcut.audioSourceAdvanced;

            var file = Go("FilePanel", panel.transform, typeof(InteractPanel)).transform;
            MakeButton(file, "Load", "Load audio").onClick.AddListener(load.LoadAudioFile);
            load.fileNameText = Label(file, "FileName", "");
            // The delay field reports only when editing ends, passing its text (which starts as
            // "0") to SetDelay.
            MakeField(panel.transform, "Delay", "0").onEndEdit.AddListener(shortcut.SetDelay);
            MakeButton(panel.transform, "Play", "Play/Pause").onClick.AddListener(shortcut.PlayPause);
            MakeButton(panel.transform, "Stop", "Stop").onClick.AddListener(shortcut.Stop);

            // Both source toggles share one ToggleGroup, so turning one on turns the other off;
            // the microphone starts on.
            var group = Go("Source", panel.transform, typeof(ToggleGroup));
            audio.micToggle = MakeToggle(group.transform, "MicToggle", true, Get<ToggleGroup>(group));
            audio.fileToggle = MakeToggle(group.transform, "FileToggle", false, Get<ToggleGroup>(group));
            audio.micToggle.onValueChanged.AddListener(audio.SetAudioToMic);
            audio.fileToggle.onValueChanged.AddListener(audio.SetAudioToFile);
            // The file row built above serves as the file source's InteractPanel, and the
            // microphone row, which holds the dropdown and the volume slider, serves as the
            // microphone's.
            audio.filePanel = Get<InteractPanel>(file.gameObject);
            var mic = Go("MicPanel", panel.transform, typeof(InteractPanel)).transform;
            audio.micPanel = Get<InteractPanel>(mic.gameObject);
            audio.micDropdown = MakeDropdown(mic, "MicDropdown");
            audio.micDropdown.onValueChanged.AddListener(audio.OnValue);

            audio.lipsync = Get<ExpressionLipSync>(audioObject);
            audio.micInput = Get<OVRLipSyncMicInput>(audioObject);
            // The listeners below match by index: 0 is smoothness, 1 is amplification and 2 is
            // volume, which sits in the microphone row rather than on the panel.
            audio.sliders = new[]
            {
                MakeSlider(panel.transform, "Smoothness", 1, 100, 70),
                MakeSlider(panel.transform, "Amplification", 0, 10, 1),
                MakeSlider(mic, "Volume", 0, 100, 100)
            };
            audio.sliders[0].onValueChanged.AddListener(audio.OnSmoothnessChange);
            audio.sliders[1].onValueChanged.AddListener(audio.OnAmplificationChange);
            audio.sliders[2].onValueChanged.AddListener(audio.OnVolumeChange);
        }
    }
}
