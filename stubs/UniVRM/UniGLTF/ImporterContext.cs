// Stand-in for UniGLTF's ImporterContext: reads a GLB file (header, JSON chunk, BIN chunk), builds one
// GameObject per glTF node under a root named after the file, converting glTF's right-handed space to
// Unity's by reversing Z (position (x, y, -z), rotation (-x, -y, z, w), as for VRM 0.x), and gives nodes with a mesh a
// SkinnedMeshRenderer whose Mesh holds the morph target names (no geometry). Renderers start hidden.
// A file that fails to load throws, and what was built of it is destroyed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace UniGLTF
{
    public class ImporterContext
    {
        public GameObject Root;
        public List<Transform> Nodes = new List<Transform>();
        public List<Mesh> Meshes = new List<Mesh>();

        protected JsonElement Json;
        protected byte[] Bin = new byte[0];
        string rootName = "GLTF";

        public void Load(string path)
        {
            Parse(path);
            Load();
        }

        public void Parse(string path)
        {
            rootName = Path.GetFileNameWithoutExtension(path);
            ParseGlb(File.ReadAllBytes(path));
        }

        void ParseGlb(byte[] bytes)
        {
            if (bytes.Length < 20 || BitConverter.ToUInt32(bytes, 0) != 0x46546C67)
                throw new InvalidDataException("not a GLB file (no glTF header)");
            if (BitConverter.ToUInt32(bytes, 4) != 2)
                throw new InvalidDataException("unsupported GLB version " + BitConverter.ToUInt32(bytes, 4));
            int length = (int)Math.Min(BitConverter.ToUInt32(bytes, 8), (uint)bytes.Length);
            string json = null;
            for (int pos = 12; pos + 8 <= length;)
            {
                int size = BitConverter.ToInt32(bytes, pos);
                uint type = BitConverter.ToUInt32(bytes, pos + 4);
                if (size < 0 || pos + 8 + size > length) throw new InvalidDataException("GLB chunk runs past the end of the file");
                if (type == 0x4E4F534A && json == null) json = Encoding.UTF8.GetString(bytes, pos + 8, size);
                else if (type == 0x004E4942) Bin = new ArraySegment<byte>(bytes, pos + 8, size).ToArray();
                pos += 8 + size;
            }
            if (json == null) throw new InvalidDataException("GLB file has no JSON chunk");
            Json = JsonDocument.Parse(json).RootElement;
        }

        public void Load()
        {
            if (Json.ValueKind != JsonValueKind.Object) throw new InvalidOperationException("Parse a file before Load");
            Root = new GameObject(rootName);
            var nodes = Array(Json, "nodes");
            var used = new HashSet<string>();
            for (int i = 0; i < nodes.Count; i++)
            {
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
            var sceneNodes = new List<int>();
            var scenes = Array(Json, "scenes");
            if (scenes.Count > 0)
            {
                foreach (var n in Array(scenes[Int(Json, "scene", 0)], "nodes")) sceneNodes.Add(n.GetInt32());
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (!isChild[i] && !sceneNodes.Contains(i)) sceneNodes.Add(i);
            }
            foreach (int i in sceneNodes) Nodes[i].SetParent(Root.transform, false);
            for (int i = 0; i < nodes.Count; i++) SetLocalPose(Nodes[i], nodes[i]);

            foreach (var m in Array(Json, "meshes")) Meshes.Add(LoadMesh(m, Meshes.Count));
            for (int i = 0; i < nodes.Count; i++)
            {
                int mesh = Int(nodes[i], "mesh", -1);
                if (mesh < 0) continue;
                var renderer = Nodes[i].gameObject.AddComponent<SkinnedMeshRenderer>();
                renderer.sharedMesh = Meshes[mesh];
                renderer.enabled = false;
                int skin = Int(nodes[i], "skin", -1);
                if (skin >= 0)
                {
                    var joints = new List<Transform>();
                    foreach (var j in Array(Array(Json, "skins")[skin], "joints")) joints.Add(Nodes[j.GetInt32()]);
                    renderer.bones = joints.ToArray();
                    renderer.rootBone = joints.Count > 0 ? joints[0] : null;
                }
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

        // The first renderer of glTF mesh index, or null.
        protected SkinnedMeshRenderer RendererOfMesh(int mesh)
        {
            if (mesh < 0 || mesh >= Meshes.Count) return null;
            foreach (var r in Root.GetComponentsInChildren<SkinnedMeshRenderer>(true))
            {
                if (r.sharedMesh == Meshes[mesh]) return r;
            }
            return null;
        }

        // The "a/b/c" path from the root to t, as Transform.Find takes it.
        protected string RelativePath(Transform t)
        {
            string path = null;
            for (; t != null && t != Root.transform; t = t.parent) path = path == null ? t.name : t.name + "/" + path;
            return path ?? "";
        }

        Mesh LoadMesh(JsonElement m, int index)
        {
            var mesh = new Mesh();
            mesh.name = Str(m, "name", "mesh" + index);
            var primitives = Array(m, "primitives");
            JsonElement extras;
            var names = Array(m.TryGetProperty("extras", out extras) ? extras : default, "targetNames");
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
            var m = Array(node, "matrix");
            if (m.Count == 16)
            {
                Func<int, float> f = i => m[i].GetSingle();
                var x = new Vector3(f(0), f(1), f(2));
                var y = new Vector3(f(4), f(5), f(6));
                var z = new Vector3(f(8), f(9), f(10));
                t.localPosition = ReverseZ(new Vector3(f(12), f(13), f(14)));
                t.localRotation = Quaternion.LookRotation(-ReverseZ(z), ReverseZ(y));
                t.localScale = new Vector3(x.magnitude, y.magnitude, z.magnitude);
                return;
            }
            var p = Array(node, "translation");
            if (p.Count == 3) t.localPosition = ReverseZ(new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle()));
            var r = Array(node, "rotation");
            if (r.Count == 4) t.localRotation = new Quaternion(0f - r[0].GetSingle(), 0f - r[1].GetSingle(), r[2].GetSingle(), r[3].GetSingle());
            var s = Array(node, "scale");
            if (s.Count == 3) t.localScale = new Vector3(s[0].GetSingle(), s[1].GetSingle(), s[2].GetSingle());
        }

        protected static Vector3 ReverseZ(Vector3 v)
        {
            return new Vector3(v.x, v.y, 0f - v.z);
        }

        // JSON helpers: a missing member or a value of the wrong kind reads as the default.
        protected static List<JsonElement> Array(JsonElement e, string name)
        {
            var list = new List<JsonElement>();
            JsonElement v;
            if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.Array)
                list.AddRange(v.EnumerateArray());
            return list;
        }

        protected static bool TryGet(JsonElement e, string name, out JsonElement v)
        {
            v = default;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind != JsonValueKind.Null;
        }

        protected static int Int(JsonElement e, string name, int def)
        {
            JsonElement v;
            return TryGet(e, name, out v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : def;
        }

        protected static float Float(JsonElement e, string name, float def)
        {
            JsonElement v;
            return TryGet(e, name, out v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : def;
        }

        protected static string Str(JsonElement e, string name, string def)
        {
            JsonElement v;
            return TryGet(e, name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def;
        }

        protected static Vector3 Vec3(JsonElement e, string name, Vector3 def)
        {
            JsonElement v;
            if (!TryGet(e, name, out v)) return def;
            return new Vector3(Float(v, "x", def.x), Float(v, "y", def.y), Float(v, "z", def.z));
        }
    }
}
