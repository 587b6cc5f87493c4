using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using VRM;

/// <summary>
/// Exchanges the avatar's pose with another application over the network as VMC protocol OSC
/// messages over UDP: each frame it sends the root, the bones and the blend shape clips in one
/// bundle, and puts on the avatar what arrives on receivePort.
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

    private UdpClient sender, receiver;
    private IPEndPoint target;
    private Animator animator;
    private Transform root;
    private VRMBlendShapeProxy proxy;
    private Vector3 hipsRest;
    // Clip values received since the last /VMC/Ext/Blend/Apply.
    private readonly Dictionary<string, float> blends = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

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
    /// Opens a socket to sendAddress and sendPort, as they are now, or closes it.
    /// </summary>
    public void ToggleSend(bool toggle)
    {
        sender?.Close();
        sender = null;
        if (toggle)
        {
            target = new IPEndPoint(Dns.GetHostAddresses(sendAddress)[0], sendPort);
            sender = new UdpClient(target.AddressFamily);
        }
    }

    /// <summary>
    /// Listens on receivePort, or stops listening.
    /// </summary>
    public void ToggleReceive(bool toggle)
    {
        receiver?.Close();
        receiver = null;
        if (toggle)
        {
            receiver = new UdpClient(receivePort);
        }
    }

    void Start()
    {
        animator = LoadAvatar.avatarIk.GetComponent<Animator>();
        root = LoadAvatar.avatarIk.references.root;
        proxy = LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>();
        hipsRest = animator.GetBoneTransform(HumanBodyBones.Hips).localPosition;
    }

    void OnDestroy()
    {
        ToggleSend(false);
        ToggleReceive(false);
    }

    /// <summary>
    /// After the pose of this frame is set: applies what arrived, then sends the avatar.
    /// </summary>
    void LateUpdate()
    {
        IPEndPoint from = null;
        while (receiver != null && receiver.Available > 0)
        {
            byte[] data = receiver.Receive(ref from);
            Read(data, 0, data.Length);
        }
        if (sender == null) return;

        var messages = new List<byte[]>();
        if (rootSync)
        {
            messages.Add(Message("/VMC/Ext/Root/Pos", "root", Pose(root.localPosition, root.localRotation)));
        }
        foreach (HumanBodyBones bone in MotionManager.bonesToRecord)
        {
            Transform t = animator.GetBoneTransform(bone);
            if (t == null || !IsBoneGroup(GroupOf(bone))) continue;
            // Without hipsSync the hips stay at their rest position; only their rotation moves.
            Vector3 position = bone == HumanBodyBones.Hips && !hipsSync ? hipsRest : t.localPosition;
            messages.Add(Message("/VMC/Ext/Bone/Pos", bone.ToString(), Pose(position, t.localRotation)));
        }
        if (blendshapeSync)
        {
            foreach (BlendShapeClip clip in proxy.BlendShapeAvatar.Clips)
            {
                messages.Add(Message("/VMC/Ext/Blend/Val", clip.Key.ToString(), proxy.GetValue(clip.Key)));
            }
            messages.Add(Message("/VMC/Ext/Blend/Apply", null));
        }

        // An OSC bundle: "#bundle", a time tag of 1 (immediately), then each message after its size.
        var bundle = new List<byte>();
        WriteString(bundle, "#bundle");
        WriteInt(bundle, 0);
        WriteInt(bundle, 1);
        foreach (byte[] message in messages)
        {
            WriteInt(bundle, message.Length);
            bundle.AddRange(message);
        }
        sender.Send(bundle.ToArray(), bundle.Count, target);
    }

    /// <summary>
    /// The group a bone is sent and received with; the jaw goes with the head.
    /// </summary>
    private static BoneGroup GroupOf(HumanBodyBones bone)
    {
        string name = bone.ToString();
        if (bone >= HumanBodyBones.LeftThumbProximal && bone <= HumanBodyBones.RightLittleDistal) return BoneGroup.Fingers;
        if (name.EndsWith("Eye")) return BoneGroup.Eyes;
        if (bone == HumanBodyBones.Neck || bone == HumanBodyBones.Head || bone == HumanBodyBones.Jaw) return BoneGroup.Head;
        if (bone == HumanBodyBones.Hips || name.EndsWith("Leg") || name.EndsWith("Foot") || name.EndsWith("Toes")) return BoneGroup.LowerBody;
        return BoneGroup.UpperBody;
    }

    private static float[] Pose(Vector3 p, Quaternion q)
    {
        return new[] { p.x, p.y, p.z, q.x, q.y, q.z, q.w };
    }

    /// <summary>
    /// An OSC message: address, type tags, then a string (if any) and the floats.
    /// </summary>
    private static byte[] Message(string address, string name, params float[] values)
    {
        var bytes = new List<byte>();
        WriteString(bytes, address);
        WriteString(bytes, "," + (name == null ? "" : "s") + new string('f', values.Length));
        if (name != null) WriteString(bytes, name);
        foreach (float value in values) WriteInt(bytes, BitConverter.SingleToInt32Bits(value));
        return bytes.ToArray();
    }

    // OSC strings end with a zero and are padded with zeros to a multiple of 4 bytes.
    private static void WriteString(List<byte> bytes, string s)
    {
        bytes.AddRange(Encoding.ASCII.GetBytes(s));
        do bytes.Add(0); while (bytes.Count % 4 != 0);
    }

    // OSC numbers are big-endian.
    private static void WriteInt(List<byte> bytes, int value)
    {
        bytes.AddRange(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
    }

    private static int ReadInt(byte[] data, int i)
    {
        return data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
    }

    private static string ReadString(byte[] data, ref int i)
    {
        int end = Array.IndexOf(data, (byte)0, i);
        string s = Encoding.ASCII.GetString(data, i, end - i);
        i = (end + 4) & ~3;
        return s;
    }

    /// <summary>
    /// Reads a message or a bundle of them between start and end, and applies each message.
    /// </summary>
    private void Read(byte[] data, int start, int end)
    {
        int i = start;
        string address = ReadString(data, ref i);
        if (address == "#bundle")
        {
            for (i += 8; i < end; i += 4 + ReadInt(data, i))
            {
                Read(data, i + 4, i + 4 + ReadInt(data, i));
            }
            return;
        }
        string tags = ReadString(data, ref i);
        string name = null;
        var v = new List<float>();
        foreach (char tag in tags.Skip(1))
        {
            if (tag == 's') name = ReadString(data, ref i);
            else if (tag == 'f') v.Add(BitConverter.Int32BitsToSingle(ReadInt(data, i)));
            else if (tag == 'i') v.Add(ReadInt(data, i));
            if (tag == 'f' || tag == 'i') i += 4;
        }

        switch (address)
        {
            case "/VMC/Ext/Root/Pos":
                root.localPosition = new Vector3(v[0], v[1], v[2]);
                root.localRotation = new Quaternion(v[3], v[4], v[5], v[6]);
                break;
            case "/VMC/Ext/Bone/Pos":
                if (!Enum.TryParse(name, out HumanBodyBones bone) || !IsBoneGroup(GroupOf(bone))) break;
                Transform t = animator.GetBoneTransform(bone);
                if (t == null) break;
                // Only the hips move; the other bones keep this avatar's lengths and only turn.
                if (bone == HumanBodyBones.Hips) t.localPosition = new Vector3(v[0], v[1], v[2]);
                t.localRotation = new Quaternion(v[3], v[4], v[5], v[6]);
                break;
            case "/VMC/Ext/Blend/Val":
                blends[name] = v[0];
                break;
            case "/VMC/Ext/Blend/Apply":
                proxy.SetValues(proxy.BlendShapeAvatar.Clips.Where(c => blends.ContainsKey(c.Key.ToString())).Select(c => new KeyValuePair<BlendShapeKey, float>(c.Key, blends[c.Key.ToString()])));
                blends.Clear();
                break;
        }
    }
}
