/*
 * Builds the option list for the assignment dropdowns from tracked devices and forwards a chosen
 * option to the Calibrator. The list always starts with "Automatic" and "Disabled", followed by
 * one entry per device in the order it was added, so an option index minus two is its position in
 * references. OnEnable rebuilds the list from TrackedManager's found trackers, and OnConnected
 * appends new devices. Both then invoke onDeviceUpdated so listeners can reload the options.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Valve.VR;

/// <summary>
/// အခန်းကဏ္ဍ ချထားရန် UI ကို ဖန်တီးပေးသော Script
/// </summary>
public class AssignmentPanel : MonoBehaviour
{
    public UnityEvent onDeviceUpdated;

    public Calibrator calibrator;
    public Dropdown[] dropdowns;
    public List<Dropdown.OptionData> trackersOptions = new List<Dropdown.OptionData>();

    private List<TrackerReference> references = new List<TrackerReference>();

    private void Awake()
    {
        dropdowns = GetComponentsInChildren<Dropdown>();
    }

    private void OnEnable()
    {
        // Clearing first prevents duplicates on re-enable, since every found tracker is added
        // again below.
        references.Clear();

        foreach (int item in TrackedManager.instance.foundTrackers)
        {
            AddTracker((uint)item);
        }

        RefreshOptions();
    }

    private void RefreshOptions()
    {
        trackersOptions.Clear();
        trackersOptions.Add(new Dropdown.OptionData("Automatic"));
        trackersOptions.Add(new Dropdown.OptionData("Disabled"));
        foreach (TrackerReference reference in references)
        {
            trackersOptions.Add(new Dropdown.OptionData(reference.name));
        }

        onDeviceUpdated.Invoke();
    }

    /// <summary>
    /// An index already in references is ignored, so repeated connect events for one device give a
    /// single option.
    /// </summary>
    public void OnConnected(uint index)
    {
        foreach (TrackerReference item in references)
        {
            if (item.index == index)
            {
                return;
            }
        }
        AddTracker(index);
        RefreshOptions();
    }

    private void AddTracker(uint index)
    {
        ETrackedPropertyError error = ETrackedPropertyError.TrackedProp_Success;

        string name = null;
        
        // The first call passes no buffer and only returns the size needed for the serial string.
        // A size of 1 or less means there is no serial, and name stays null.
        uint neededSize = OpenVR.System.GetStringTrackedDeviceProperty(index,
                ETrackedDeviceProperty.Prop_SerialNumber_String,
                null, 0, ref error);
        
        if (neededSize > 1)
        {
            StringBuilder sb = new StringBuilder((int)neededSize);
            OpenVR.System.GetStringTrackedDeviceProperty(index,
                ETrackedDeviceProperty.Prop_SerialNumber_String,
                sb, neededSize, ref error);
            name = sb.ToString();
        }

        ETrackedDeviceClass deviceClass = OpenVR.System.GetTrackedDeviceClass(index);

        // The label is the device class name, a space, then the serial. With no serial the label
        // ends in that space, because a null argument formats as empty.
        references.Add(new TrackerReference(string.Format("{0} {1}", deviceClass.ToString(), name), index));
    }

    /// <summary>
    /// A dropdown index of 0 passes -1 to FixedAssign, and 1 disables the reference. Any index n of
    /// 2 or more assigns the device at references[n - 2], so option 3 selects the second device
    /// added.
    /// </summary>
    public void Assign(ReferenceType type, int value)
    {
        if (value == 0)
        {
            calibrator.FixedAssign(type, -1);
        }
        else if (value == 1)
        {
            calibrator.DisableReference(type);
        }
        else
        {
            calibrator.FixedAssign(type, (int)references[value - 2].index);
        }
    }

    /// <summary>
    /// Pairs the label shown in the dropdown with the OpenVR device index it stands for; ToString
    /// returns the label.
    /// </summary>
    public struct TrackerReference
    {
        public string name;
        public uint index;

        public override string ToString()
        {
            return name;
        }

        public TrackerReference(string name, uint index)
        {
            this.name = name;
            this.index = index;
        }
    }
}
