using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PreviewTests
    {
        const string P = "Canvas/Preview/";

        static PreviewOverlay Overlay => Host.Find("PreviewOverlay").GetComponent<PreviewOverlay>();

        static Session Open(string data = null)
        {
            var s = new Session(data);
            s.Run("click Canvas/ConfigOn", "click Canvas/Config/Preview");
            return s;
        }

        static SerializedConfig.PreviewOverlayInfo Saved(Session s)
        {
            return JsonUtility.FromJson<SerializedConfig.Configuration>(File.ReadAllText(Path.Combine(s.Data, "config.dat"))).previewOverlayInfo;
        }

        [Fact]
        public void PanelSetsOverlayAndSavesEachSetting()
        {
            using (var s = Open())
            {
                s.Run("slider " + P + "Opacity 0.5", "dropdown " + P + "TrackedPoint 2");
                Assert.Equal(-1, Overlay.trackedIndex);
                s.Run("device 1 Controller c1 0 1 0", "drag " + P + "PositionX 50 20", "input " + P + "PositionYField 2",
                    "drag " + P + "Rotation/RotateY 90 0", "input " + P + "Scale 2", "toggle " + P + "Mirrored on", "toggle " + P + "Enabled off");
                Assert.Contains("position=(0.500, 2.000, 1.000) rotation=(0.000, 90.000, 0.000) scale=(1.000, 1.000, 1.000)\n"
                    + "  PreviewOverlay: enabled=False scale=2 alpha=0.5 trackedIndex=1 picture=Main Camera image scale (-1, 1)", s.Show("PreviewOverlay"));
                var saved = Saved(s);
                Assert.False(saved.overlayEnabled);
                Assert.Equal(PreviewOverlay.TrackedOverlayPoint.LeftHand, saved.trackedPoint);
                Assert.Equal(0.5f, saved.position.x, 3);
                Assert.Equal(2, saved.position.y);
                Assert.Equal(90, saved.rotation.eulerAngles.y, 2);
                Assert.Equal(2, saved.scale);
                Assert.True(saved.mirrored);
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void FirstRunStoresSceneValuesAndSavedOnesComeBack()
        {
            string data;
            using (var s = new Session())
            {
                data = s.Data;
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Preview", "input " + P + "Scale 3", "toggle " + P + "Enabled off");
                var saved = Saved(s);
                Assert.True(saved.hasConfig);
                Assert.Equal(1.5f, saved.position.y);
                Assert.Equal(1, saved.opacity);
            }
            using (var s = Open(data))
            {
                Assert.False(Overlay.enabled);
                Assert.Equal(3, Overlay.scale);
                Assert.Contains("text=\"3\"", s.Show(P + "Scale"));
                Assert.Contains("isOn=False", s.Show(P + "Enabled"));
                Assert.Contains("text=\"1.5\"", s.Show(P + "PositionYField"));
            }
        }

        [Fact]
        public void GizmoTakesOverlayPoseOnlyWhileOpenAndOn()
        {
            using (var s = new Session())
            {
                var gizmo = Host.Find("PreviewDisplay");
                Assert.False(gizmo.activeSelf);
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Preview", "device 0 HMD h1 0 1.6 0",
                    "dropdown " + P + "TrackedPoint 1", "slider " + P + "Opacity 0.25", "input " + P + "Scale 2");
                Assert.Contains("position=(0.000, 3.100, 1.000) rotation=(0.000, 0.000, 0.000) scale=(2.000, 2.000, 2.000)\n  MeshRenderer: enabled=True _Alpha=0.25",
                    s.Show("TrackingSpace/Head/PreviewDisplay"));
                s.Run("toggle " + P + "Enabled off");
                Assert.False(gizmo.activeSelf);
                s.Run("toggle " + P + "Enabled on", "click Canvas/Config/Preview");
                Assert.False(gizmo.activeSelf);
            }
        }

        [Fact]
        public void TextThatIsNotANumberIsIgnored()
        {
            using (var s = Open())
            {
                s.Run("input " + P + "Rotation/X 30", "input " + P + "Scale abc", "input " + P + "Rotation/Y abc");
                Assert.Equal(30, Overlay.transform.localEulerAngles.x, 2);
                Assert.Equal(30, Saved(s).rotation.eulerAngles.x, 2);
                Assert.Equal(1, Saved(s).scale);
                Assert.Equal("", s.Errors());
            }
        }
    }
}
