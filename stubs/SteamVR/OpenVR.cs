// Stand-in for the OpenVR runtime API (OpenVR.System): up to 64 simulated devices that the host
// connects or moves with SimulateDevice (HostReset clears them); the first connection fires
// SteamVR_Events.DeviceConnected.
using System.Text;
using UnityEngine;

namespace Valve.VR
{
    /// <summary>
    /// The OpenVR API also defines DisplayRedirect = 5, which this stub leaves out.
    /// </summary>
    public enum ETrackedDeviceClass
    {
        Invalid = 0,
        HMD = 1,
        Controller = 2,
        GenericTracker = 3,
        TrackingReference = 4
    }

    /// <summary>
    /// OpenVR defines many more tracked device properties; this stub has only the serial number.
    /// </summary>
    public enum ETrackedDeviceProperty
    {
        Prop_SerialNumber_String = 1002
    }

    public enum ETrackedPropertyError
    {
        TrackedProp_Success = 0,
        TrackedProp_BufferTooSmall = 3,
        TrackedProp_UnknownProperty = 4,
        TrackedProp_InvalidDevice = 5,
        TrackedProp_ValueNotProvidedByDevice = 7
    }

    public class OpenVR
    {
        public const uint k_unMaxTrackedDeviceCount = 64;

        internal class Device
        {
            public bool connected;
            public ETrackedDeviceClass deviceClass;
            public string serial;
            public Vector3 position;
        }

        static readonly Device[] devices = new Device[k_unMaxTrackedDeviceCount];

        public static CVRSystem System { get; } = new CVRSystem();

        // A new player run starts with no devices.
        public static void HostReset()
        {
            global::System.Array.Clear(devices);
        }

        public static void SimulateDevice(uint index, ETrackedDeviceClass deviceClass, string serial, Vector3 position)
        {
            if (index >= k_unMaxTrackedDeviceCount)
            {
                Debug.LogError("OpenVR: device index " + index + " out of range 0.." + (k_unMaxTrackedDeviceCount - 1));
                return;
            }
            Device d = devices[index] ?? (devices[index] = new Device());
            d.deviceClass = deviceClass;
            d.serial = serial;
            d.position = position;
            if (d.connected) return;
            d.connected = true;
            // As the runtime's event pump does, a listener's exception is logged.
            try
            {
                SteamVR_Events.DeviceConnected.Invoke((int)index, true);
            }
            catch (global::System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Device GetDevice(long index)
        {
            Device d = index >= 0 && index < k_unMaxTrackedDeviceCount ? devices[index] : null;
            return d != null && d.connected ? d : null;
        }

        internal static string RenderModelFor(ETrackedDeviceClass deviceClass)
        {
            switch (deviceClass)
            {
                // The runtime reports each device's own render model name; this stub picks a fixed
                // name for each device class.
                case ETrackedDeviceClass.HMD: return "generic_hmd";
                case ETrackedDeviceClass.Controller: return "vr_controller_vive_1_5";
                case ETrackedDeviceClass.GenericTracker: return "vr_tracker_vive_1_0";
                case ETrackedDeviceClass.TrackingReference: return "lh_basestation_vive";
                default: return null;
            }
        }
    }

    public class CVRSystem
    {
        public ETrackedDeviceClass GetTrackedDeviceClass(uint unDeviceIndex)
        {
            OpenVR.Device d = OpenVR.GetDevice(unDeviceIndex);
            return d != null ? d.deviceClass : ETrackedDeviceClass.Invalid;
        }

        // Returns the size the value needs with its terminator (0 if missing), copying it if it fits.
        public uint GetStringTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, StringBuilder pchValue, uint unBufferSize, ref ETrackedPropertyError pError)
        {
            OpenVR.Device d = OpenVR.GetDevice(unDeviceIndex);
            if (d == null)
            {
                pError = ETrackedPropertyError.TrackedProp_InvalidDevice;
                return 0;
            }
            if (prop != ETrackedDeviceProperty.Prop_SerialNumber_String)
            {
                pError = ETrackedPropertyError.TrackedProp_UnknownProperty;
                return 0;
            }
            if (d.serial == null)
            {
                pError = ETrackedPropertyError.TrackedProp_ValueNotProvidedByDevice;
                return 0;
            }
            uint needed = (uint)Encoding.UTF8.GetByteCount(d.serial) + 1;
            if (pchValue == null || unBufferSize < needed)
            {
                pError = ETrackedPropertyError.TrackedProp_BufferTooSmall;
                return needed;
            }
            pchValue.Clear().Append(d.serial);
            pError = ETrackedPropertyError.TrackedProp_Success;
            return needed;
        }
    }
}
