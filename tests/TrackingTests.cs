/*
 * Checks tracker assignment and calibration by feeding devices to a Session with "device index
 * type serial x y z" commands and reading back object descriptions. Body() supplies a head, one
 * controller and a tracker at 0.95 height, which most calibration tests start from. The last test
 * reopens the same data folder to check that the length scale persists.
 */
using System.IO;
using Player;
using RootMotion.FinalIK;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TrackingTests
    {
        /// <summary>
        /// Refs ends in a slash so a marker name can be appended. Scaled is where the hand copies
        /// sit under the length scaler.
        /// </summary>
        const string Ik = "AvatarContainer/avatar", Root = "AvatarContainer/ReferenceRoot(Clone)", Refs = Root + "/", Scaled = "TrackingSpace/LengthScaler/";

        static Session Body()
        {
            var s = new Session();
            s.Run("device 0 HMD H0 0 1.5 0", "device 1 Controller C1 -0.66 1.38 0", "device 3 GenericTracker T3 0 0.95 0", "wait 0.1");
            return s;
        }

        // How many of the markers, the activable container and the head's model are hidden.
        static int Hidden(Session s)
        {
            // Splitting on "active=False" yields one more piece than there are matches, so three
            // inactive entries give four pieces and a count of 3.
            return (s.Show(Root) + s.Show("Activable") + s.Show("TrackingSpace/Head/Model")).Split("active=False").Length - 1;
        }

        [Fact]
        public void DevicesAppearInTheDropdownsAndAChoiceFixesOrDisablesAMarker()
        {
            using (var s = new Session())
            {
                s.Run("device 0 HMD H0 0 1.5 0", "click Canvas/ConfigOn", "click Canvas/Config/Trackers", "device 4 GenericTracker T4 -0.09 0.02 0.12");
                // With these options, dropdown index 0 is Automatic, 1 is Disabled and 3 is
                // tracker T4; the choices below are read that way.
                Assert.Contains("options=[Automatic, Disabled, HMD H0, GenericTracker T4]", s.Show("Canvas/Trackers/Waist"));
                Assert.Contains("position=(0.000, 1.500, 0.000)", s.Show("TrackingSpace/Head"));
                Assert.Contains("position=(-0.090, 0.020, 0.120)", s.Show("TrackingSpace/Tracker 4"));
                // RightFoot is fixed to T4 and shows a line, and Head is disabled with its marker
                // hidden. LeftFoot is fixed and then set back to Automatic, which removes its
                // line.
                s.Run("dropdown Canvas/Trackers/RightFoot 3", "dropdown Canvas/Trackers/Head 1", "dropdown Canvas/Trackers/LeftFoot 3");
                Assert.Contains("LineRenderer", s.Show(Refs + "RightFoot"));
                Assert.Contains("active=False", s.Show(Refs + "Head"));
                s.Run("dropdown Canvas/Trackers/LeftFoot 0", "click Canvas/Calibration/Calibrate");
                Assert.DoesNotContain("LineRenderer", s.Show(Refs + "LeftFoot"));
                // The fixed choice beats nearness; the disabled head takes no tracker.
                Assert.Contains("RightFootTarget", s.Show("TrackingSpace/Tracker 4/RightFootTarget"));
                Assert.Contains("no object", s.Show("TrackingSpace/Head/HeadTarget"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void CalibrateCountsDownBuildsTargetsAndASecondCallResets()
        {
            using (var s = Body())
            {
                // The Calibrate5 button shows 5 in one of the two countdown texts, and five
                // seconds later the avatar is calibrated. Tracker 5, placed at x=3, must then hold
                // exactly one child.
                s.Run("device 5 GenericTracker T5 3 0 0", "click Canvas/Calibration/Calibrate5");
                Assert.Contains("text=\"5\"", s.Show("Countdown/Text") + s.Show("Countdown/Text2"));
                s.Run("wait 5");
                string ik = s.Show(Ik);
                Assert.Contains("controller=Gestures", ik);
                Assert.Contains("VRIK: enabled=True weight=1", ik);
                Assert.Contains("VRIKRootController", ik);
                Assert.Equal(3, Hidden(s));
                Assert.Contains("HeadTarget", s.Show("TrackingSpace/Head/HeadTarget"));
                Assert.Contains("LeftHandTarget", s.Show(Scaled + "LeftHand (scaled)/LeftHandTarget"));
                Assert.Equal(1, Host.Find("TrackingSpace/Tracker 5").transform.childCount);
                Assert.Contains("Reset calibration", s.Show("Canvas/Calibration/Calibrate/Text"));

                // The button now reads Reset calibration, so this click returns the avatar to the
                // T pose at weight 0, removes the root controller and shows all hidden entries
                // again.
                s.Run("click Canvas/Calibration/Calibrate");
                ik = s.Show(Ik);
                Assert.Contains("controller=TPose", ik);
                Assert.Contains("weight=0", ik);
                Assert.DoesNotContain("VRIKRootController", ik);
                Assert.Equal(0, Hidden(s));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void SimpleModeScalesTheTrackingSpaceToTheEyes()
        {
            using (var s = new Session())
            {
                s.Run("device 0 HMD H0 0 1.7 0", "device 1 Controller C1 -0.8 1.5 0", "device 2 Controller C2 0.8 1.5 0",
                    "toggle Canvas/Calibration/Simple on", "click Canvas/Calibration/Calibrate");
                Assert.Contains("scale=(0.951", s.Show("TrackingSpace"));
                Assert.Contains("RightHandTarget", s.Show(Scaled + "RightHand (scaled)/RightHandTarget"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void SavedCalibrationComesBackBySerialWithSizesAndPelvis()
        {
            string file = Path.Combine(Session.NewFolder(), "a.trclb");
            using (var s = Body())
            {
                // A tracker without a serial is neither saved nor matched on load.
                s.Run("device 5 GenericTracker  0.09 0.02 0.12", "file " + file, "click Canvas/Calibration/Save");
                // Saving before any calibration writes no file.
                Assert.False(File.Exists(file));
                // The load finds no file yet. The save after calibrating writes it, and the last
                // click resets, so the avatar is back at weight 0 for the loads below.
                s.Run("click Canvas/Calibration/Calibrate", "click Canvas/Calibration/Load", "click Canvas/Calibration/Save", "click Canvas/Calibration/Calibrate");
                byte[] bytes = File.ReadAllBytes(file);
                Assert.Equal(3, System.BitConverter.ToInt32(bytes, 8));
                // File.OpenWrite keeps the existing length, so only the first two floats and the
                // last twelve bytes change. The asserts read 1.25 and 0.8 back as the tracking
                // space and length scaler scales, and (0, 0, 1) as the pelvis right vector,
                // Vector3.forward.
                using (var w = new BinaryWriter(File.OpenWrite(file)))
                {
                    w.Write(1.25f); w.Write(0.8f); w.Seek(bytes.Length - 12, SeekOrigin.Begin); w.Write(0f); w.Write(0f); w.Write(1f);
                }
                // With "-" as the file, the load leaves the avatar at weight 0; only the real file
                // calibrates it again.
                s.Run("file -", "click Canvas/Calibration/Load");
                Assert.Contains("weight=0", s.Show(Ik));
                s.Run("file " + file, "click Canvas/Calibration/Load");
                Assert.Contains("weight=1", s.Show(Ik));
                Assert.Contains("scale=(1.250", s.Show("TrackingSpace"));
                Assert.Contains("scale=(0.800", s.Show("TrackingSpace/LengthScaler"));
                Assert.Contains("WaistTarget", s.Show("TrackingSpace/Tracker 3/WaistTarget"));
                Assert.Contains("LeftHandTarget", s.Show(Scaled + "LeftHand (scaled)/LeftHandTarget"));
                Assert.Equal(Vector3.forward, Host.Find(Ik).GetComponent<VRIKRootController>().pelvisTargetRight);
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void LengthSliderScalesTheHandCopiesAndKeepsTheLength()
        {
            string data;
            using (var s = new Session())
            {
                data = s.Data;
                // The pinch sets a length scale of 1.5, so the copy of a controller at (0.25, 1.2,
                // 0.4) sits at each coordinate times 1.5, which is (0.375, 1.8, 0.6).
                s.Run("device 1 Controller C1 0.25 1.2 0.4", "hover Activable/LengthSlider left", "pinch left", "wait 0.1");
                Assert.Contains("scale=(1.500", s.Show("TrackingSpace/LengthScaler"));
                Assert.Contains("position=(0.375, 1.800, 0.600)", s.Show(Scaled + "LeftHand (scaled)/Model(Clone)"));
                // The copy of the render model takes the transparent material, faded by the length.
                Assert.Contains("_Alpha=0.25 material=Transparent", s.Show(Scaled + "LeftHand (scaled)/Model(Clone)/vr_controller_vive_1_5"));
                // The scale is written to config.dat, and a new session on the same folder reads
                // it back.
                Assert.Contains("\"lengthScale\":1.5", File.ReadAllText(Path.Combine(data, "config.dat")));
            }
            using (var s = new Session(data))
            {
                Assert.Contains("scale=(1.500", s.Show("TrackingSpace/LengthScaler"));
            }
        }
    }
}
