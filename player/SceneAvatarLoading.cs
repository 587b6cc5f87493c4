using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRM;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The avatar's own menu entries (scene bundle, title, quit), the debug object, and the
        /// floor that an external scene replaces; built after the settings panels, so the Lighting
        /// entry, which an external scene greys out too, is there.
        /// </summary>
        static partial void BuildAvatarLoading()
        {
            MakeButton(menu, "LoadScene", "Load scene").onClick.AddListener(Get<LoadScene>(Go("SceneLoader", null, typeof(LoadScene))).DoLoadScene);
            MakeButton(menu, "ReturnTitle", "Return to title").onClick.AddListener(loadAvatar.ReturnTitle);
            MakeButton(menu, "Quit", "Quit").onClick.AddListener(loadAvatar.Quit);
            Go("DebugTools", null, typeof(DebugTools));
            loadAvatar.disableIfScene = new[] { Go("Floor", null), menu.Find("LoadScene").gameObject, menu.Find("Lighting").gameObject };
        }
    }

    /// <summary>
    /// Stands in for the asset bundles that Unity's editor would build: an avatar bundle made from
    /// a VRM model file under another name (its clips become ExpressionInfo, its vowels LipSyncInfo,
    /// its forearms IKTwists, its root an EyeTrack), and a .trscene bundle whose one scene holds a
    /// root object for each line of the file (see MakeSceneObject).
    /// </summary>
    public static class Bundles
    {
        static Transform holder;

        public static void RegisterAvatar(string path)
        {
            if (!File.Exists(path)) return;
            if (holder == null)
            {
                holder = new GameObject("BundleAssets").transform;
                holder.gameObject.SetActive(false);
            }
            var assets = new Dictionary<string, Object>();
            try
            {
                var context = new VRMImporterContext();
                context.Load(path);
                assets["Assets/" + context.Root.name + ".prefab"] = MakeAvatar(context.Root);
            }
            catch (System.Exception)
            {
                // Not a model: the bundle holds nothing.
            }
            AssetBundle.Register(path, new AssetBundle(assets));
        }

        static GameObject MakeAvatar(GameObject root)
        {
            root.transform.SetParent(holder, false);
            var proxy = root.GetComponent<VRMBlendShapeProxy>();
            var info = root.AddComponent<ExpressionInfo>();
            info.expressions = proxy.BlendShapeAvatar.Clips.Select(clip => new ExpressionInfo.Expression
            {
                name = clip.BlendShapeName,
                morphArrays = clip.Values.GroupBy(v => v.RelativePath).Select(g =>
                {
                    var values = new float[root.transform.Find(g.Key).GetComponent<SkinnedMeshRenderer>().sharedMesh.blendShapeCount];
                    foreach (var v in g) values[v.Index] = v.Weight;
                    return new ExpressionInfo.MorphArray { renderer = g.Key, morphValues = values };
                }).ToArray()
            }).ToArray();
            var lipSync = root.AddComponent<LipSyncInfo>();
            var vowels = new[] { BlendShapePreset.A, BlendShapePreset.E, BlendShapePreset.I, BlendShapePreset.O, BlendShapePreset.U };
            for (int i = 0; i < 5; i++)
            {
                lipSync.blendshapeExpression[10 + i] = proxy.BlendShapeAvatar.Clips.FirstOrDefault(c => c.Preset == vowels[i])?.BlendShapeName;
            }
            var animator = root.GetComponent<Animator>();
            foreach (var (arm, hand) in new[] { (HumanBodyBones.LeftLowerArm, HumanBodyBones.LeftHand), (HumanBodyBones.RightLowerArm, HumanBodyBones.RightHand) })
            {
                animator.GetBoneTransform(arm).gameObject.AddComponent<IKTwist>().targetBone = animator.GetBoneTransform(hand);
            }
            root.AddComponent<EyeTrack>();
            foreach (var c in new Component[] { proxy, root.GetComponent<VRMLookAtHead>(), root.GetComponent<VRMLookAtBoneApplyer>(), root.GetComponent<VRMFirstPerson>() })
            {
                if (c != null) Object.DestroyImmediate(c);
            }
            foreach (var r in root.GetComponentsInChildren<Renderer>(true)) r.enabled = true;
            return root;
        }

        public static void RegisterScene(string path)
        {
            if (!File.Exists(path)) return;
            string[][] lines = File.ReadAllLines(path).Select(l => l.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)).Where(l => l.Length > 0).ToArray();
            AssetBundle.Register(path, new AssetBundle(new Dictionary<string, Object>(), path));
            SceneManager.RegisterScene(path, () =>
            {
                foreach (var line in lines) MakeSceneObject(line);
            });
        }

        /// <summary>A line "NAME [SCRIPT] [x=X y=Y z=Z] [FIELD=VALUE...]": an object, one game script on it, its position and float fields.</summary>
        static void MakeSceneObject(string[] line)
        {
            var go = new GameObject(line[0]);
            go.SetActive(false);
            Component script = line.Length > 1 && !line[1].Contains("=") ? go.AddComponent(typeof(LoadAvatar).Assembly.GetType(line[1])) : null;
            var position = Vector3.zero;
            foreach (var pair in line.Skip(1).Where(w => w.Contains("=")).Select(w => w.Split('=')))
            {
                float value = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture);
                if (pair[0] == "x") position.x = value;
                else if (pair[0] == "y") position.y = value;
                else if (pair[0] == "z") position.z = value;
                else script.GetType().GetField(pair[0]).SetValue(script, value);
            }
            go.transform.position = position;
            go.SetActive(true);
        }
    }
}
