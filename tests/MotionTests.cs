using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MotionTests
    {
        const string P = "Canvas/Motion/", Av = "AvatarContainer/avatar";
        const string Finger = Av + "/Root/hips/spine/chest/upperChest/leftShoulder/leftUpperArm/leftLowerArm/leftHand/leftIndexProximal";

        static Transform T(string path) => Host.Find(path).transform;
        static SkinnedMeshRenderer Body => Host.Find(Av + "/Body").GetComponent<SkinnedMeshRenderer>();
        static MotionManager Manager => Host.Find("MotionManager").GetComponent<MotionManager>();

        static Session Open(string data = null)
        {
            var s = new Session(data);
            s.Run("click Canvas/ConfigOn", "click Canvas/Config/Motion");
            return s;
        }

        /// <summary>
        /// Frames every 0.1 s: frame 0 at rest, then root at x 1, the finger bent 40 degrees and
        /// Joy at 100, for 0.3 s; then the pose goes back to rest.
        /// </summary>
        static void Record(Session s)
        {
            Manager.frameDelay = 0.1f;
            s.Run("click " + P + "Record");
            Pose(1, 40, 100);
            s.Run("wait 0.3", "click " + P + "Stop");
            Pose(0, 0, 0);
        }

        static void Pose(float x, float bend, float joy)
        {
            T(Av).localPosition = new Vector3(x, 0, 0);
            T(Finger).localRotation = Quaternion.Euler(0, 0, bend);
            Body.SetBlendShapeWeight(6, joy);
        }

        [Fact]
        public void RecordMarksButtonsPlaysCountInAndClosesMenu()
        {
            using (var s = Open())
            {
                var audio = Host.Find("Audio").GetComponent<AudioSource>();
                audio.clip = AudioClip.Create("song", 441000, 1, 44100, false);
                s.Run("toggle " + P + "Metronome on", "toggle " + P + "CloseMenu on", "click " + P + "Record");
                Assert.Contains("color=RGBA(1.000, 0.000, 0.000", s.Show(P + "Record"));
                Assert.Contains("interactable=False", s.Show(P + "Play"));
                Assert.False(Host.Find("Canvas/Config").activeSelf);
                s.Run("wait 2.9");
                Assert.False(audio.isPlaying);
                s.Run("wait 0.2");
                Assert.True(audio.isPlaying);
                s.Run("key T");
                Assert.False(audio.isPlaying);
                Assert.Contains("color=RGBA(1.000, 1.000, 1.000", s.Show(P + "Record"));
                Assert.Contains("interactable=True", s.Show(P + "Play"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void PlaybackInterpolatesWithIkOffAndEndsByItself()
        {
            using (var s = Open())
            {
                Record(s);
                s.Run("click " + P + "Play");
                s.Host.Frames(2);
                Assert.Equal(0.5f, T(Av).localPosition.x, 3);
                Assert.Equal(20f, T(Finger).localEulerAngles.z, 1);
                Assert.Equal(50f, Body.GetBlendShapeWeight(6), 1);
                Assert.False(LoadAvatar.avatarIk.enabled);
                Assert.Contains("interactable=False", s.Show(P + "Record"));
                s.Run("wait 0.5");
                Assert.True(LoadAvatar.avatarIk.enabled);
                Assert.Contains("interactable=True", s.Show(P + "Record"));
                Assert.Equal(1f, T(Av).localPosition.x, 3);
            }
        }

        [Fact]
        public void ReplayTogglesChooseWhatIsApplied()
        {
            using (var s = Open())
            {
                Record(s);
                s.Run("toggle " + P + "ReplayMotion off", "toggle " + P + "ReplayExpressions off", "click " + P + "Play", "wait 0.2");
                Assert.Equal(0f, T(Av).localPosition.x);
                Assert.Equal(40f, T(Finger).localEulerAngles.z, 1);
                Assert.Equal(0f, Body.GetBlendShapeWeight(6));
            }
        }

        [Fact]
        public void SavedMotionLoadsAfterRestart()
        {
            string data;
            using (var s = Open())
            {
                Record(s);
                data = s.Data;
                s.Run("file " + Path.Combine(data, "m.trmotion"), "click " + P + "Save");
            }
            using (var s = Open(data))
            {
                s.Run("file -", "click " + P + "Load");
                Assert.Contains("interactable=False", s.Show(P + "Play"));
                s.Run("file " + Path.Combine(data, "m.trmotion"), "click " + P + "Load", "click " + P + "Play", "wait 0.2");
                Assert.Equal(1f, T(Av).localPosition.x, 3);
                Assert.Equal(100f, Body.GetBlendShapeWeight(6), 1);
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void LoadingAFileThatIsNotAMotionShowsTheError()
        {
            using (var s = Open())
            {
                string bad = Path.Combine(s.Data, "bad.trmotion");
                File.WriteAllText(bad, "not a motion");
                s.Run("file " + bad, "click " + P + "Load");
                Assert.Contains("text=\"Error: Unable to read beyond the end of the stream.\"", s.Show("Canvas/ErrorWindow/Window/Text"));
                Assert.Contains("active=True", s.Show("Canvas/ErrorWindow/Window"));
                Assert.Contains("interactable=False", s.Show(P + "Play"));
            }
        }
    }
}
