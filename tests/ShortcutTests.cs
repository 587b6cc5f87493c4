/*
 * Drives the player through Session command strings to check keyboard and hand-button shortcuts.
 * Shortcuts() opens the shortcut list. Each test then clicks rows found by Row, presses keys or VR
 * buttons, and asserts on the text that Show and Run return. Two tests dispose one session and
 * start a second on the same data folder, so they check what config.dat keeps between runs. Most
 * tests end by expecting Errors() to be empty.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShortcutTests
    {
        /// <summary>
        /// These are command fragments shared by the tests. Open ends in a slash so a panel name
        /// can be appended. Zoom scrolls the background, which the tests expect to move the field
        /// of view away from 60.
        /// </summary>
        const string Open = "click Canvas/Config/", List = "Canvas/Shortcuts/List", Assign = "Canvas/AssignBackground", Cam = "show Main Camera", Av = "AvatarContainer/avatar", Face = "show " + Av + "/Body", Zoom = "scroll Canvas/Background 10";

        /// <summary>
        /// A null argument starts on a fresh folder, while passing the Data of a disposed session
        /// reloads the shortcuts it saved.
        /// </summary>
        static Session Shortcuts(string data = null)
        {
            var s = new Session(data);
            s.Run("click Canvas/ConfigOn", Open + "Shortcuts", "wait 0.05");
            return s;
        }

        // The row whose text starts with the label: "label: binding".
        static string Row(string label)
        {
            var texts = Host.Find(List).GetComponentsInChildren<Text>().Select(t => t.text).ToList();
            // The suffix is the label's 1-based position among every Text under the list. A label
            // found at index 2 gives "Row(Clone)#3", and a missing label makes FindIndex return
            // -1, giving "#0".
            return List + "/Row(Clone)#" + (texts.FindIndex(t => t.StartsWith(label + ":")) + 1);
        }

        static string Text(Session s, string label) => s.Show(Row(label) + "/Text");

        [Fact]
        public void ApplicationKeysRunTheirActionsButNotWhileAFieldIsSelected()
        {
            using (var s = Shortcuts())
            {
                // P is first pressed right after the delay field was pressed, so playback must
                // stay off. Pressing ConfigOn then moves the selection away before P is tried
                // again.
                s.Run("file " + Session.DataFile("tone.ogg"), "click Canvas/Config/Audio", "toggle Canvas/Audio/Source/FileToggle on", "click Canvas/Audio/FilePanel/Load", "wait 0.1", "press Canvas/Audio/Delay Left", "key P");
                Assert.Contains("isPlaying=False", s.Show("Audio"));
                s.Run("press Canvas/ConfigOn Left", "key P");
                Assert.Contains("isPlaying=True", s.Show("Audio"));
                s.Run("key S", "key R");
                Assert.Contains("isPlaying=False", s.Show("Audio"));
                Assert.Contains("color=RGBA(1.000, 0.000, 0.000", s.Show("Canvas/Motion/Record"));
                s.Run("key T", "key C");
                Assert.Contains("color=RGBA(1.000, 1.000, 1.000", s.Show("Canvas/Motion/Record"));
                Assert.Contains("weight=1", s.Show(Av));
                // A camera position is saved to a slot and the zoom changes the view, so Alpha1
                // must bring back the saved field of view of 60.
                s.Run(Open + "CameraPositions", "wait 0.05", "click Canvas/CameraPositions/Save", "click Canvas/CameraPositions/Slot(Clone)", Zoom, "key Alpha1");
                Assert.Contains("fieldOfView=60", s.Run(Cam));
                Assert.Equal("Play/Pause audio: P", s.Run("show " + List + "/Row(Clone)/Text").Split('"')[1]);
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void PickedShortcutTakesTheNextKeyOrHandButtonIsSavedAndReadBack()
        {
            string data;
            using (var s = Shortcuts())
            {
                // Shortcuts are off while assigning: C binds instead of calibrating.
                s.Run("click " + Row("Eye control None"), "key C");
                Assert.Contains("weight=0", s.Show(Av));
                // Escape cancels the Calibrate assignment, which the reload reads back as "None".
                // A button from the Any source keeps the assign panel open; only the right-hand
                // press binds and closes it.
                s.Run("click " + Row("Calibrate"), "key Escape", "click " + Row("Eye control Camera"), "vrbutton Any 2");
                Assert.Contains("active=True", s.Show(Assign));
                s.Run("vrbutton RightHand 2", "wait 0");
                Assert.Contains("active=False", s.Show(Assign));
                Assert.Contains("Eye control Camera: RightHand Expression2", Text(s, "Eye control Camera"));
                Assert.Contains("\"id\":\"Eye control Camera\",\"key\":{\"vrAction\":2,\"vrSource\":2", File.ReadAllText(Path.Combine(s.Data, "config.dat")));
                data = s.Data;
            }
            using (var s = Shortcuts(data))
            {
                Assert.Contains("Calibrate: None", Text(s, "Calibrate"));
                Assert.Contains("Eye control None: C", Text(s, "Eye control None"));
                // The left-hand press and key C give the same eye position and only the right-hand
                // press moves it, so the two hands' buttons are told apart. weight=0 shows C no
                // longer calibrates.
                Assert.Contains("position=(0.000, 1.500, 1.000)", s.Run("vrbutton LeftHand 2", "show EyeManagement"));
                Assert.Contains("position=(0.000, 1.200, 2.500)", s.Run("vrbutton RightHand 2", "show EyeManagement"));
                Assert.Contains("position=(0.000, 1.500, 1.000)", s.Run("key C", "show EyeManagement"));
                Assert.Contains("weight=0", s.Show(Av));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void ExpressionsButVisemesAndGesturesButTheDefaultGetRowsAndToggledOnesFade()
        {
            string data = Session.NewFolder();
            File.WriteAllText(Path.Combine(data, "config.dat"), "{\"shortcuts\":[{\"type\":1,\"id\":\"Smile\",\"key\":{\"keyboardKey\":107},\"changeTime\":0.1,\"toggle\":true}]}");
            using (var s = Shortcuts(data))
            {
                string ed = "Canvas/GestureEditor/";
                s.Run(Open + "Hands", "input " + ed + "Name Open", "toggle " + ed + "Default on", "click " + ed + "Add", "input " + ed + "Name Fist", "click " + ed + "Add", "wait 0");
                // The first 22 texts are skipped so the comparison starts at Blink. Open, marked
                // as default, gets no row, while Fist gets one row per hand.
                string rows = string.Join("|", Host.Find(List).GetComponentsInChildren<Text>().Select(t => t.text).Skip(22));
                Assert.Equal("Blink: None|Smile: K|Fist[Left]: None|Fist[Right]: None|Reset camera: None", rows);
                // With toggle on, one K press fades the expression in over the change time: part
                // way just after the press, 100 after 0.2 seconds. A second press fades it back to
                // 0.
                Assert.Contains("Fcl_ALL_Joy=33.33", s.Run("key K", Face));
                Assert.Contains("Fcl_ALL_Joy=100", s.Run("wait 0.2", Face));
                Assert.Contains("Fcl_ALL_Joy=0", s.Run("key K", "wait 0.2", Face));
            }
        }

        [Fact]
        public void SceneButtonIsOnLayer10AndFiresByPinchOrItsBoundKey()
        {
            string data;
            using (var s = Shortcuts())
            {
                Assert.Equal(10, Host.Find("SceneButton/PlayButton(Clone)").layer);
                Assert.Contains("fieldOfView=45", s.Run(Zoom, Cam));
                Assert.Contains("fieldOfView=60", s.Run("hover SceneButton right", "pinch right", "wait 0", Cam));
                s.Run("click " + Row("Reset camera"), "key B");
                data = s.Data;
            }
            using (var s = Shortcuts(data))
            {
                Assert.Contains("fieldOfView=60", s.Run(Zoom, "key B", Cam));
                Assert.Equal("", s.Errors());
            }
        }
    }
}
