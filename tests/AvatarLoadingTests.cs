/*
 * Starts Sessions and inspects the resulting objects to check avatar loading. It covers a VRM set
 * up under AvatarContainer with IK, look-at, twist relaxers and lip sync, an .avatar bundle,
 * failed loads, returning to the title, quitting, and added scene files. Host.Find looks objects
 * up by hierarchy path. LoadAvatar exposes the loaded avatar through static fields, which the
 * return to the title must clear. The external-scene test sets a static flag before its Session
 * starts and resets it in finally.
 */
using System.IO;
using System.Linq;
using Player;
using RootMotion.FinalIK;
using UnityEngine;
using VRM;
using Xunit;

namespace Tests
{
    public class AvatarLoadingTests
    {
        static T Get<T>(string path) where T : Component
        {
            return Host.Find(path).GetComponent<T>();
        }

        [Fact]
        public void VrmAvatarIsSetUpUnderTheContainer()
        {
            using (var s = new Session())
            {
                s.Run("wait 0.1");
                var ik = LoadAvatar.avatarIk;
                Assert.Equal("AvatarContainer", ik.transform.parent.name);
                // The IK is configured (foot distance 0.15, no leg bend toward targets) but left
                // disabled.
                Assert.Equal(0.15f, ik.solver.locomotion.footDistance);
                Assert.Equal(0f, ik.solver.leftLeg.bendToTargetWeight);
                Assert.False(ik.enabled);
                var look = ik.GetComponent<VRMLookAtHead>();
                Assert.Same(Object.FindObjectOfType<EyeManagement>().transform, look.Target);
                Assert.Equal(VRM.UpdateType.LateUpdate, look.UpdateType);
                // Each forearm gets a TwistRelaxer. On the left one, the child is the left hand
                // and the weight is 0.5.
                var twist = ik.references.leftForearm.GetComponent<TwistRelaxer>();
                Assert.Same(ik.references.leftHand, twist.child);
                Assert.Equal(0.5f, twist.weight);
                Assert.NotNull(ik.references.rightForearm.GetComponent<TwistRelaxer>());
                Assert.Same(ik.GetComponent<VRMBlendShapeProxy>(), Object.FindObjectOfType<ExpressionLipSync>().blendShapeProxy);
                var body = ik.GetComponentInChildren<SkinnedMeshRenderer>();
                Assert.True(body.enabled && body.updateWhenOffscreen);
                // 95 is the muscle count of a Unity humanoid, so the saved clip holds one value
                // per muscle.
                Assert.Equal(95, Object.FindObjectOfType<LoadAvatar>().clipToSave.muscles.Length);
            }
        }

        [Fact]
        public void BundleAvatarGetsExpressionsTwistAndLipSyncFromItsInfo()
        {
            string dir = Session.NewFolder();
            string bundle = Path.Combine(dir, "model.avatar");
            // This is a copy of the test VRM under an .avatar name; the avatar object takes the
            // file's base name, model.
            File.Copy(Session.DataFile("avatar.vrm"), bundle);
            using (var s = new Session(avatar: bundle))
            {
                s.Run("wait 0.1");
                var ik = LoadAvatar.avatarIk;
                Assert.Equal("model", ik.name);
                Assert.Same(Object.FindObjectOfType<EyeManagement>().transform, ik.GetComponent<EyeTrack>().target);
                Assert.Same(ik.references.rightHand, ik.references.rightForearm.GetComponent<TwistRelaxer>().child);
                var proxy = ik.GetComponent<VRMBlendShapeProxy>();
                var smile = proxy.BlendShapeAvatar.Clips.Single(c => c.BlendShapeName == "Smile");
                // The Smile clip drives blend shape 6 alone.
                Assert.Equal(new[] { 6 }, smile.Values.Select(v => v.Index));
                var lipSync = Object.FindObjectOfType<ExpressionLipSync>();
                Assert.Same(proxy, lipSync.blendShapeProxy);
                // In OVRLipSync's viseme order, index 10 is aa, and it maps to the A clip.
                Assert.Equal(BlendShapeKey.CreateUnknown("A"), lipSync.visemeKeys[10]);
                proxy.SetValue(BlendShapeKey.CreateUnknown("Smile"), 1);
                // Smile at 1 shows on the mesh as Fcl_ALL_Joy=100.
                Assert.Contains("Fcl_ALL_Joy=100", s.Show("AvatarContainer/model/Body"));
                // The bundle is freed, so the same avatar loads again after a return to the title.
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/ReturnTitle", "open " + bundle, "wait 0.1");
                Assert.NotNull(Host.Find("AvatarContainer/model"));
            }
        }

