// Stand-in for UniGLTF's ImporterContext: builds a GLB's node tree and meshes (morph names only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace UniGLTF;

public class ImporterContext
{
    public GameObject Root;
    public List<Transform> Nodes = new();
    public List<Mesh> Meshes = new();
    protected JsonElement Json;

    public void Load(string path)
    {
        var bytes = File.ReadAllBytes(path);
        if (bytes.Length < 20 || BitConverter.ToUInt32(bytes, 0) != 0x46546C67)
            throw new InvalidDataException("not a GLB file (no glTF header)");
        if (BitConverter.ToUInt32(bytes, 4) != 2)
            throw new InvalidDataException("unsupported GLB version " + BitConverter.ToUInt32(bytes, 4));
        int length = (int)Math.Min(BitConverter.ToUInt32(bytes, 8), (uint)bytes.Length);
        string json = null;
        for (int pos = 12; pos + 8 <= length;)
        {
            int size = BitConverter.ToInt32(bytes, pos);
            if (size < 0 || pos + 8 + size > length) throw new InvalidDataException("GLB chunk runs past the end of the file");
            if (BitConverter.ToUInt32(bytes, pos + 4) == 0x4E4F534A && json == null) json = Encoding.UTF8.GetString(bytes, pos + 8, size);
            pos += 8 + size;
        }
        if (json == null) throw new InvalidDataException("GLB file has no JSON chunk");
        Json = JsonDocument.Parse(json).RootElement;

        Root = new GameObject(Path.GetFileNameWithoutExtension(path));
        var nodes = Array(Json, "nodes");
        var used = new HashSet<string>();
        for (int i = 0; i < nodes.Count; i++)
        {
            // A glTF node's name may repeat, so a later duplicate gets "_" and its node index
            // added; this keeps every GameObject name unique, which Transform.Find and
            // RelativePath depend on.
            string name = Str(nodes[i], "name", "node" + i);
            if (!used.Add(name)) used.Add(name = name + "_" + i);
            Nodes.Add(new GameObject(name).transform);
        }
        var isChild = new bool[nodes.Count];
        for (int i = 0; i < nodes.Count; i++)
        {
            foreach (var c in Array(nodes[i], "children"))
            {
                Nodes[c.GetInt32()].SetParent(Nodes[i], false);
                isChild[c.GetInt32()] = true;
            }
        }
        // The scene's nodes go under the root first, then any other top-level node.
        var scenes = Array(Json, "scenes");
        var top = scenes.Count > 0 ? Array(scenes[Int(Json, "scene", 0)], "nodes").Select(n => n.GetInt32()).ToList() : new List<int>();
        top.AddRange(Enumerable.Range(0, nodes.Count).Where(i => !isChild[i] && !top.Contains(i)).ToList());
        foreach (int i in top) Nodes[i].SetParent(Root.transform, false);
        for (int i = 0; i < nodes.Count; i++) SetLocalPose(Nodes[i], nodes[i]);

        // UniGLTF also reads each mesh's vertices, indices, skin, materials and textures; this
        // stub gives a mesh no geometry, only one empty blend-shape frame per morph name, so
        // nothing it builds can render.
        foreach (var m in Array(Json, "meshes")) Meshes.Add(LoadMesh(m));
        for (int i = 0; i < nodes.Count; i++)
        {
            int mesh = Int(nodes[i], "mesh", -1);
            if (mesh < 0) continue;
            // UniGLTF gives a mesh that has neither skin nor morph targets a MeshFilter and
            // MeshRenderer; this stub adds a SkinnedMeshRenderer to every node that names a mesh.
            var renderer = Nodes[i].gameObject.AddComponent<SkinnedMeshRenderer>();
            renderer.sharedMesh = Meshes[mesh];
            renderer.enabled = false;
        }
        try
        {
            OnLoadModel();
        }
        catch
        {
            UnityEngine.Object.DestroyImmediate(Root);
            Root = null;
            throw;
        }
    }

    protected virtual void OnLoadModel()
    {
    }

    protected SkinnedMeshRenderer RendererOfMesh(int mesh)
    {
        if (mesh < 0 || mesh >= Meshes.Count) return null;
        return Root.GetComponentsInChildren<SkinnedMeshRenderer>(true).FirstOrDefault(r => r.sharedMesh == Meshes[mesh]);
    }

    // The "a/b/c" path from the root to t, as Transform.Find takes it.
    protected string RelativePath(Transform t)
    {
        string path = null;
        for (; t != null && t != Root.transform; t = t.parent) path = path == null ? t.name : t.name + "/" + path;
        return path ?? "";
    }

    static Mesh LoadMesh(JsonElement m)
    {
        var mesh = new Mesh();
        var primitives = Array(m, "primitives");
        var names = Array(m.TryGetProperty("extras", out var extras) ? extras : default, "targetNames");
        if (names.Count == 0 && primitives.Count > 0 && primitives[0].TryGetProperty("extras", out extras))
            names = Array(extras, "targetNames");
        int count = primitives.Count > 0 ? Array(primitives[0], "targets").Count : 0;
        for (int k = 0; k < Math.Max(count, names.Count); k++)
        {
            string name = k < names.Count ? names[k].GetString() : "morph" + k;
            if (mesh.GetBlendShapeIndex(name) >= 0) name += "_" + k;
            mesh.AddBlendShapeFrame(name, 100f, new Vector3[0], null, null);
        }
        return mesh;
    }

    static void SetLocalPose(Transform t, JsonElement node)
    {
        var m = Floats(node, "matrix", 16);
        if (m != null)
        {
            t.localPosition = ReverseZ(V3(m, 12));
            t.localRotation = Quaternion.LookRotation(-ReverseZ(V3(m, 8)), ReverseZ(V3(m, 4)));
            t.localScale = new Vector3(V3(m, 0).magnitude, V3(m, 4).magnitude, V3(m, 8).magnitude);
            return;
        }
        var p = Floats(node, "translation", 3);
        if (p != null) t.localPosition = ReverseZ(V3(p, 0));
        var r = Floats(node, "rotation", 4);
        if (r != null) t.localRotation = new Quaternion(0f - r[0], 0f - r[1], r[2], r[3]);
        var s = Floats(node, "scale", 3);
        if (s != null) t.localScale = V3(s, 0);
    }

    static Vector3 V3(float[] a, int i) => new Vector3(a[i], a[i + 1], a[i + 2]);
    protected static Vector3 ReverseZ(Vector3 v) => new Vector3(v.x, v.y, 0f - v.z);

    // JSON helpers: a missing member or a value of the wrong kind reads as the default.
    static float[] Floats(JsonElement e, string name, int count)
    {
        var a = Array(e, name);
        return a.Count == count ? a.Select(x => x.GetSingle()).ToArray() : null;
    }

    protected static List<JsonElement> Array(JsonElement e, string name) => TryGet(e, name, out var v) && v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().ToList() : new();

    protected static bool TryGet(JsonElement e, string name, out JsonElement v)
    {
        v = default;
        return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind != JsonValueKind.Null;
    }

    protected static int Int(JsonElement e, string name, int def) => TryGet(e, name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : def;
    protected static float Float(JsonElement e, string name, float def) => TryGet(e, name, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : def;
    protected static string Str(JsonElement e, string name, string def) => TryGet(e, name, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;
}
