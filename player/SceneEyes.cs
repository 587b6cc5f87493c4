using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// Eye control: the mode toggles of the eye panel (built with its blink part) get their
        /// EyeToggles; the eye point stands ahead of the avatar, shown by the Point toggle; MouseFollow hangs a metre in front
        /// of the main camera.
        /// </summary>
        static partial void BuildEyes()
        {
            var panel = canvas.Find("Eyes").GetComponent<EyePanel>();
            var manager = panel.eyeManagement;
            panel.eyePoint.transform.position = new Vector3(0.5f, 1.5f, 1f);
            manager.eyePoint = panel.eyePoint.transform;
            var rig = Go("MouseRig", camera.transform);
            rig.transform.localPosition = new Vector3(0, 0, 1);
            var follow = Go("MouseFollow", rig.transform, typeof(MouseFollow));
            Get<MouseFollow>(follow).mouseCamera = camera;
            manager.mouseFollow = follow.transform;
            for (int i = 0; i < panel.toggles.Length; i++)
            {
                var eyeToggle = panel.toggles[i].gameObject.AddComponent<EyeToggle>();
                eyeToggle.typeToSet = (EyeManagement.EyeControlType)i;
                eyeToggle.eyeManagement = manager;
                panel.toggles[i].onValueChanged.AddListener(eyeToggle.ValueChanged);
            }
            // The eye point shows while Point is the chosen mode (and the panel open).
            panel.toggles[(int)EyeManagement.EyeControlType.Point].onValueChanged.AddListener(panel.eyePoint.SetActive);
        }
    }
}
