// Stand-in for SteamVR's SteamVR_TrackedObject: follows its device's position each frame and
// announces a changed index with SendMessage("SetDeviceIndex", index).
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_TrackedObject : MonoBehaviour
    {
        // The real one also names Hmd = 0, Device1..Device63.
        public enum EIndex
        {
            None = -1
        }

        public EIndex index = EIndex.None;

        // Not serialized: a copy announces again.
        int announcedIndex = (int)EIndex.None;

        public void SetDeviceIndex(int index)
        {
            if (index >= (int)EIndex.None && index < OpenVR.k_unMaxTrackedDeviceCount) this.index = (EIndex)index;
        }

        void OnEnable()
        {
            Update();
        }

        void Update()
        {
            if ((int)index != announcedIndex)
            {
                announcedIndex = (int)index;
                SendMessage("SetDeviceIndex", (int)index, SendMessageOptions.DontRequireReceiver);
            }
            OpenVR.Device device = OpenVR.GetDevice((int)index);
            if (device == null) return;
            transform.localPosition = device.position;
            transform.localRotation = Quaternion.identity;
        }
    }
}
