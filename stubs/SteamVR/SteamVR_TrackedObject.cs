// Stand-in for SteamVR's SteamVR_TrackedObject: each frame puts its transform at its device's pose
// (relative to origin if set, else local to its parent) and, when its index changes, announces the
// new index to the components beside it with SendMessage("SetDeviceIndex", index).
using System;
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_TrackedObject : MonoBehaviour
    {
        public enum EIndex
        {
            None = -1,
            Hmd = (int)OpenVR.k_unTrackedDeviceIndex_Hmd,
            Device1,
            Device2,
            Device3,
            Device4,
            Device5,
            Device6,
            Device7,
            Device8,
            Device9,
            Device10,
            Device11,
            Device12,
            Device13,
            Device14,
            Device15,
            Device16,
            Device17,
            Device18,
            Device19,
            Device20,
            Device21,
            Device22,
            Device23,
            Device24,
            Device25,
            Device26,
            Device27,
            Device28,
            Device29,
            Device30,
            Device31,
            Device32,
            Device33,
            Device34,
            Device35,
            Device36,
            Device37,
            Device38,
            Device39,
            Device40,
            Device41,
            Device42,
            Device43,
            Device44,
            Device45,
            Device46,
            Device47,
            Device48,
            Device49,
            Device50,
            Device51,
            Device52,
            Device53,
            Device54,
            Device55,
            Device56,
            Device57,
            Device58,
            Device59,
            Device60,
            Device61,
            Device62,
            Device63,
        }

        public EIndex index = EIndex.None;

        public Transform origin;

        public bool isValid { get; private set; }

        // Last index told to the components beside this one (not serialized: a copy announces again).
        int announcedIndex = (int)EIndex.None;

        public void SetDeviceIndex(int index)
        {
            if (Enum.IsDefined(typeof(EIndex), index))
                this.index = (EIndex)index;
        }

        void OnEnable()
        {
            Announce();
            UpdatePose();
        }

        void OnDisable()
        {
            isValid = false;
        }

        void Update()
        {
            Announce();
            UpdatePose();
        }

        void Announce()
        {
            if ((int)index == announcedIndex) return;
            announcedIndex = (int)index;
            SendMessage("SetDeviceIndex", (int)index, SendMessageOptions.DontRequireReceiver);
        }

        void UpdatePose()
        {
            OpenVR.Device device = OpenVR.GetDevice((int)index);
            isValid = device != null;
            if (!isValid) return;

            if (origin != null)
            {
                transform.position = origin.TransformPoint(device.position);
                transform.rotation = origin.rotation * device.rotation;
            }
            else
            {
                transform.localPosition = device.position;
                transform.localRotation = device.rotation;
            }
        }
    }
}
