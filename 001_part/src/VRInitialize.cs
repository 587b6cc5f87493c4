/*
 * Sets up OpenVR before XR starts, passes those settings to the native plugin, then brings XR up
 * in a coroutine. The listed objects stay inactive until the XR subsystems are running. The static
 * VRRendering flag chooses between scene and overlay startup, and VirtualButton reads it too.
 * OnDisable stops the subsystems and deinitializes the loader.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.XR.Management;
using Unity.XR.OpenVR;

public class VRInitialize: MonoBehaviour
{
    public GameObject[] activateOnInit;

    /// <summary>
    /// Read in Awake, so it must be set before that runs to have any effect; true starts OpenVR as
    /// a scene app, false as an overlay.
    /// </summary>
    public static bool VRRendering = true;

    /// <summary>
    /// Sequential layout sends the fields to the native call in declared order, and the strings go
    /// as ANSI pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct UserDefinedSettings
    {
        public ushort stereoRenderingMode;

        public ushort initializationType;

        public ushort mirrorViewMode;

        [MarshalAs(UnmanagedType.LPStr)]
        public string editorAppKey;

        [MarshalAs(UnmanagedType.LPStr)]
        public string actionManifestPath;

        [MarshalAs(UnmanagedType.LPStr)]
        public string applicationName;
    }

    [DllImport("XRSDKOpenVR", CharSet = CharSet.Auto)]
    private static extern void SetUserDefinedSettings(UserDefinedSettings settings);

    // Inject user defined settings before XR loader loading.
    void Awake()
    {
        // Turned off first so that nothing in them runs before InitXR has started the XR
        // subsystems.
        foreach (GameObject gObject in activateOnInit)
            gObject.SetActive(false);

        OpenVRSettings defaultSettings = OpenVRSettings.GetSettings(true);

        if (VRRendering)
            defaultSettings.InitializationType = OpenVRSettings.InitializationTypes.Scene;
        else
            defaultSettings.InitializationType = OpenVRSettings.InitializationTypes.Overlay;

        defaultSettings.StereoRenderingMode = OpenVRSettings.StereoRenderingModes.SinglePassInstanced;
        defaultSettings.EditorAppKey = defaultSettings.GenerateEditorAppKey();
        defaultSettings.MirrorView = OpenVRSettings.MirrorViewModes.Right;
        defaultSettings.InitializeActionManifestFileRelativeFilePath();

        // The enum settings are narrowed to ushort to fit the struct fields.
        UserDefinedSettings settings = new UserDefinedSettings()
        {
            initializationType = (ushort)defaultSettings.InitializationType,
            stereoRenderingMode = (ushort)defaultSettings.StereoRenderingMode,
            editorAppKey = defaultSettings.EditorAppKey,
            mirrorViewMode = (ushort)defaultSettings.MirrorView,
            applicationName = Application.productName,
            actionManifestPath = defaultSettings.ActionManifestFileRelativeFilePath
        };

        // This runs before StartCoroutine, so the native side already has these values when
        // InitializeLoader is called.
        SetUserDefinedSettings(settings);

        StartCoroutine(InitXR());
    }

    IEnumerator InitXR()
    {
        // The yield waits for the loader to finish before subsystems start.
        yield return XRGeneralSettings.Instance.Manager.InitializeLoader();
        XRGeneralSettings.Instance.Manager.StartSubsystems();

        foreach (GameObject gObject in activateOnInit)
            gObject.SetActive(true);

        Application.targetFrameRate = 60;

        // With vSync off, Unity applies the 60 frame target set above.
        QualitySettings.vSyncCount = 0;
        QualitySettings.maxQueuedFrames = 2;
    }

    void OnDisable()
    {
        XRGeneralSettings.Instance.Manager.StopSubsystems();
        XRGeneralSettings.Instance.Manager.DeinitializeLoader();
    }
}
