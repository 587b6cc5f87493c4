using UnityEngine;
using Valve.VR;

/// <summary>
/// Holds the tracked controller but applies no height change in Update.
/// </summary>
public class HeightControl : MonoBehaviour
{
    public SteamVR_TrackedObject trigger;
    Vector3 lastPosition;

    bool controlling;

    // Start is called before the first frame update
    void Start()
    {
        controlling = false;
    }

    // Update is called once per frame
    void Update()
    {
        var index = trigger.index;
    }
}
