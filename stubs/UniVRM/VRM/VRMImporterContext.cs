// Stand-in for UniVRM's VRMImporterContext: after the glTF tree is built, reads extensions.VRM and
// sets up the avatar: a humanoid Avatar on an Animator (from humanoid.humanBones), a
// VRMBlendShapeProxy with one BlendShapeClip per blendShapeMaster group, VRMFirstPerson,
// VRMLookAtHead with its eye bone applier, and a VRMSpringBone per secondaryAnimation bone group.
// A file without the VRM extension, or whose humanoid is not valid, throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UniGLTF;
using UniHumanoid;
using UnityEngine;

namespace VRM
{
    public class VRMImporterContext : ImporterContext
    {
        public AvatarDescription AvatarDescription;

        protected override void OnLoadModel()
        {
            JsonElement extensions, vrm;
            if (!TryGet(Json, "extensions", out extensions) || !TryGet(extensions, "VRM", out vrm))
                throw new InvalidDataException("not a VRM file: no extensions.VRM");
            JsonElement humanoid, firstPerson, master, secondary;
            TryGet(vrm, "humanoid", out humanoid);
            TryGet(vrm, "firstPerson", out firstPerson);
            TryGet(vrm, "blendShapeMaster", out master);
            TryGet(vrm, "secondaryAnimation", out secondary);

            LoadHumanoid(humanoid);
            LoadBlendShapes(master);
            var animator = Root.GetComponent<Animator>();
            var head = animator.GetBoneTransform(HumanBodyBones.Head);

            var fp = Root.AddComponent<VRMFirstPerson>();
            int fpBone = Int(firstPerson, "firstPersonBone", -1);
            fp.FirstPersonBone = fpBone >= 0 && fpBone < Nodes.Count ? Nodes[fpBone] : head;
            fp.FirstPersonOffset = ReverseZ(Vec3(firstPerson, "firstPersonBoneOffset", Vector3.zero));
            foreach (var a in Array(firstPerson, "meshAnnotations"))
            {
                FirstPersonFlag flag;
                Enum.TryParse(Str(a, "firstPersonFlag", "Auto"), true, out flag);
                var renderer = RendererOfMesh(Int(a, "mesh", -1));
                if (renderer != null) fp.Renderers.Add(new VRMFirstPerson.RendererFirstPersonFlags { Renderer = renderer, FirstPersonFlag = flag });
            }

            var lookAt = Root.AddComponent<VRMLookAtHead>();
            lookAt.Head = head;
            if (Str(firstPerson, "lookAtTypeName", "Bone") == "Bone")
            {
                var eyes = Root.AddComponent<VRMLookAtBoneApplyer>();
                eyes.LeftEye = animator.GetBoneTransform(HumanBodyBones.LeftEye);
                eyes.RightEye = animator.GetBoneTransform(HumanBodyBones.RightEye);
                JsonElement range;
                if (TryGet(firstPerson, "lookAtHorizontalOuter", out range)) { eyes.HorizontalInput = Float(range, "xRange", 90f); eyes.HorizontalOutput = Float(range, "yRange", 10f); }
                if (TryGet(firstPerson, "lookAtVerticalUp", out range)) { eyes.VerticalUpInput = Float(range, "xRange", 90f); eyes.VerticalUpOutput = Float(range, "yRange", 10f); }
                if (TryGet(firstPerson, "lookAtVerticalDown", out range)) { eyes.VerticalDownInput = Float(range, "xRange", 90f); eyes.VerticalDownOutput = Float(range, "yRange", 10f); }
            }

            var groups = Array(secondary, "boneGroups");
            if (groups.Count > 0)
            {
                var holder = new GameObject("secondary");
                holder.transform.SetParent(Root.transform, false);
                foreach (var g in groups)
                {
                    var sb = holder.AddComponent<VRMSpringBone>();
                    sb.m_comment = Str(g, "comment", "");
                    sb.m_stiffnessForce = Float(g, "stiffiness", 1f);
                    sb.m_gravityPower = Float(g, "gravityPower", 0f);
                    sb.m_gravityDir = ReverseZ(Vec3(g, "gravityDir", new Vector3(0f, -1f, 0f)));
                    sb.m_dragForce = Float(g, "dragForce", 0.4f);
                    int center = Int(g, "center", -1);
                    sb.m_center = center >= 0 && center < Nodes.Count ? Nodes[center] : null;
                    sb.m_hitRadius = Float(g, "hitRadius", 0.02f);
                    foreach (var b in Array(g, "bones")) sb.RootBones.Add(Nodes[b.GetInt32()]);
                    sb.Setup(true);
                }
            }
        }

