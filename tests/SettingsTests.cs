using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        const string Cam = "show Main Camera", Bg = "Canvas/Background ", Slot = "Canvas/CameraPositions/Slot(Clone)", Menu = "click Canvas/ConfigOn";

        static SerializedConfig.Configuration Saved(Session s)
        {
            return JsonUtility.FromJson<SerializedConfig.Configuration>(File.ReadAllText(Path.Combine(s.Data, "config.dat")));
        }

        [Fact]
        public void FirstRunSeedsTheSettingsFromTheSceneAndWritesThemOnQuit()
        {
            var s = new Session();
            s.Dispose();
            var c = Saved(s);
            Assert.Equal(new Color(0.2f, 0.3f, 0.5f, 1f), c.backgroundColor);
            Assert.Equal(330f, c.lightingInfo.sunYaw, 3);
            Assert.Equal(10, c.cameraPositions.Length);
        }

        [Fact]
        public void MousePansMovesOrbitsTurnsAndZoomsTheCamera()
        {
            using (var s = new Session())
            {
                Assert.Contains("(-0.500, 1.200, 2.500)", s.Run("drag " + Bg + "50 0 Right", Cam));
                Assert.Contains("(-0.500, 1.200, 2.000)", s.Run("hold Mouse1", "drag " + Bg + "0 50", "release Mouse1", Cam));
                Assert.Contains("(2.000, 1.200, 0.500) rotation=(0.000, 270.000, 0.000)", s.Run("drag " + Bg + "450 0 Middle", Cam));
                Assert.Contains("rotation=(350.000, 270.000, 0.000)", s.Run("drag " + Bg + "0 50", Cam));
                Assert.True(Cursor.visible);
                Assert.Contains("fieldOfView=45", s.Run("scroll " + Bg + "10", Cam));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void PitchStaysWithin90DegreesAndFieldOfViewWithin1To180()
        {
            using (var s = new Session())
            {
                Assert.Contains("rotation=(270.000, 180.000, 0.000)", s.Run("drag " + Bg + "0 1000", Cam));
                Assert.Contains("rotation=(90.000, 180.000, 0.000)", s.Run("drag " + Bg + "0 -2000", Cam));
                Assert.Contains("fieldOfView=1 ", s.Run("scroll " + Bg + "100", Cam));
                Assert.Contains("fieldOfView=180 ", s.Run("scroll " + Bg + "-200", Cam));
            }
        }

        [Fact]
        public void CameraSlotsSaveRecallResetAndPersist()
        {
            string data = Session.NewFolder();
            using (var s = new Session(data))
            {
                s.Run(Menu, "click Canvas/Config/CameraPositions", "wait 0.05");
                var slots = Player.Host.Find("Canvas/CameraPositions").GetComponentsInChildren<Button>();
                for (int i = 0; i < 10; i++) Assert.Equal((i + 1).ToString(), slots[i + 2].GetComponentInChildren<Text>().text);
                Assert.Contains("interactable=False", s.Show(Slot));
                Assert.Contains("(0.000, 1.000, 0.000, 1.000)\n  Button: interactable=True", s.Run("click Canvas/CameraPositions/Save", "show " + Slot));
                s.Run("scroll " + Bg + "10", "click " + Slot);
                Assert.Contains("(1.000, 1.000, 1.000, 1.000)\n  Button: interactable=True", s.Show(Slot));
                Assert.Contains("fieldOfView=60", s.Run("click Canvas/CameraPositions/Reset", Cam));
                Assert.Contains("fieldOfView=45", s.Run("click " + Slot, Cam));
            }
            using (var s = new Session(data))
            {
                Assert.Contains("fieldOfView=45", s.Run(Menu, "click Canvas/Config/CameraPositions", "wait 0.05", "click " + Slot, Cam));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void BackgroundColourBySliderOrFieldIsClampedAndRestored()
        {
            string data = Session.NewFolder(), colour = "background=RGBA(0.502, 1.000, 0.000, 1.000)";
            using (var s = new Session(data))
            {
                s.Run(Menu, "click Canvas/Config/Color", "slider Canvas/Color/Red/Slider 128.7", "input Canvas/Color/Green/Field 300", "input Canvas/Color/Blue/Field");
                Assert.Contains("text=\"128\"", s.Show("Canvas/Color/Red/Field"));
                Assert.Contains("text=\"255\"", s.Show("Canvas/Color/Green/Field"));
                Assert.Contains("text=\"0\"", s.Show("Canvas/Color/Blue/Field"));
                Assert.Contains(colour, s.Run(Cam));
            }
            using (var s = new Session(data))
            {
                Assert.Contains(colour, s.Run(Cam));
                Assert.Contains("value=255", s.Run(Menu, "click Canvas/Config/Color", "show Canvas/Color/Green/Slider"));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void LightingFollowsTheSlidersIsRestoredAndLeftAloneInAnExternalScene()
        {
            string data = Session.NewFolder(), sun = "rotation=(20.000, 90.000, 0.000) scale=(1.000, 1.000, 1.000)\n  Light: intensity=1.5";
            using (var s = new Session(data))
            {
                s.Run(Menu, "click Canvas/Config/Lighting");
                Assert.Contains("value=330", s.Show("Canvas/Lighting/SunYaw"));
                s.Run("slider Canvas/Lighting/SunYaw 90", "slider Canvas/Lighting/SunPitch 20", "slider Canvas/Lighting/SunIntensity 1.5", "slider Canvas/Lighting/Ambient 0.5");
                Assert.Contains(sun, s.Show("Sun"));
            }
            using (var s = new Session(data))
            {
                Assert.Contains(sun, s.Show("Sun"));
                Assert.Equal(0.5f, RenderSettings.ambientLight.g, 3);
            }
            LoadAvatar.isExternalScene = true;
            try
            {
                var s = new Session(data);
                Assert.Contains("active=False position=(0.000, 0.000, 0.000) rotation=(50.000, 330.000", s.Show("Sun"));
                // The Lighting entry is greyed out, so the switched-off sun's values are not saved.
                s.Run(Menu, "click Canvas/Config/Lighting");
                Assert.Contains("active=False", s.Show("Canvas/Lighting"));
                s.Dispose();
                Assert.Equal(90f, Saved(s).lightingInfo.sunYaw, 3);
            }
            finally
            {
                LoadAvatar.isExternalScene = false;
            }
        }
    }
}
