// Stand-in for SteamVR's SteamVR_Events: DeviceConnected when the runtime reports a device,
// RenderModelLoaded when a SteamVR_RenderModel has built its model.
using UnityEngine.Events;

namespace Valve.VR
{
    public static class SteamVR_Events
    {
        public class Event<T0, T1> : UnityEvent<T0, T1>
        {
        }

        public static Event<int, bool> DeviceConnected = new Event<int, bool>();
        public static Event<SteamVR_RenderModel, bool> RenderModelLoaded = new Event<SteamVR_RenderModel, bool>();
    }
}
