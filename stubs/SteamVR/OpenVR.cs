// Stand-in for the OpenVR runtime API (OpenVR.System): a simulated runtime holding up to 64 devices by
// index, each with a class, a serial number and a pose. The host connects or moves a device with
// OpenVR.SimulateDevice; the first connection fires SteamVR_Events.DeviceConnected(index, true).
using System.Text;
using UnityEngine;

namespace Valve.VR
{
    public enum ETrackedDeviceClass
    {
        Invalid = 0,
        HMD = 1,
        Controller = 2,
        GenericTracker = 3,
        TrackingReference = 4,
        DisplayRedirect = 5,
    }

    public enum ETrackedDeviceProperty
    {
        Prop_Invalid = 0,
        Prop_SerialNumber_String = 1002,
        Prop_RenderModelName_String = 1003,
    }

    public enum ETrackedPropertyError
    {
        TrackedProp_Success = 0,
        TrackedProp_WrongDataType = 1,
        TrackedProp_WrongDeviceClass = 2,
        TrackedProp_BufferTooSmall = 3,
        TrackedProp_UnknownProperty = 4,
        TrackedProp_InvalidDevice = 5,
        TrackedProp_CouldNotContactServer = 6,
        TrackedProp_ValueNotProvidedByDevice = 7,
        TrackedProp_StringExceedsMaximumLength = 8,
        TrackedProp_NotYetAvailable = 9,
    }

    public class OpenVR
    {
        public const uint k_unMaxTrackedDeviceCount = 64;
        public const uint k_unTrackedDeviceIndex_Hmd = 0;
        public const uint k_unTrackedDeviceIndexInvalid = 0xFFFFFFFF;

        internal class Device
        {
            public bool connected;
            public ETrackedDeviceClass deviceClass;
            public string serial;
            public Vector3 position;
            public Quaternion rotation = Quaternion.identity;
        }

        static readonly Device[] devices = new Device[k_unMaxTrackedDeviceCount];
        static readonly CVRSystem system = new CVRSystem();

        public static CVRSystem System
        {
            get { return system; }
        }

        /// <summary>Host hook: connects device index (firing DeviceConnected the first time) or moves it.</summary>
        public static void SimulateDevice(uint index, ETrackedDeviceClass deviceClass, string serial, Vector3 position)
        {
            Device d = index < k_unMaxTrackedDeviceCount ? devices[index] : null;
            SimulateDevice(index, deviceClass, serial, position, d != null ? d.rotation : Quaternion.identity);
        }

        /// <summary>Host hook: as above, with the device's rotation.</summary>
        public static void SimulateDevice(uint index, ETrackedDeviceClass deviceClass, string serial, Vector3 position, Quaternion rotation)
        {
            if (index >= k_unMaxTrackedDeviceCount)
            {
                Debug.LogError("OpenVR: device index " + index + " out of range 0.." + (k_unMaxTrackedDeviceCount - 1));
                return;
            }
            Device d = devices[index];
            if (d == null)
            {
                d = new Device();
                devices[index] = d;
            }
            d.deviceClass = deviceClass;
            d.serial = serial;
            d.position = position;
            d.rotation = rotation;
            if (!d.connected)
            {
                d.connected = true;
                // Dispatched as the runtime's event pump does: a listener's exception is logged.
                try
                {
                    SteamVR_Events.DeviceConnected.Send((int)index, true);
                }
                catch (global::System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static Device GetDevice(uint index)
        {
            if (index >= k_unMaxTrackedDeviceCount) return null;
            Device d = devices[index];
            return d != null && d.connected ? d : null;
        }

        internal static Device GetDevice(int index)
        {
            return index < 0 ? null : GetDevice((uint)index);
        }

        /// <summary>The render model the runtime would report for a device of this class.</summary>
        internal static string RenderModelFor(ETrackedDeviceClass deviceClass)
        {
            switch (deviceClass)
            {
                case ETrackedDeviceClass.HMD: return "generic_hmd";
                case ETrackedDeviceClass.Controller: return "vr_controller_vive_1_5";
                case ETrackedDeviceClass.GenericTracker: return "vr_tracker_vive_1_0";
                case ETrackedDeviceClass.TrackingReference: return "lh_basestation_vive";
                default: return null;
            }
        }
    }

    /// <summary>The IVRSystem interface over the simulated devices.</summary>
    public class CVRSystem
    {
        internal CVRSystem()
        {
        }

        public bool IsTrackedDeviceConnected(uint unDeviceIndex)
        {
            return OpenVR.GetDevice(unDeviceIndex) != null;
        }

        public ETrackedDeviceClass GetTrackedDeviceClass(uint unDeviceIndex)
        {
            OpenVR.Device d = OpenVR.GetDevice(unDeviceIndex);
            return d != null ? d.deviceClass : ETrackedDeviceClass.Invalid;
        }

        /// <summary>
        /// Returns the buffer size the value needs, terminator included, and copies the value into
        /// pchValue when unBufferSize is large enough; 0 when the device or value is missing.
        /// </summary>
        public uint GetStringTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, StringBuilder pchValue, uint unBufferSize, ref ETrackedPropertyError pError)
        {
            OpenVR.Device d = OpenVR.GetDevice(unDeviceIndex);
            if (d == null)
            {
                pError = ETrackedPropertyError.TrackedProp_InvalidDevice;
                return 0;
            }
            string value;
            switch (prop)
            {
                case ETrackedDeviceProperty.Prop_SerialNumber_String:
                    value = d.serial;
                    break;
                case ETrackedDeviceProperty.Prop_RenderModelName_String:
                    value = OpenVR.RenderModelFor(d.deviceClass);
                    break;
                default:
                    pError = ETrackedPropertyError.TrackedProp_UnknownProperty;
                    return 0;
            }
            if (value == null)
            {
                pError = ETrackedPropertyError.TrackedProp_ValueNotProvidedByDevice;
                return 0;
            }
            uint needed = (uint)Encoding.UTF8.GetByteCount(value) + 1;
            if (pchValue == null || unBufferSize < needed)
            {
                pError = ETrackedPropertyError.TrackedProp_BufferTooSmall;
                return needed;
            }
            pchValue.Clear();
            pchValue.Append(value);
            pError = ETrackedPropertyError.TrackedProp_Success;
            return needed;
        }
    }
}