        void LoadHumanoid(JsonElement humanoid)
        {
            var desc = ScriptableObject.CreateInstance<AvatarDescription>();
            desc.name = "AvatarDescription";
            desc.armStretch = Float(humanoid, "armStretch", desc.armStretch);
            desc.legStretch = Float(humanoid, "legStretch", desc.legStretch);
            desc.upperArmTwist = Float(humanoid, "upperArmTwist", desc.upperArmTwist);
            desc.lowerArmTwist = Float(humanoid, "lowerArmTwist", desc.lowerArmTwist);
            desc.upperLegTwist = Float(humanoid, "upperLegTwist", desc.upperLegTwist);
            desc.lowerLegTwist = Float(humanoid, "lowerLegTwist", desc.lowerLegTwist);
            desc.feetSpacing = Float(humanoid, "feetSpacing", 0f);
            JsonElement dof;
            desc.hasTranslationDoF = TryGet(humanoid, "hasTranslationDoF", out dof) && dof.ValueKind == JsonValueKind.True;
            var limits = new List<BoneLimit>();
            foreach (var hb in Array(humanoid, "humanBones"))
            {
                string bone = Str(hb, "bone", "");
                int node = Int(hb, "node", -1);
                HumanBodyBones human;
                if (node < 0 || node >= Nodes.Count || bone.Length == 0 || !Enum.TryParse(bone, true, out human)
                    || human == HumanBodyBones.LastBone || !Enum.IsDefined(typeof(HumanBodyBones), human))
                {
                    Debug.LogWarning("VRM humanoid: skipped bone '" + bone + "' (node " + node + ")");
                    continue;
                }
                JsonElement useDefault;
                bool useDefaults = !TryGet(hb, "useDefaultValues", out useDefault) || useDefault.ValueKind != JsonValueKind.False;
                limits.Add(new BoneLimit { humanBone = human, boneName = Nodes[node].name, useDefaultValues = useDefaults });
            }
            desc.human = limits.ToArray();
            AvatarDescription = desc;

            var avatar = AvatarBuilder.BuildHumanAvatar(Root, desc.ToHumanDescription(Root.transform));
            avatar.name = Root.name;
            if (!avatar.isValid || !avatar.isHuman)
                throw new InvalidDataException("VRM humanoid does not make a valid humanoid avatar");
            Root.AddComponent<Animator>().avatar = avatar;
        }

        void LoadBlendShapes(JsonElement master)
        {
            var blendShapeAvatar = ScriptableObject.CreateInstance<BlendShapeAvatar>();
            blendShapeAvatar.name = "BlendShape";
            foreach (var g in Array(master, "blendShapeGroups"))
            {
                var clip = ScriptableObject.CreateInstance<BlendShapeClip>();
                BlendShapePreset preset;
                string presetName = Str(g, "presetName", "unknown");
                if (!Enum.TryParse(presetName, true, out preset) || !Enum.IsDefined(typeof(BlendShapePreset), preset))
                    preset = BlendShapePreset.Unknown;
                clip.Preset = preset;
                clip.BlendShapeName = Str(g, "name", preset.ToString());
                clip.name = clip.BlendShapeName;
                var binds = new List<BlendShapeBinding>();
                foreach (var b in Array(g, "binds"))
                {
                    var renderer = RendererOfMesh(Int(b, "mesh", -1));
                    if (renderer == null) continue;
                    binds.Add(new BlendShapeBinding { RelativePath = RelativePath(renderer.transform), Index = Int(b, "index", 0), Weight = Float(b, "weight", 100f) });
                }
                clip.Values = binds.ToArray();
                blendShapeAvatar.Clips.Add(clip);
            }
            Root.AddComponent<VRMBlendShapeProxy>().BlendShapeAvatar = blendShapeAvatar;
        }
    }
}
