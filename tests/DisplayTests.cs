/*
 * Checks display settings through Sessions: cubemap size and the 360 view, a CameraSubstitute from
 * a scene file, window size, frame-rate limit and FPS readout, and the Help link and menu closing.
 * Values are read both from UI text via Show and from Unity statics such as Screen and
 * Application. The cubemap test restarts on the same data folder to show the size was saved.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DisplayTests
    {
        [Fact]
        public void CubemapSizeIsKeptAnd360ViewTogglesItsTextures()
        {
            var s = new Session();
            // Cubemap option 2 gives a cube size of 2048, and the 360 view's texture is as wide as
            // the screen.
            s.Run("click Canvas/ConfigOn", "click Canvas/Config/Display", "dropdown Canvas/Display/Cubemap 2", "click Canvas/Display/360");
            var toTexture = Host.Find("Main Camera").GetComponent<CameraToTexture>();
            Assert.Equal(2048, toTexture.cubeDimension);
            Assert.Equal(Screen.width, toTexture.threeSixtyTexture.width);
            s.Run("click Canvas/Display/360");
            // Dispose is called by hand because s is reused. s.Data is read from the ended session
            // before the new one is assigned to s.
            s.Dispose();
            using (s = new Session(s.Data))
            {
                Assert.Equal(2048, Host.Find("Main Camera").GetComponent<CameraToTexture>().cubeDimension);
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Display");
                Assert.Contains("value=2", s.Show("Canvas/Display/Cubemap"));
            }
        }

        [Fact]
        public void CameraSubstituteInASceneDrivesTheMainCamera()
        {
            string scene = Path.Combine(Session.NewFolder(), "film.trscene");
            // The scene line gives a CameraSubstitute a field of view and a position, and the main
            // camera takes both after loading.
            File.WriteAllText(scene, "Film CameraSubstitute fieldOfView=40 x=1 y=2 z=3\n");
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "file " + scene, "click Canvas/Config/LoadScene", "wait 0.1");
                Assert.Contains("position=(1.000, 2.000, 3.000)", s.Show("Main Camera"));
                Assert.Contains("fieldOfView=40", s.Show("Main Camera"));
            }
        }

        [Fact]
        public void WindowSizeFramerateLimitAndFpsDisplay()
        {
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Display", "input Canvas/Display/Width 800", "input Canvas/Display/Height 600", "click Canvas/Display/Resize");
                Assert.Equal(800, Screen.width);
                Assert.Equal(600, Screen.height);
                s.Run("input Canvas/Display/Framerate 30", "toggle Canvas/Display/Limit on");
                Assert.Equal(30, Application.targetFrameRate);
                // A negative frame rate is shown as 0.
                s.Run("input Canvas/Display/Framerate -5");
                Assert.Contains("text=\"0\"", s.Show("Canvas/Display/Framerate"));
                s.Run("toggle Canvas/Display/Limit off", "wait 0.6");
                // Turning the limit off sets targetFrameRate to -1, Unity's value for no limit.
                // The FPS field reads 60 after 0.6 s.
                Assert.Equal(-1, Application.targetFrameRate);
                Assert.Contains("text=\"60\"", s.Show("Canvas/Display/FPS"));
                // Screen is static, so this sets the size back to 1280×720 rather than leaving
                // 800×600 for later tests.
                Screen.SetResolution(1280, 720, false);
            }
        }

        [Fact]
        public void LinkPrintsItsUrlAndClosingTheMenuClosesEveryPanel()
        {
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Display");
                Assert.Contains("OpenURL https://example.org/help", s.Run("click Canvas/Display/Help"));
                // Clicking ConfigOn to close the menu hides every open panel, here Display and
                // Color.
                s.Run("click Canvas/Config/Color", "click Canvas/ConfigOn");
                Assert.False(Host.Find("Canvas/Display").activeSelf);
                Assert.False(Host.Find("Canvas/Color").activeSelf);
            }
        }
    }
}
