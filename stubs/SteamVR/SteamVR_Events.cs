// Stand-in for SteamVR's SteamVR_Events: named events listeners subscribe to (DeviceConnected when the
// runtime reports a device, RenderModelLoaded when a SteamVR_RenderModel has built its model).
using UnityEngine.Events;

namespace Valve.VR
{
    public static class SteamVR_Events
    {
        public class Event<T0, T1> : UnityEvent<T0, T1>
        {
            public void Listen(UnityAction<T0, T1> action)
            {
                AddListener(action);
            }

            public void Remove(UnityAction<T0, T1> action)
            {
                RemoveListener(action);
            }

            public void Send(T0 arg0, T1 arg1)
            {
                Invoke(arg0, arg1);
            }
        }

        public static Event<int, bool> DeviceConnected = new Event<int, bool>();

        public static Event<SteamVR_RenderModel, bool> RenderModelLoaded = new Event<SteamVR_RenderModel, bool>();
    }
}
