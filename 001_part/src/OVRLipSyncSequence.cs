/*
 * Stores lip-sync frames that span a fixed length of time and picks one for a given time.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class OVRLipSyncSequence : ScriptableObject
{
    public List<OVRLipSync.Frame> entries = new List<OVRLipSync.Frame>();
    public float length = 0;

    // Gets the OVRLipSync Frame for the specified time and returns it
    public OVRLipSync.Frame GetFrameAtTime(float time)
    {
        OVRLipSync.Frame result = null;
        if (time < length && entries.Count > 0)
        {
            float normalizedTime = time / length;
            // Scales the time into an index. With 10 entries over 2 s, time 0.5 gives 2.5, which
            // becomes index 2. Times at or past length, or an empty list, return null.
            int desIndex = (int)(entries.Count * normalizedTime);
            result = entries[desIndex];
        }
        return result;
    }
}
