using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Mp3Tests
    {
        [Fact]
        public void Mp3FileLoadsIntoBothSourcesAndMovesTheMouth()
        {
            using (var s = new Session())
            {
                Load(s, "tone.mp3");
                Assert.Contains("text=\"tone.mp3\"", s.Show("Canvas/Audio/FilePanel/FileName"));
                Assert.Contains("clip=tone.mp3", s.Show("AudioAdvanced"));
                // A 440 Hz tone, mono at 22050 Hz, in 10 MPEG-2 frames of 576 samples.
                var clip = Host.Find("Audio").GetComponent<AudioSource>().clip;
                Assert.Equal("tone.mp3", clip.name);
                Assert.Equal(1, clip.channels);
                Assert.Equal(22050, clip.frequency);
                Assert.Equal(5760, clip.samples);
                s.Run("click Canvas/Audio/Play", "wait 0.15");
                Assert.Matches("Fcl_MTH_[AIUEO]=[1-9]", s.Show("AvatarContainer/avatar/Body"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void StereoMp3ClipCountsSamplesPerChannel()
        {
            using (var s = new Session())
            {
                Load(s, "stereo.mp3");
                // 0.6 s at 48 kHz, two channels.
                var clip = Host.Find("Audio").GetComponent<AudioSource>().clip;
                Assert.Equal(2, clip.channels);
                Assert.Equal(28800, clip.samples);
                s.Run("click Canvas/Audio/Play", "wait 0.7");
                Assert.Contains("isPlaying=False", s.Show("Audio"));
            }
        }

        static void Load(Session s, string file)
        {
            s.Run("click Canvas/ConfigOn", "click Canvas/Config/Audio", "toggle Canvas/Audio/Source/FileToggle on");
            s.Run("file " + Session.DataFile(file), "click Canvas/Audio/FilePanel/Load");
            // The decoding runs on a worker thread; frames go on until it is done.
            for (int i = 0; i < 200 && s.Show("Canvas/Audio/FilePanel/FileName").Contains("Loading"); i++)
            {
                System.Threading.Thread.Sleep(10);
                s.Run("wait 0.02");
            }
        }
    }
}
