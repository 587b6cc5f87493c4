using System;
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

/// <summary>
/// Keeps track of the SteamVR devices found so far. The scene's own tracked objects take the HMD
/// and the controllers; every other device gets a tracked object made from trackedPointPrefab, with
/// a scaled copy under the length scaler. Each object learns its device index through the
/// SetDeviceIndex message, which is also how its TrackedPoint registers itself here.
/// </summary>
public class TrackedManager : MonoBehaviour
{
    /// <summary>
    /// Set in the constructor, so TrackedPoint and AssignmentPanel can reach it from their own
    /// Awake, OnEnable or Start whatever the order.
    /// </summary>
    private TrackedManager()
    {
        singleton = this;
    }
    private static TrackedManager singleton;
    public static TrackedManager instance => singleton;

    /// <summary>
    /// The scene's tracked objects by fixed slot: 0 the left hand, 1 the right hand, 2 the head.
    /// Simple calibration relies on these slots.
    /// </summary>
    public GameObject[] initialObjects = new GameObject[0];

    /// <summary>
    /// Instantiated under the size scaler for each new device. It holds a TrackedPoint and, as a
    /// child, the device's render model.
    /// </summary>
    public GameObject trackedPointPrefab;

    /// <summary>
    /// Instantiated under the length scaler as the new TrackedPoint's scaledObject; its
    /// CopyTransform follows the tracked object.
    /// </summary>
    public GameObject scaledPointPrefab;

    /// <summary>
    /// Device indexes that have a tracked object, in the order they were found. A device that
    /// disconnects is left out until it comes back.
    /// </summary>
    [NonSerialized] public List<int> foundTrackers = new List<int>();

    /// <summary>
    /// The tracked object of each device index; TrackedPoint fills it in SetDeviceIndex.
    /// </summary>
    [NonSerialized] public Dictionary<int, TrackedPoint> trackedPoints = new Dictionary<int, TrackedPoint>();

    void Awake()
    {
        // Scene objects that already carry a device index are known devices from the start.
        foreach (GameObject initialObject in initialObjects)
        {
            TrackedPoint point = initialObject != null ? initialObject.GetComponent<TrackedPoint>() : null;
            if (point != null && point.index >= 0)
            {
                trackedPoints[point.index] = point;
            }
        }
    }

    void OnEnable()
    {
        SteamVR_Events.DeviceConnected.AddListener(OnDeviceConnected);
    }

    void OnDisable()
    {
        SteamVR_Events.DeviceConnected.RemoveListener(OnDeviceConnected);
    }

    private void OnDeviceConnected(int index, bool connected)
    {
        // A device seen before keeps its object: disconnecting disables its TrackedPoint, which
        // then reads as not connected and hides its scaled copy, and reconnecting enables it again.
        TrackedPoint known;
        if (trackedPoints.TryGetValue(index, out known) && known != null)
        {
            known.enabled = connected;
            if (!connected)
            {
                foundTrackers.Remove(index);
            }
            else if (!foundTrackers.Contains(index))
            {
                foundTrackers.Add(index);
            }
            return;
        }

        if (!connected)
        {
            return;
        }

        GameObject trackedObject = null;
        switch (OpenVR.System.GetTrackedDeviceClass((uint)index))
        {
            case ETrackedDeviceClass.Invalid:
            case ETrackedDeviceClass.TrackingReference:
                // Base stations are not worn, so they get no tracked object.
                return;
            case ETrackedDeviceClass.HMD:
                trackedObject = FreeInitialObject(2, 2);
                break;
            case ETrackedDeviceClass.Controller:
                // Controllers fill the hand slots in the order they connect: left first.
                trackedObject = FreeInitialObject(0, 1);
                break;
        }

        if (trackedObject == null)
        {
            trackedObject = CreateTrackedObject(index);
        }

        // Reaches SteamVR_TrackedObject and TrackedPoint alike; TrackedPoint then registers the
        // index in trackedPoints and foundTrackers.
        trackedObject.SendMessage("SetDeviceIndex", index);

        // An open assignment panel lists the new device at once; a closed one rebuilds its list
        // from foundTrackers when it opens.
        AssignmentPanel panel = FindObjectOfType<AssignmentPanel>();
        if (panel != null)
        {
            panel.OnConnected((uint)index);
        }
    }

    /// <summary>
    /// The first initial object between the two slots that has no device yet, or null.
    /// </summary>
    private GameObject FreeInitialObject(int firstSlot, int lastSlot)
    {
        for (int i = firstSlot; i <= lastSlot && i < initialObjects.Length; i++)
        {
            if (initialObjects[i] == null)
                continue;

            TrackedPoint point = initialObjects[i].GetComponent<TrackedPoint>();
            if (point != null && point.index < 0)
                return initialObjects[i];
        }

        return null;
    }

    private GameObject CreateTrackedObject(int index)
    {
        GameObject trackedObject = Instantiate(trackedPointPrefab, ConfigSaver.instance.sizeScaler);
        trackedObject.name = "Tracker " + index;
        if (trackedObject.GetComponent<SteamVR_TrackedObject>() == null)
        {
            trackedObject.AddComponent<SteamVR_TrackedObject>();
        }

        // Hand and elbow targets hang on the scaled copy, so every tracked object gets one.
        if (scaledPointPrefab != null)
        {
            GameObject scaledObject = Instantiate(scaledPointPrefab, ConfigSaver.instance.lengthScaler);
            scaledObject.name = trackedObject.name + " (scaled)";

            CopyTransform copy = scaledObject.GetComponent<CopyTransform>();
            copy.original = trackedObject.transform;
            if (copy.sizeManager == null)
            {
                copy.sizeManager = FindObjectOfType<SizeManager>();
            }

            trackedObject.GetComponent<TrackedPoint>().scaledObject = scaledObject;
        }

        return trackedObject;
    }
}
