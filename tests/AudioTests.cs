/*
 * Drives Sessions through scripted UI commands to check audio file loading, playback with a start
 * delay, microphone choice and settings saved across restarts, lip-sync mouth weights following a
 * played tone, and OVRLipSyncSequence frame lookup. Test sounds are written on the fly by Wav as
 * mono 16-bit sine waves in fresh folders from Session.NewFolder. xUnit makes a new instance for
 * each test and disposes it afterwards, so Microphone.HostReset runs after every test here.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AudioTests : IDisposable
    {
        /// <summary>
        /// Body is the avatar mesh whose blend-shape weights Show prints as name=value pairs. Name
        /// is the label that shows the loaded file's name, or Error.
        /// </summary>
        const string Body = "AvatarContainer/avatar/Body", Name = "Canvas/Audio/FilePanel/FileName";
        /// <summary>
        /// Opens the config menu, then the Audio panel, then switches the source to File, in that
        /// order.
        /// </summary>
        static readonly string[] OpenFileMode = { "click Canvas/ConfigOn", "click Canvas/Config/Audio", "toggle Canvas/Audio/Source/FileToggle on" };

        // A mono 16-bit sine of amplitude 0.5.
        static string Wav(double hz, double seconds, int rate = 48000)
        {
            string path = Path.Combine(Session.NewFolder(), hz + ".wav");
            // For example, 0.5 s at 48000 Hz gives 24000 samples, which is 48000 data bytes at two
            // bytes each.
            int n = (int)(seconds * rate);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // BinaryWriter writes char arrays in its default UTF-8 encoding, one byte per
                // ASCII letter. The RIFF size is the 36 header bytes after it plus the data, so
                // 24000 samples give 36 + 48000.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 2 * n); w.Write("WAVEfmt ".ToCharArray());
                // The fmt chunk holds, in order: chunk size 16, format 1 (PCM), 1 channel, the
                // sample rate, byte rate 2 × rate, block align 2, and 16 bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(2 * rate); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(2 * n);
                // The cast truncates toward zero.
                for (int i = 0; i < n; i++) w.Write((short)(16383 * Math.Sin(2 * Math.PI * hz * i / rate)));
            }
            return path;
        }

        public void Dispose() => Microphone.HostReset();

        [Fact]
        public void LoadsOggAndUpperCaseWavShowsErrorForBadFileAndIgnoresCancel()
        {
            string bad = Path.Combine(Session.NewFolder(), "bad.wav"), upper = Path.Combine(Session.NewFolder(), "TONE.WAV");
            File.WriteAllText(bad, "not a sound");
            File.Copy(Wav(850, 0.5), upper);
            using (var s = new Session())
            {
                s.Run(OpenFileMode);
                s.Run("file " + upper, "click Canvas/Audio/FilePanel/Load", "wait 0.1");
                Assert.Contains("text=\"TONE.WAV\"", s.Show(Name));
                s.Run("file " + Session.DataFile("tone.ogg"), "click Canvas/Audio/FilePanel/Load", "wait 0.1");
                Assert.Contains("text=\"tone.ogg\"", s.Show(Name));
                Assert.Contains("clip=tone.ogg", s.Show("Audio"));
                Assert.Contains("clip=tone.ogg", s.Show("AudioAdvanced"));
                // The bad file must leave the earlier clip in place. The Load after "file -",
                // which the test name treats as a cancel, must leave the red Error label as it
                // was.
                s.Run("file " + bad, "click Canvas/Audio/FilePanel/Load", "wait 0.1", "file -", "click Canvas/Audio/FilePanel/Load");
                Assert.Contains("text=\"Error\" color=RGBA(1.000, 0.000, 0.000", s.Show(Name));
                Assert.Contains("clip=tone.ogg", s.Show("Audio"));
            }
        }

        [Fact]
        public void PlayPauseStopAndDelayHoldBackTheMainSource()
        {
            using (var s = new Session())
            {
                s.Run(OpenFileMode);
                // A delay of 0.3 holds back only the Audio source. At 0.2 s Audio is silent while
                // AudioAdvanced already plays.
                s.Run("file " + Wav(850, 2), "click Canvas/Audio/FilePanel/Load", "input Canvas/Audio/Delay 0.3", "click Canvas/Audio/Play", "wait 0.2");
                Assert.Contains("isPlaying=False", s.Show("Audio"));
                Assert.Contains("isPlaying=True", s.Show("AudioAdvanced"));
                // Paused and resumed, the delay goes on from what was left of it.
                s.Run("click Canvas/Audio/Play", "click Canvas/Audio/Play", "wait 0.15");
                // 0.3 − 0.2 leaves 0.1 of delay. A restarted 0.3 would not have run out within
                // 0.15 s.
                Assert.Contains("isPlaying=True", s.Show("Audio"));
                s.Run("wait 0.2");
                Assert.Contains("isPlaying=True", s.Show("Audio"));
                s.Run("click Canvas/Audio/Play");
                // A third click pauses. AudioAdvanced's time stays at 0.1 or more, so it was
                // paused, not rewound.
                Assert.Matches("isPlaying=False time=0\\.[1-9]", s.Show("AudioAdvanced"));
                s.Run("click Canvas/Audio/Play");
                Assert.Contains("isPlaying=True", s.Show("Audio"));
                // After Stop, a negative delay of −2 holds nothing back.
                s.Run("click Canvas/Audio/Stop", "input Canvas/Audio/Delay -2", "click Canvas/Audio/Play");
                Assert.Contains("isPlaying=True", s.Show("Audio"));
                s.Run("click Canvas/Audio/Stop");
                // Calling PlayDelay directly holds back AudioAdvanced instead. It is not playing
                // at 0.4 s and is playing at 0.6 s.
                Player.Host.Find("Audio").GetComponent<AudioShortcut>().PlayDelay(0.5f);
                s.Run("wait 0.4");
                Assert.Contains("isPlaying=False", s.Show("AudioAdvanced"));
                s.Run("wait 0.2");
                Assert.Contains("isPlaying=True", s.Show("AudioAdvanced"));
            }
        }

        [Fact]
        public void MicrophoneChoiceAndSettingsAreSavedAndAppliedAtStart()
        {
            Microphone.AddDevice("Desk", Wav(850, 3));
            Microphone.AddDevice("Headset", Wav(250, 3, 44100));
            string data;
            using (var s = new Session())
            {
                data = s.Data;
                // The off request is refused: MicToggle still reports isOn=True afterwards.
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Audio", "toggle Canvas/Audio/Source/MicToggle off");
                Assert.Contains("isOn=True", s.Show("Canvas/Audio/Source/MicToggle"));
                Assert.Contains("options=[Desk, Headset]", s.Show("Canvas/Audio/MicPanel/MicDropdown"));
                // Index 1 picks Headset. After 0.5 s its 250 Hz tone gives U=100 and A=0.
                s.Run("dropdown Canvas/Audio/MicPanel/MicDropdown 1", "slider Canvas/Audio/Smoothness 20", "slider Canvas/Audio/Amplification 2", "slider Canvas/Audio/MicPanel/Volume 40", "wait 0.5");
                Assert.Matches("Fcl_MTH_A=0 .*Fcl_MTH_U=100 ", s.Show(Body));
                Assert.Contains("\"micName\":\"Headset\"", File.ReadAllText(Path.Combine(data, "config.dat")));
            }
            // A new Session on the same data folder acts as a restart and must show the saved
            // dropdown index and slider values.
            using (var s = new Session(data))
            {
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Audio");
                Assert.Contains("value=1 options=[Desk, Headset]", s.Show("Canvas/Audio/MicPanel/MicDropdown"));
                Assert.Contains("value=20 ", s.Show("Canvas/Audio/Smoothness"));
                Assert.Contains("value=2 ", s.Show("Canvas/Audio/Amplification"));
                Assert.Contains("value=40 ", s.Show("Canvas/Audio/MicPanel/Volume"));
                s.Run("toggle Canvas/Audio/Source/FileToggle on");
            }
            // Choosing File in the second run is saved too, so this start leaves the microphone
            // input disabled and logs no error.
            using (var s = new Session(data))
            {
                Assert.Contains("OVRLipSyncMicInput: enabled=False", s.Show("Audio"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void LipSyncMovesTheVowelOfThePlayingFileSmoothlyAndLeavesVowelsWithoutShortcuts()
        {
            using (var s = new Session())
            {
                s.Run(OpenFileMode);
                s.Run("file " + Wav(850, 1), "click Canvas/Audio/FilePanel/Load", "click Canvas/Audio/Play", "wait 0.1");
                // After 0.1 s the A weight is between 10 and 89 and still rising. By 0.5 s it is
                // 90 to 99.
                Assert.Matches("Fcl_MTH_A=[1-8]\\d(\\.\\d+)? ", s.Show(Body));
                s.Run("wait 0.4");
                Assert.Matches("Fcl_MTH_A=9\\d", s.Show(Body));
                s.Run("click Canvas/Audio/Stop", "wait 1");
                Assert.Contains("Fcl_MTH_A=0 ", s.Show(Body));
                // Only Blink and Smile have expression shortcuts; no vowel clip has one.
                var keys = ShortcutManager.instance.expressionShortcutArray.Select(e => e.blendShapeKey.ToString());
                Assert.Equal(new[] { "Blink", "Smile" }, keys.OrderBy(k => k));
            }
        }

        [Fact]
        public void SequenceGivesTheFrameAtThatShareOfItsLengthAndNullPastTheEnd()
        {
            var seq = ScriptableObject.CreateInstance<OVRLipSyncSequence>();
            Assert.Null(seq.GetFrameAtTime(0));
            seq.entries.AddRange(Enumerable.Range(0, 10).Select(i => new OVRLipSync.Frame()));
            seq.length = 2;
            // Time 1.5 of length 2 is a share of 0.75; of 10 frames that is 7.5, and entry 7 is
            // expected.
            Assert.Same(seq.entries[7], seq.GetFrameAtTime(1.5f));
            // At time 2, the full length, the result is already null.
            Assert.Null(seq.GetFrameAtTime(2));
        }
    }
}
