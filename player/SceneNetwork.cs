/*
 * Creates a parentless SendReceiveManager and a Network panel whose SendReceivePanel holds it. Two
 * local helpers each build a control under the panel, bind its handler and return it: text fields
 * report when editing ends, toggles on each change. The address and port fields and the sync
 * toggles are stored on the panel. Send and Receive start off and are not stored.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The network sender/receiver and its panel: address and ports, send and receive, and
        /// what is synced (blend shapes, root, hips, bone groups).
        /// </summary>
        static partial void BuildNetwork()
        {
            var go = Panel("Network");
            var t = go.transform;
            var panel = go.AddComponent<SendReceivePanel>();
            panel.manager = Get<SendReceiveManager>(Go("SendReceiveManager", null, typeof(SendReceiveManager)));
            // Both helpers capture t, so every control lands on the panel in the order of the
            // calls below.
            InputField Field(string name, UnityAction<string> handler)
            {
                var field = MakeField(t, name, "");
                field.onEndEdit.AddListener(handler);
                return field;
            }
            Toggle Box(string name, bool on, UnityAction<bool> handler)
            {
                var toggle = MakeToggle(t, name, on);
                toggle.onValueChanged.AddListener(handler);
                return toggle;
            }
            panel.sendAddress = Field("SendAddress", panel.SetSendAddress);
            panel.sendPort = Field("SendPort", panel.SetSendPort);
            // The panel learns of Send and Receive only through ToggleSend and ToggleReceive.
            Box("Send", false, panel.ToggleSend);
            panel.receivePort = Field("ReceivePort", panel.SetReceivePort);
            Box("Receive", false, panel.ToggleReceive);
            // These toggles start on, but their listeners are added only afterwards, so no handler
            // runs while the panel is being built.
            panel.blendshapeSyncToggle = Box("BlendshapeSync", true, panel.ToggleBlendshapeSync);
            panel.rootSyncToggle = Box("RootSync", true, panel.ToggleRootSync);
            panel.hipsSyncToggle = Box("HipsSync", true, panel.ToggleHipsSync);
            panel.headBoneToggle = Box("Head", true, panel.ToggleHeadBones);
            panel.upperBodyBoneToggle = Box("UpperBody", true, panel.ToggleUpperBodyBones);
            panel.fingersBoneToggle = Box("Fingers", true, panel.ToggleFingersBones);
            panel.lowerBodyBoneToggle = Box("LowerBody", true, panel.ToggleLowerBodyBones);
            panel.eyesBoneToggle = Box("Eyes", true, panel.ToggleEyesBones);
        }
    }
}
