using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using VRM;
using Xunit;
using static UnityEngine.HumanBodyBones;

namespace Tests;

// VMC protocol over UDP, on loopback sockets bound to free ports.
public class NetworkTests
{
    const string V = "/VMC/Ext/", P = " Canvas/Network/";
    static readonly Quaternion Turn = Quaternion.Euler(0, 30, 0);

    static Transform Bone(HumanBodyBones b) => LoadAvatar.avatarIk.GetComponent<Animator>().GetBoneTransform(b);

    static string Set(string command, object rest) => command + P + rest;

    static Session Open()
    {
        var s = new Session();
        s.Run("click Canvas/ConfigOn", "click Canvas/Config/Network");
        return s;
    }

    static UdpClient Socket() => new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)) { Client = { ReceiveTimeout = 2000 } };

    static int Port(UdpClient u) => ((IPEndPoint)u.Client.LocalEndPoint).Port;

    static int Int(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

    static string Str(byte[] d, ref int i)
    {
        int e = Array.IndexOf(d, (byte)0, i), start = i;
        i = (e + 4) & ~3; // zero-terminated, padded to 4 bytes
        return Encoding.ASCII.GetString(d, start, e - start);
    }

    /// <summary>The last bundle that arrived: "address name" to floats, in order.</summary>
    static OrderedDictionary<string, float[]> Last(UdpClient u)
    {
        IPEndPoint from = null;
        byte[] d = u.Receive(ref from);
        while (u.Available > 0) d = u.Receive(ref from);
        var m = new OrderedDictionary<string, float[]>();
        int i = 0;
        Assert.Equal("#bundle", Str(d, ref i));
        for (i += 8; i < d.Length; i += 4 + Int(d, i))
        {
            int j = i + 4;
            string a = Str(d, ref j), tags = Str(d, ref j), name = tags.Contains('s') ? Str(d, ref j) : "";
            m[a + " " + name] = tags.Where(c => c == 'f').Select((c, k) => BitConverter.Int32BitsToSingle(Int(d, j + 4 * k))).ToArray();
        }
        return m;
    }

    static byte[] Msg(string a, string name, params float[] v)
    {
        var b = new List<byte>();
        foreach (string t in new[] { V + a, "," + (name == null ? "" : "s") + new string('f', v.Length), name }.Where(t => t != null))
        {
            b.AddRange(Encoding.ASCII.GetBytes(t));
            do b.Add(0); while (b.Count % 4 != 0);
        }
        return b.Concat(v.SelectMany(f => BitConverter.GetBytes(f).Reverse())).ToArray();
    }

    [Fact]
    public void SendsRootBonesAndClipsEachFrameUntilTurnedOff()
    {
        using var s = Open();
        using var u = Socket();
        s.Run(Set("input", "SendPort " + Port(u)), Set("toggle", "Send on"));
        Bone(Head).localRotation = Turn;
        LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>().SetValue(BlendShapeKey.CreateUnknown("Smile"), 1);
        s.Run("wait 0.05");
        var m = Last(u);
        Assert.Equal(new[] { 0f, 0, 0, 0, 0, 0, 1 }, m[V + "Root/Pos root"]);
        Assert.Equal(Turn.y, m[V + "Bone/Pos Head"][4]);
        Assert.Equal(54, m.Keys.Count(k => k.StartsWith(V + "Bone")));
        Assert.Equal(1f, m[V + "Blend/Val Smile"][0]);
        Assert.Equal(V + "Blend/Apply ", m.Keys.Last());
        s.Run(Set("toggle", "Send off"), "wait 0.05");
        Assert.Equal(0, u.Available);
    }

    [Fact]
    public void SyncTogglesAndBoneGroupsLimitWhatIsSent()
    {
        using var s = Open();
        using var u = Socket();
        s.Run(new[] { "RootSync", "BlendshapeSync", "HipsSync", "Fingers", "Eyes" }.Select(t => Set("toggle", t + " off"))
            .Append(Set("input", "SendPort " + Port(u))).Append(Set("toggle", "Send on")).ToArray());
        Bone(Hips).localPosition += Vector3.up;
        Bone(Hips).localRotation = Turn;
        s.Run("wait 0.05");
        var m = Last(u);
        Assert.Equal(new[] { 0f, 0.95f, 0, 0, Turn.y, 0, Turn.w }, m[V + "Bone/Pos Hips"]);
        Assert.Equal(22, m.Count);
    }

    [Fact]
    public void ReceivedBonesRootAndClipsGoOnTheAvatar()
    {
        int port;
        using (var free = Socket()) port = Port(free);
        using var s = Open();
        using var u = Socket();
        s.Run(Set("input", "ReceivePort " + port), Set("toggle", "Fingers off"), Set("toggle", "Receive on"));
        float[] pose = { 0.5f, 1.2f, 1, Turn.x, Turn.y, Turn.z, Turn.w };
        var bundle = Encoding.ASCII.GetBytes("#bundle\0").Concat(new byte[] { 0, 0, 0, 0, 0, 0, 0, 1 });
        foreach (var msg in new[] { Msg("Bone/Pos", "Head", pose), Msg("Bone/Pos", "Hips", pose),
            Msg("Bone/Pos", "LeftIndexProximal", pose), Msg("Root/Pos", "root", pose), Msg("Blend/Val", "Smile", 1), Msg("Blend/Apply", null) })
        {
            bundle = bundle.Concat(BitConverter.GetBytes(msg.Length).Reverse()).Concat(msg);
        }
        u.Send(bundle.ToArray(), new IPEndPoint(IPAddress.Loopback, port));
        s.Run("wait 0.05");
        Assert.Equal(new Vector3(0.5f, 1.2f, 1), LoadAvatar.avatarIk.references.root.localPosition);
        Assert.Equal(new Vector3(0.5f, 1.2f, 1), Bone(Hips).localPosition);
        Assert.Equal(Turn.y, Bone(Head).localRotation.y);
        Assert.Equal(Quaternion.identity, Bone(LeftIndexProximal).localRotation);
        Assert.Contains("Fcl_ALL_Joy=100", s.Show("AvatarContainer/avatar/Body"));
    }

    [Fact]
    public void PanelShowsTheSettingsAndKeepsTheOldPortOnBadInput()
    {
        using var s = Open();
        Assert.Contains("not in a correct format", s.Run(Set("input", "SendPort abc"), Set("input", "ReceivePort 40100"), Set("toggle", "Head off")));
        s.Run("click Canvas/Config/Network", "click Canvas/Config/Network");
        Assert.Contains("\"39539\"", s.Show(P.Trim() + "SendPort"));
        Assert.Contains("\"40100\"", s.Show(P.Trim() + "ReceivePort"));
        Assert.Contains("isOn=False", s.Show(P.Trim() + "Head"));
        Assert.Contains("isOn=True", s.Show(P.Trim() + "Fingers"));
    }
}
