/*
 * Keeps a SteamVR preview overlay's placement, scale, opacity, mirroring, enabled state and
 * followed device in step with a stored configuration. On Start it either loads the saved settings
 * into the overlay or, when none exist, seeds the configuration from the overlay's current values.
 * Setter methods apply a change and then save the whole configuration. Each frame, Update turns
 * the chosen tracked point into the device index the overlay follows.
 */
using UnityEngine;
using UnityEngine.UI;
using Valve.VR;
using System;

public class PreviewOverlay : SteamVR_Overlay
{
    public TrackedPoint hmd;
    public TrackedPoint leftHand;
    public TrackedPoint rightHand;

    [Serializable]
    public enum TrackedOverlayPoint
    {
        None,Hmd,LeftHand,RightHand
    }

    public TrackedOverlayPoint trackedPoint;
    public CameraToTexture camToTex;
    void Start()
    {
       // The loaded path needs both a config file and a preview section marked with hasConfig;
       // otherwise the seeding below runs.
       if(ConfigSaver.instance.ConfigExists)
        {
            if(ConfigSaver.instance.configuration.previewOverlayInfo.hasConfig)
            {
                SerializedConfig.PreviewOverlayInfo overlayInfo = ConfigSaver.instance.configuration.previewOverlayInfo;
                this.enabled = overlayInfo.overlayEnabled;
                this.transform.localPosition = overlayInfo.position;
                this.transform.localRotation = overlayInfo.rotation;
                scale = overlayInfo.scale;
                alpha = overlayInfo.opacity;
                trackedPoint = overlayInfo.trackedPoint;
                camToTex.mirrorRender = overlayInfo.mirrored;
                // Returning here keeps the seeding below from overwriting the values just loaded.
                return;
            }
        }
        
        SerializedConfig.PreviewOverlayInfo newPreviewOverlayInfo = new SerializedConfig.PreviewOverlayInfo();
        newPreviewOverlayInfo.overlayEnabled = true;
        newPreviewOverlayInfo.position = this.transform.localPosition;
        newPreviewOverlayInfo.rotation = this.transform.localRotation;
        newPreviewOverlayInfo.scale = scale;
        newPreviewOverlayInfo.opacity = alpha;
        newPreviewOverlayInfo.trackedPoint = trackedPoint;
        newPreviewOverlayInfo.mirrored = camToTex.mirrorRender;
        newPreviewOverlayInfo.hasConfig = true;
        // The seeded values are stored only in memory here and reach disk with the next SaveConfig
        // call from any setter.
        ConfigSaver.instance.configuration.previewOverlayInfo = newPreviewOverlayInfo;
    }

    public void SetTrackedPointFromInt(int trackedInt)
    {
        // The cast does no range check: 0 to 3 map to None, Hmd, LeftHand and RightHand in
        // declaration order, so 2 gives LeftHand.
        trackedPoint = (TrackedOverlayPoint)trackedInt;
        ConfigSaver.instance.configuration.previewOverlayInfo.trackedPoint = trackedPoint;
        ConfigSaver.instance.SaveConfig();
    }

    public int GetTrackedPointAsInt()
    {
        return (int)trackedPoint;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
        ConfigSaver.instance.configuration.previewOverlayInfo.overlayEnabled = value;
        ConfigSaver.instance.SaveConfig();
    }

    /// <summary>
    /// Only moves the overlay; SavePosition stores the position separately.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        this.transform.localPosition = position;
    }

    public void SavePosition()
    {
        ConfigSaver.instance.configuration.previewOverlayInfo.position = this.transform.localPosition;
        ConfigSaver.instance.SaveConfig();
    }

    public void SaveRotation()
    {
        ConfigSaver.instance.configuration.previewOverlayInfo.rotation = this.transform.localRotation;
        ConfigSaver.instance.SaveConfig();
    }

    public void SaveScale()
    {
        ConfigSaver.instance.configuration.previewOverlayInfo.scale = scale;
        ConfigSaver.instance.SaveConfig();
    }

    public void SetMirrored(bool value)
    {
        camToTex.mirrorRender = value;
        ConfigSaver.instance.configuration.previewOverlayInfo.mirrored = value;
        ConfigSaver.instance.SaveConfig();
    }

    void Update()
    {
        // The device index is read from the tracked points every frame, so a changed index is
        // picked up on the next frame. A value outside the four named points matches no case and
        // leaves trackedIndex as it was.
        switch (trackedPoint)
        {
            case TrackedOverlayPoint.None:
                // -1 stands for no tracked device.
                trackedIndex = -1;
                break;
            case TrackedOverlayPoint.Hmd:
                trackedIndex = hmd.index;
                break;
            case TrackedOverlayPoint.LeftHand:
                trackedIndex = leftHand.index;
                break;
            case TrackedOverlayPoint.RightHand:
                trackedIndex = rightHand.index;
                break;
        }
    }
}
