using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EyeTests
    {
        const string Eye = "AvatarContainer/avatar/Root/hips/spine/chest/upperChest/neck/head/leftEye";

        static Vector3 Target()
        {
            return Host.Find("EyeManagement").transform.position;
        }

        [Fact]
        public void LookAtPointFollowsEachModeAndTurnsTheEyes()
        {
            using (var s = new Session())
            {
                var head = LoadAvatar.avatarIk.references.head.position;
                s.Run("wait 0.1");
                Assert.Equal(head + Vector3.forward, Target());
                string rest = s.Show(Eye);
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Eyes", "click Canvas/Eyes/Modes/Camera");
                Assert.Equal(Camera.main.transform.position, Target());
                Assert.NotEqual(rest, s.Show(Eye));
                s.Run("click Canvas/Eyes/Modes/Mouse", "mouse 1280 720", "wait 0.1");
                Assert.Equal(Camera.main.transform.TransformPoint(new Vector3(1.5f, 1.5f, 1f)), Target());
                s.Run("click Canvas/Eyes/Modes/Point");
                Assert.Equal(new Vector3(0.5f, 1.5f, 1f), Target());
                Assert.Contains("rotation=(0.000, 2.952, 0.000)", s.Show(Eye));
            }
        }

        [Fact]
        public void TogglesKeepOneOnFollowTheModeAndShowThePoint()
        {
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Eyes", "toggle Canvas/Eyes/Modes/None off");
                Assert.Contains("isOn=True", s.Show("Canvas/Eyes/Modes/None"));
                Object.FindObjectOfType<EyeManagement>().eyeControl = EyeManagement.EyeControlType.Point;
                s.Run("wait 0.05");
                Assert.Contains("isOn=True", s.Show("Canvas/Eyes/Modes/Point"));
                Assert.Contains("isOn=False", s.Show("Canvas/Eyes/Modes/None"));
                Assert.True(Host.Find("Canvas/Eyes/EyePoint").activeSelf);
                s.Run("click Canvas/ConfigOn");
                Assert.False(Host.Find("Canvas/Eyes/EyePoint").activeSelf);
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/Eyes");
                Assert.True(Host.Find("Canvas/Eyes/EyePoint").activeSelf);
                s.Run("click Canvas/Eyes/Modes/Camera");
                Assert.False(Host.Find("Canvas/Eyes/EyePoint").activeSelf);
            }
        }
    }
}
