using System;
using UnityEngine;

/// <summary>
/// Settings for exchanging the avatar's pose with another application over the network: where to
/// send, which port to listen on, and which parts of the avatar are sent.
/// </summary>
public class SendReceiveManager : MonoBehaviour
{
    /// <summary>
    /// Groups of bones that can be sent separately; flags, so several can be on at once.
    /// </summary>
    [Flags]
    public enum BoneGroup
    {
        Head = 1,
        UpperBody = 2,
        Fingers = 4,
        LowerBody = 8,
        Eyes = 16
    }

    public string sendAddress = "127.0.0.1";
    public int sendPort = 39539;
    public int receivePort = 39540;

    public bool blendshapeSync = true;
    public bool rootSync = true;
    public bool hipsSync = true;

    [SerializeField] private BoneGroup boneGroups = BoneGroup.Head | BoneGroup.UpperBody | BoneGroup.Fingers | BoneGroup.LowerBody | BoneGroup.Eyes;

    private bool sending;
    private bool receiving;

    public bool Sending => sending;
    public bool Receiving => receiving;

    public bool IsBoneGroup(BoneGroup group)
    {
        return (boneGroups & group) == group;
    }

    public void ToggleBoneGroup(BoneGroup group, bool on)
    {
        if (on)
        {
            boneGroups |= group;
        }
        else
        {
            boneGroups &= ~group;
        }
    }

    /// <summary>
    /// Records whether sending is on. Only the state is kept here; the network sender that reads
    /// it and these settings is not part of this class.
    /// </summary>
    public void ToggleSend(bool toggle)
    {
        sending = toggle;
    }

    /// <summary>
    /// Records whether listening on receivePort is on; like sending, only the state is kept here.
    /// </summary>
    public void ToggleReceive(bool toggle)
    {
        receiving = toggle;
    }
}
