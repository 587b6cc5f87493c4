// Stand-in for UniVRM's VRMImporterContext: sets the avatar up from extensions.VRM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UniGLTF;
using UniHumanoid;
using UnityEngine;

namespace VRM;

public class VRMImporterContext : ImporterContext
{
    public AvatarDescription AvatarDescription;

    protected override void OnLoadModel()
    {
        if (!TryGet(Json, "extensions", out var extensions) || !TryGet(extensions, "VRM", out var vrm))
            throw new InvalidDataException("not a VRM file: no extensions.VRM");
        TryGet(vrm, "humanoid", out var humanoid);
        TryGet(vrm, "firstPerson", out var firstPerson);
        TryGet(vrm, "blendShapeMaster", out var master);
        TryGet(vrm, "secondaryAnimation", out var secondary);

        LoadHumanoid(humanoid);
        LoadBlendShapes(master);
        var animator = Root.GetComponent<Animator>();
        var head = animator.GetBoneTransform(HumanBodyBones.Head);

        var fp = Root.AddComponent<VRMFirstPerson>();
        int fpBone = Int(firstPerson, "firstPersonBone", -1);
        fp.FirstPersonBone = fpBone >= 0 && fpBone < Nodes.Count ? Nodes[fpBone] : head;
        TryGet(firstPerson, "firstPersonBoneOffset", out var offset);
        fp.FirstPersonOffset = ReverseZ(new Vector3(Float(offset, "x", 0f), Float(offset, "y", 0f), Float(offset, "z", 0f)));
        foreach (var a in Array(firstPerson, "meshAnnotations"))
        {
            Enum.TryParse(Str(a, "firstPersonFlag", "Auto"), true, out FirstPersonFlag flag);
            var renderer = RendererOfMesh(Int(a, "mesh", -1));
            if (renderer != null) fp.Renderers.Add(new VRMFirstPerson.RendererFirstPersonFlags { Renderer = renderer, FirstPersonFlag = flag });
        }

        Root.AddComponent<VRMLookAtHead>().Head = head;
        // Only the Bone look-at type gets an applier here; for BlendShape, UniVRM adds a
        // VRMLookAtBlendShapeApplyer.
        if (Str(firstPerson, "lookAtTypeName", "Bone") == "Bone")
        {
            var eyes = Root.AddComponent<VRMLookAtBoneApplyer>();
            eyes.LeftEye = animator.GetBoneTransform(HumanBodyBones.LeftEye);
            eyes.RightEye = animator.GetBoneTransform(HumanBodyBones.RightEye);
            // lookAtHorizontalInner is not read here, while UniVRM uses it for each eye's inward
            // turn.
            Range(firstPerson, "lookAtHorizontalOuter", ref eyes.HorizontalInput, ref eyes.HorizontalOutput);
            Range(firstPerson, "lookAtVerticalUp", ref eyes.VerticalUpInput, ref eyes.VerticalUpOutput);
            Range(firstPerson, "lookAtVerticalDown", ref eyes.VerticalDownInput, ref eyes.VerticalDownOutput);
        }

        var groups = Array(secondary, "boneGroups");
        if (groups.Count == 0) return;
        var holder = new GameObject("secondary");
        holder.transform.SetParent(Root.transform, false);
        foreach (var g in groups)
        {
            // Only the bones are read here; UniVRM also applies each group's stiffness, gravity,
            // drag, hit radius and collider groups.
            var sb = holder.AddComponent<VRMSpringBone>();
            foreach (var b in Array(g, "bones")) sb.RootBones.Add(Nodes[b.GetInt32()]);
            sb.Setup(true);
        }
    }

    static void Range(JsonElement firstPerson, string name, ref float input, ref float output)
    {
        if (!TryGet(firstPerson, name, out var range)) return;
        input = Float(range, "xRange", 90f);
        output = Float(range, "yRange", 10f);
    }

    void LoadHumanoid(JsonElement humanoid)
    {
        var desc = ScriptableObject.CreateInstance<AvatarDescription>();
        desc.upperArmTwist = Float(humanoid, "upperArmTwist", desc.upperArmTwist);
        var limits = new List<BoneLimit>();
        foreach (var hb in Array(humanoid, "humanBones"))
        {
            string bone = Str(hb, "bone", "");
            int node = Int(hb, "node", -1);
            if (node < 0 || node >= Nodes.Count || bone.Length == 0 || !Enum.TryParse(bone, true, out HumanBodyBones human)
                || human == HumanBodyBones.LastBone || !Enum.IsDefined(typeof(HumanBodyBones), human))
            {
                Debug.LogWarning("VRM humanoid: skipped bone '" + bone + "' (node " + node + ")");
                continue;
            }
            limits.Add(new BoneLimit { humanBone = human, boneName = Nodes[node].name });
        }
        desc.human = limits.ToArray();
        AvatarDescription = desc;

        var avatar = AvatarBuilder.BuildHumanAvatar(Root, desc.ToHumanDescription());
        if (!avatar.isValid || !avatar.isHuman)
            throw new InvalidDataException("VRM humanoid does not make a valid humanoid avatar");
        Root.AddComponent<Animator>().avatar = avatar;
    }

    void LoadBlendShapes(JsonElement master)
    {
        var blendShapeAvatar = ScriptableObject.CreateInstance<BlendShapeAvatar>();
        foreach (var g in Array(master, "blendShapeGroups"))
        {
            var clip = ScriptableObject.CreateInstance<BlendShapeClip>();
            if (!Enum.TryParse(Str(g, "presetName", "unknown"), true, out BlendShapePreset preset) || !Enum.IsDefined(typeof(BlendShapePreset), preset))
                preset = BlendShapePreset.Unknown;
            clip.Preset = preset;
            clip.BlendShapeName = Str(g, "name", preset.ToString());
            var binds = new List<BlendShapeBinding>();
            // Only binds are read here; UniVRM also reads each group's materialValues and
            // isBinary.
            foreach (var b in Array(g, "binds"))
            {
                var renderer = RendererOfMesh(Int(b, "mesh", -1));
                if (renderer != null) binds.Add(new BlendShapeBinding { RelativePath = RelativePath(renderer.transform), Index = Int(b, "index", 0), Weight = Float(b, "weight", 100f) });
            }
            clip.Values = binds.ToArray();
            blendShapeAvatar.Clips.Add(clip);
        }
        Root.AddComponent<VRMBlendShapeProxy>().BlendShapeAvatar = blendShapeAvatar;
    }
}