        [Fact]
        public void FailedLoadReturnsToTitleAndOpenTriesAgain()
        {
            string dir = Session.NewFolder();
            File.WriteAllText(Path.Combine(dir, "bad.vrm"), "not a model");
            File.WriteAllText(Path.Combine(dir, "empty.avatar"), "not a model");
            using (var s = new Session(avatar: Path.Combine(dir, "bad.vrm")))
            {
                // A file that is not glTF binary fails while the Session starts and leaves the
                // host at the title.
                Assert.Contains("not a GLB", s.Errors());
                Assert.True(s.Host.AtTitle);
                // Run returns the output of its commands, where each load error appears; every
                // failure keeps the title.
                Assert.Contains("Not found", s.Run("open " + Path.Combine(dir, "missing.avatar"), "wait 0.1"));
                Assert.True(s.Host.AtTitle);
                Assert.Contains("IndexOutOfRange", s.Run("open " + Path.Combine(dir, "empty.avatar"), "wait 0.1"));
                Assert.True(s.Host.AtTitle);
                // A valid file opened afterwards still loads.
                s.Run("open " + Session.DataFile("avatar.vrm"), "wait 0.1");
                Assert.False(s.Host.AtTitle);
                Assert.NotNull(Host.Find("AvatarContainer/avatar"));
            }
        }

        [Fact]
        public void ReturnTitleClearsStateAndQuitAsksFirst()
        {
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "click Canvas/Config/ReturnTitle");
                Assert.True(s.Host.AtTitle);
                Assert.Equal("", s.Errors());
                Assert.Null(LoadAvatar.avatarFilePath);
                Assert.Null(LoadAvatar.avatarIk);
                s.Run("open " + Session.DataFile("avatar.vrm"), "quit");
                // "quit" alone does not end the run; it shows the prompt, and only the prompt's
                // Quit button sets Host.Quit.
                Assert.False(s.Host.Quit);
                Assert.Contains("active=True", s.Show("QuitPrompt/Prompt"));
                s.Run("click QuitPrompt/Prompt/Quit");
                Assert.True(s.Host.Quit);
            }
        }

        [Fact]
        public void SceneBundleIsAddedAndCancelDoesNothing()
        {
            string scene = Path.Combine(Session.NewFolder(), "stage.trscene");
            File.WriteAllText(scene, "Stage\n");
            using (var s = new Session())
            {
                s.Run("click Canvas/ConfigOn", "file -", "click Canvas/Config/LoadScene");
                Assert.Null(Host.Find("Stage"));
                s.Run("file " + scene, "click Canvas/Config/LoadScene");
                // The scene's single line, Stage, becomes an object named Stage, and the avatar
                // stays loaded.
                Assert.NotNull(Host.Find("Stage"));
                Assert.NotNull(Host.Find("AvatarContainer/avatar"));
                s.Run("file " + scene, "click Canvas/Config/LoadScene");
                // Loading the same file again adds a second object named Stage#2.
                Assert.NotNull(Host.Find("Stage#2"));
            }
        }

        [Fact]
        public void ExternalSceneTurnsOffSunAndGreysOutControls()
        {
            // This is set before the Session is built, so its start sees an external scene.
            LoadAvatar.isExternalScene = true;
            try
            {
                // The using declaration disposes the session at the end of the try block, before
                // finally resets the flag.
                using var s = new Session();
                Assert.False(Host.Find("Sun").activeSelf);
                Assert.False(Host.Find("ReflectionProbe").activeSelf);
                Assert.Equal(CameraClearFlags.Color, Get<Camera>("Main Camera").clearFlags);
                Assert.False(Host.Find("Floor").activeSelf);
                Assert.False(Get<UnityEngine.UI.Button>("Canvas/Config/LoadScene").interactable);
                Assert.False(Host.Find("DebugTools").activeSelf);
            }
            finally
            {
                LoadAvatar.isExternalScene = false;
            }
        }
    }
}
