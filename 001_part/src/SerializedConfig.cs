using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The types saved to disk: the settings written to config.dat as JSON, and the poses written to
/// calibration and motion files.
/// </summary>
public static class SerializedConfig
{
    /// <summary>
    /// Everything ConfigSaver keeps in config.dat. A new one holds empty lists and neutral values;
    /// components fill in their scene defaults on a first run.
    /// </summary>
    [Serializable]
    public class Configuration
    {
        // Audio and lip sync
        public bool useMicrophone;
        public string micName = "";
        public float micVolume;
        public int audioSmoothness;
        public float audioAmplification;

        // Rendering
        public Color backgroundColor;
        public int cubemapResolution;
        public LightingInfo lightingInfo;
        public PreviewOverlayInfo previewOverlayInfo;

        // Camera slots, ten of them; a slot with isSet false is empty.
        public CameraPositionManager.CameraPosition[] cameraPositions = new CameraPositionManager.CameraPosition[10];

        // Hands and gestures; -1 means no default gesture.
        public HandPoseManager.HandMode handMode;
        public Gesture[] gestures = new Gesture[0];
        public int defaultGesture = -1;

        public BlinkInfo blinkInfo;

        // Made in the expression editor; renderers are found again by rendererName.
        public Tracking.Expression[] expressions = new Tracking.Expression[0];

        public ShortcutSerialized[] shortcuts = new ShortcutSerialized[0];

        // Arm length scale of the tracked hands, 1 for none.
        public float lengthScale = 1;
    }

    /// <summary>
    /// A pose: position and rotation, local to the parent unless the caller stores world values.
    /// Written to binary files as seven floats: position x, y, z, then rotation x, y, z, w.
    /// </summary>
    [Serializable]
    public struct TransformData
    {
        public Vector3 position;
        public Quaternion rotation;

        public TransformData(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        /// <summary>
        /// Takes the transform's local pose.
        /// </summary>
        public TransformData(Transform transform)
        {
            position = transform.localPosition;
            rotation = transform.localRotation;
        }

        public void Serialize(BinaryWriter stream)
        {
            stream.Write(position.x);
            stream.Write(position.y);
            stream.Write(position.z);
            stream.Write(rotation.x);
            stream.Write(rotation.y);
            stream.Write(rotation.z);
            stream.Write(rotation.w);
        }

        /// <summary>
        /// Reads the seven floats in the order Serialize writes them; a truncated stream throws
        /// EndOfStreamException.
        /// </summary>
        public static TransformData Deserialize(BinaryReader stream)
        {
            TransformData data = new TransformData();
            data.position = new Vector3(stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle());
            data.rotation = new Quaternion(stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle(), stream.ReadSingle());
            return data;
        }
    }

    /// <summary>
    /// Sun angles in degrees, sun intensity, and the ambient light as one grey level from 0 to 1.
    /// </summary>
    [Serializable]
    public struct LightingInfo
    {
        public float sunYaw;
        public float sunPitch;
        public float sunIntensity;
        public float ambientIntensity;
    }

    /// <summary>
    /// Blinker settings; times are in seconds.
    /// </summary>
    [Serializable]
    public struct BlinkInfo
    {
        public bool enabled;
        public float interval;
        public float openingTime;
        public float closingTime;
        public float closedDuration;
    }

    /// <summary>
    /// The preview overlay's state. hasConfig stays false until the overlay has stored its values
    /// once, so an older config without it keeps the scene defaults.
    /// </summary>
    [Serializable]
    public struct PreviewOverlayInfo
    {
        public bool hasConfig;
        public bool overlayEnabled;
        public Vector3 position;
        public Quaternion rotation;
        public float scale;
        public float opacity;
        public PreviewOverlay.TrackedOverlayPoint trackedPoint;
        public bool mirrored;
    }

    /// <summary>
    /// What kind of shortcut a saved binding belongs to; id is looked up within its kind.
    /// </summary>
    [Serializable]
    public enum ShortcutType
    {
        Application,
        Expression,
        Gesture,
        SceneButton
    }

    /// <summary>
    /// One saved shortcut binding. id is the application or scene button label, the blend shape
    /// key's string form, or the gesture name and hand joined by '|'. changeTime and toggle only
    /// matter for expression and gesture shortcuts.
    /// </summary>
    [Serializable]
    public class ShortcutSerialized
    {
        public ShortcutType type;
        public string id;
        public ShortcutManager.ActionKey key;
        public float changeTime;
        public bool toggle;

        public ShortcutSerialized()
        {
        }

        public ShortcutSerialized(ShortcutType type, string id, ShortcutManager.ActionKey key, float changeTime, bool toggle)
        {
            this.type = type;
            this.id = id;
            this.key = key;
            this.changeTime = changeTime;
            this.toggle = toggle;
        }
    }
}
