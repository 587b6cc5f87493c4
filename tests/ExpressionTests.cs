/*
 * Checks expression sliders, the blend-shape editor, saved expressions with their key shortcuts,
 * and the blink settings. Each test drives a Session and reads weights back from the avatar mesh.
 * Rows are reached by child index, and sliders are set directly, followed by a wait of 0.
 * WithConfig writes config.dat into a fresh folder before starting, so a test can begin from given
 * settings. A new Session on an earlier Data folder checks what was saved.
 */
using System.IO;
using System.Linq;
using Player;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Lip sync sets the vowel clips each frame, so these use Blink and Smile (rows 5, 6).
    public class ExpressionTests
    {
        /// <summary>
        /// Open prefixes buttons of the config menu; In and Click prefix fields and buttons of the
        /// editor form.
        /// </summary>
        const string Body = "AvatarContainer/avatar/Body", Form = "Canvas/ExpressionEditor/Form/", Open = "click Canvas/Config/";
        const string In = "input " + Form, Click = "click " + Form;
        const string Clips = "Canvas/Expressions/Container", Shapes = "Canvas/ExpressionEditor/BlendShapes/Container";
        /// <summary>
        /// Row is the first instantiated expression button; Unity names instantiated copies with a
        /// (Clone) suffix.
        /// </summary>
        const string List = "Canvas/ExpressionEditor/List", Row = List + "/ExpressionButton(Clone)";

        static Session WithConfig(string json)
        {
            string data = Session.NewFolder();
            File.WriteAllText(Path.Combine(data, "config.dat"), json);
            return new Session(data);
        }

        // The slider command, on a row no path names alone.
        static Slider At(string list, int i) => Host.Find(list).transform.GetChild(i).GetComponentInChildren<Slider>();

        static void Move(Session s, string list, int i, float v)
        {
            At(list, i).value = v;
            s.Run("wait 0");
        }

        static void Menu(Session s, string panel) => s.Run("click Canvas/ConfigOn", Open + panel, "wait 0.05");

        /// <summary>
        /// Joins every Text label under the list, in hierarchy order, with spaces.
        /// </summary>
        static string Names(string list) => string.Join(" ", Host.Find(list).GetComponentsInChildren<Text>().Select(t => t.text));

        static string Config(Session s) => File.ReadAllText(Path.Combine(s.Data, "config.dat"));

        [Fact]
        public void ExpressionSlidersOnePerClipSetTheProxyAndFollowIt()
        {
            // Blinking from the settings, eyes closed at once, drives Blink.
            using (var s = WithConfig("{\"blinkInfo\":{\"enabled\":true,\"closedDuration\":10}}"))
            {
                Menu(s, "Expressions");
                // Row 6 is Smile, and 0.5 on its slider shows on the mesh as Fcl_ALL_Joy=50, since
                // weights are shown on a 0–100 scale.
                Move(s, Clips, 6, 0.5f);
                Assert.Equal("A I U E O Blink Smile", Names(Clips));
                // The Blink slider at row 5 follows the proxy to 1 even though it was not moved.
                Assert.Equal(1f, At(Clips, 5).value);
                Assert.Contains("Fcl_EYE_Close=100 Fcl_ALL_Joy=50", s.Show(Body));
            }
        }

        [Fact]
        public void BlendShapeSlidersSetAndFollowTheMeshAndReset()
        {
            using (var s = new Session())
            {
                Menu(s, "ExpressionEditor");
                s.Run(Open + "Expressions", "wait 0.05");
                Assert.Equal("Fcl_MTH_A Fcl_MTH_I Fcl_MTH_U Fcl_MTH_E Fcl_MTH_O Fcl_EYE_Close Fcl_ALL_Joy", Names(Shapes));
                // Blend-shape sliders use the mesh's 0–100 scale, so 80 shows as Fcl_EYE_Close=80.
                Move(s, Shapes, 5, 80);
                Assert.Contains("Fcl_EYE_Close=80 ", s.Show(Body));
                Move(s, Clips, 6, 0.5f);
                // Shape sliders follow clips too: Smile at 0.5 puts the Fcl_ALL_Joy slider at 50.
                Assert.Equal(50f, At(Shapes, 6).value);
                s.Run("click Canvas/ExpressionEditor/BlendShapes/Reset");
                Assert.Contains("Fcl_EYE_Close=0 Fcl_ALL_Joy=0", s.Show(Body));
            }
        }

        [Fact]
        public void AddedExpressionFadesInWhileItsKeyIsHeld()
        {
            using (var s = new Session())
            {
                Menu(s, "ExpressionEditor");
                s.Run(In + "Name happy", In + "Time 0.5", Click + "Key");
                Move(s, Shapes, 6, 80);
                // After J, a second Key click and Escape, the key label must still read J.
                s.Run("key J", Click + "Key", "key Escape");
                Assert.Contains("text=\"J\"", s.Show(Form + "Key/Text"));
                s.Run(Click + "Add", "hold J", "wait 0.25");
                Assert.Equal("happy", Names(List));
                // 42.67 is 80 × (0.25 + 1/60) / 0.5, which matches one 1/60 s step more than the
                // wait.
                Assert.EndsWith("Fcl_ALL_Joy=42.67", s.Show(Body));
                s.Run("wait 0.5");
                Assert.EndsWith("Fcl_ALL_Joy=80", s.Show(Body));
                // Once J is released, the weight is back at 0 within 0.6 s.
                s.Run("release J", "wait 0.6");
                Assert.EndsWith("Fcl_ALL_Joy=0", s.Show(Body));
            }
        }

        [Fact]
        public void SavedExpressionsArePickedReplacedAndDeletedAfterARestart()
        {
            string data;
            using (var s = new Session())
            {
                data = s.Data;
                Menu(s, "ExpressionEditor");
                s.Run(In + "Name happy", In + "Time 0.5");
                Move(s, Shapes, 6, 80);
                s.Run(Click + "Add");
            }
            using (var s = new Session(data))
            {
                Menu(s, "ExpressionEditor");
                // Picking the saved row after a restart loads its time into the form and its
                // weights onto the mesh.
                s.Run("click " + Row, "wait 0.05");
                Assert.Contains("text=\"0.50\"", s.Show(Form + "Time"));
                Assert.EndsWith("Fcl_ALL_Joy=80", s.Show(Body));
                s.Run(In + "Name sad");
                Move(s, Shapes, 6, 30);
                s.Run(Click + "Replace");
                Assert.Contains("text=\"sad\"", s.Show(Row + "/Label"));
                // morphValues holds one weight per blend shape, seven here, with the replaced 30
                // in slot 6.
                Assert.Contains("\"morphValues\":[0,0,0,0,0,0,30]", Config(s));
                // Picking the row and then clicking the ExpressionEditor button again must leave
                // the mesh at 0 and the name field empty.
                s.Run("click " + Row, "wait 0.05", Open + "ExpressionEditor");
                Assert.EndsWith("Fcl_ALL_Joy=0", s.Show(Body));
                Assert.Contains("text=\"\"", s.Show(Form + "Name"));
                s.Run(Open + "ExpressionEditor", "click " + Row, "wait 0.05", Click + "Delete", "wait 0.05");
                // Delete removes the row and saves an empty expressions array.
                Assert.Equal(0, Host.Find(List).transform.childCount);
                Assert.Contains("\"expressions\":[]", Config(s));
                Assert.Equal("", s.Errors());
            }
        }

        [Fact]
        public void BlendShapeManagerAppliesAnExpressionShortcut()
        {
            // Shortcut type 1 for Smile on key code 107, KeyCode.K, the key held below, with a 0.5
            // s change time.
            using (var s = WithConfig("{\"shortcuts\":[{\"type\":1,\"id\":\"Smile\",\"key\":{\"keyboardKey\":107},\"changeTime\":0.5}]}"))
            {
                s.Run("hold K", "wait 0.25");
                // 53.33 = 100 × (0.25 + 1/60) / 0.5. After release and 0.1 s more, 53.33 − 100 ×
                // (0.1 + 1/60) / 0.5 = 30.
                Assert.EndsWith("Fcl_ALL_Joy=53.33", s.Show(Body));
                s.Run("release K", "wait 0.1");
                Assert.EndsWith("Fcl_ALL_Joy=30", s.Show(Body));
            }
        }

        [Fact]
        public void BlinkIsOffOnAFirstRunThenSetFromThePanelAndKept()
        {
            const string Eyes = "Canvas/Eyes/";
            string data;
            using (var s = new Session())
            {
                data = s.Data;
                Menu(s, "Eyes");
                // With no config, blinking starts off.
                Assert.Contains("Blinker: enabled=False", s.Show("AvatarContainer/avatar"));
                s.Run("toggle " + Eyes + "Blink on");
                Assert.Contains("\"blinkInfo\":{\"enabled\":true", Config(s));
                // Not a number or negative gives 0: no wait, no change time.
                s.Run("input " + Eyes + "Interval abc", "input " + Eyes + "ClosedDuration 0.5", "input " + Eyes + "ChangeTime -1", "wait 0.1");
                // With a zero interval and zero change time, the eyes are fully closed within 0.1
                // s.
                Assert.Contains("Fcl_EYE_Close=100", s.Show(Body));
            }
            using (var s = new Session(data))
            {
                Menu(s, "Eyes");
                // After the restart the blink toggle is on and both rejected inputs are stored as
                // 0.
                Assert.Contains("isOn=True", s.Show(Eyes + "Blink"));
                Assert.Contains("text=\"0\"", s.Show(Eyes + "Interval"));
                Assert.Contains("text=\"0\"", s.Show(Eyes + "ChangeTime"));
                Assert.Equal("", s.Errors());
            }
        }
    }
}
