/*
 * Covers VR start-up and the desktop monitor. Player runs the built player as a separate dotnet
 * process and returns all it prints, so the settings handed to the OpenVR plugin can be checked.
 * The other tests use in-process Sessions and pinches to show, hide, lock and unlock the monitor,
 * once with VR rendering off.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class VRTests
    {
        const string Monitor = "DesktopMonitor", Lock = Monitor + "/LockSwitch", Screen = Monitor + "/Screen";

        // The player in its own process, so what the native plugin prints is read too.
        static string Player(string options)
        {
            // options is appended directly after the folder, so it must begin with a space, as "
            // --no-vr-rendering" does. The avatar path comes last.
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll") + " --data " + Session.NewFolder() + options + " " + Session.DataFile("avatar.vrm"))
                { RedirectStandardInput = true, RedirectStandardOutput = true };
            using var p = Process.Start(start);
            // Standard input is closed before reading, and ReadToEnd returns only once the process
            // closes its output.
            p.StandardInput.Close();
            return p.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void VRStartHandsTheSettingsToThePluginAndStartsXR()
        {
            string vr = Player("");
            // The default run expects initializationType=1; the --no-vr-rendering run expects 2
            // with the same mirror view mode.
            Assert.Contains("XRSDKOpenVR: stereoRenderingMode=1 initializationType=1 mirrorViewMode=2 editorAppKey=application.generated.unity.player.", vr);
            Assert.Contains(".exe actionManifestPath=StreamingAssets/SteamVR/actions.json applicationName=Player", vr);
            Assert.Contains("initializationType=2 mirrorViewMode=2", Player(" --no-vr-rendering"));
            // These are set to other values first, so the session below must itself set vSync to 0
            // and the frame rate to 60.
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
            new Session().Dispose();
            // OnDisable stopped XR, so the next start initialises a fresh loader.
            using var s = new Session();
            Assert.Contains("active=True", s.Show("TrackingSpace"));
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.DoesNotContain("Warning", string.Join("\n", s.Log));
        }

        [Fact]
        public void AShortPinchOnTheMonitorShowsAndHidesItAndTheSwitchLocksAndUnlocks()
        {
            using var s = new Session();
            // Each hover and pinch toggles something. On the monitor it shows or hides the screen
            // and switch; on the switch it turns desktop raycasting on or off.
            s.Run("hover " + Monitor + " right", "pinch right", "wait 0.1");
            Assert.Contains("active=True", s.Show(Screen));
            Assert.Contains("active=True", s.Show(Lock));
            Assert.Contains("material=MonitorOn", s.Show(Monitor));
            s.Run("hover " + Lock + " right", "pinch right", "wait 0.1");
            Assert.Contains("DesktopRaycast: enabled=True", s.Show(Screen));
            Assert.Contains("material=Unlocked", s.Show(Lock));
            s.Run("pinch right", "wait 0.1");
            Assert.Contains("DesktopRaycast: enabled=False", s.Show(Screen));
            Assert.Contains("material=Locked", s.Show(Lock));
            s.Run("hover " + Monitor + " right", "pinch right", "wait 0.1");
            Assert.Contains("active=False", s.Show(Screen));
            Assert.Contains("active=False", s.Show(Lock));
            Assert.Contains("material=MonitorOff", s.Show(Monitor));
            Assert.Equal("", s.Errors());
        }

        [Fact]
        public void WithoutVRRenderingTheSwitchIsNoButtonAndAPinchOnItReachesTheMonitor()
        {
            // VRRendering is static, so the finally block restores it for any test that runs
            // afterwards.
            VRInitialize.VRRendering = false;
            try
            {
                using var s = new Session();
                // The second pinch aims at the switch, but the switch has no Interactable, so the
                // pinch turns the monitor off again.
                s.Run("hover " + Monitor + " right", "pinch right", "wait 0.1", "hover " + Lock + " right", "pinch right", "wait 0.1");
                Assert.DoesNotContain("Interactable", s.Show(Lock));
                Assert.Contains("DesktopRaycast: enabled=False", s.Show(Screen));
                Assert.Contains("active=False", s.Show(Screen));
            }
            finally
            {
                VRInitialize.VRRendering = true;
            }
        }
    }
}
