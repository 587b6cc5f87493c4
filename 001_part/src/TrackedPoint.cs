/*
 * Registers a device index with the shared TrackedManager instance, recording it once in
 * foundTrackers, and keeps an optional scaledObject active only while this component is enabled.
 */
using UnityEngine;

public class TrackedPoint : MonoBehaviour
{
    /// <summary>
    /// -1 means no device is assigned; IsConnected and registration both require a non-negative
    /// index.
    /// </summary>
    public int index = -1;
    public GameObject scaledObject;

    void Start()
    {
        // The Contains check keeps each index listed once across repeated registrations.
        if (index >= 0 && !TrackedManager.instance.foundTrackers.Contains(index))
        {
            TrackedManager.instance.foundTrackers.Add(index);
        }
    }

    public bool IsConnected()
    {
        return enabled && index >= 0;
    }

    private void SetDeviceIndex(int index)
    {
        this.index = index;
        TrackedManager.instance.trackedPoints[index] = this;
        if (scaledObject != null)
            scaledObject.SetActive(index != -1);

        if (index >= 0 && !TrackedManager.instance.foundTrackers.Contains(index))
        {
            TrackedManager.instance.foundTrackers.Add(index);
        }
    }

    private void OnEnable()
    {
        if (scaledObject != null)
            scaledObject.SetActive(true);
    }

    private void OnDisable()
    {
        if (scaledObject != null)
            scaledObject.SetActive(false);
    }
}
