using UnityEngine;
using Valve.VR.InteractionSystem;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// VR: VRInitialize, which holds the tracking space back until XR runs; the desktop monitor
        /// (a short pinch on it shows its screen and lock switch) whose lock switch is a virtual
        /// button that locks and unlocks the screen.
        /// </summary>
        static partial void BuildVR()
        {
            Get<VRInitialize>(Go("VRInitialize", null, typeof(VRInitialize))).activateOnInit = new[] { ConfigSaver.instance.sizeScaler.gameObject };

            var monitor = Go("DesktopMonitor", null, typeof(MeshRenderer), typeof(Interactable), typeof(DesktopControl));
            var control = Get<DesktopControl>(monitor);
            control.meshRenderer = Get<MeshRenderer>(monitor);
            control.meshRenderer.material = new Material(Shader.Find("Standard")) { name = "MonitorOff" };
            control.activeMaterial = new Material(Shader.Find("Standard")) { name = "MonitorOn" };
            control.monitorContainer = Go("Screen", monitor.transform, typeof(DesktopRaycast));
            control.monitorContainer.SetActive(false);
            // Locked at the start: the switch's first trigger unlocks.
            Get<DesktopRaycast>(control.monitorContainer).enabled = false;

            var switchGo = Go("LockSwitch", monitor.transform, typeof(MeshRenderer), typeof(LockSwitch), typeof(VirtualButton));
            var lockSwitch = Get<LockSwitch>(switchGo);
            lockSwitch.meshRenderer = Get<MeshRenderer>(switchGo);
            lockSwitch.meshRenderer.material = new Material(Shader.Find("Standard")) { name = "Locked" };
            lockSwitch.activeMaterial = new Material(Shader.Find("Standard")) { name = "Unlocked" };
            var button = Get<VirtualButton>(switchGo);
            button.onTrigger = new UnityEngine.Events.UnityEvent();
            button.onTrigger.AddListener(lockSwitch.Trigger);
        }
    }
}
