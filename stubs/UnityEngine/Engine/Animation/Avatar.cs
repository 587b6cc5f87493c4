// Stand-in for Unity's humanoid Avatar and AvatarBuilder: BuildHumanAvatar checks a HumanDescription
// against the GameObject's hierarchy and keeps the human bone map (HumanBodyBones -> transform name);
// an Animator resolves those names under its own transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Avatar : Object
    {
        HumanDescription description;
        readonly Dictionary<HumanBodyBones, string> boneMap = new Dictionary<HumanBodyBones, string>();
        bool valid;

        internal Avatar()
        {
        }

        public bool isValid
        {
            get { return valid; }
        }

        public bool isHuman
        {
            get { return valid && boneMap.Count > 0; }
        }

        public HumanDescription humanDescription
        {
            get { return description; }
        }

        // The transform named for this bone at or under root, or null when the bone is not mapped.
        internal Transform FindBone(Transform root, HumanBodyBones bone)
        {
            string boneName;
            if (root == null || !boneMap.TryGetValue(bone, out boneName)) return null;
            return FindByName(root, boneName);
        }

        internal static Transform FindByName(Transform t, string boneName)
        {
            if (t.name == boneName) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = FindByName(t.GetChild(i), boneName);
                if (found != null) return found;
            }
            return null;
        }

        internal static HumanBodyBones ParseHumanName(string humanName)
        {
            int i = Array.IndexOf(Enum.GetNames(typeof(HumanBodyBones)), (humanName ?? "").Replace(" ", ""));
            return i < 0 ? HumanBodyBones.LastBone : (HumanBodyBones)i;
        }

        internal void Build(GameObject root, HumanDescription desc)
        {
            description = desc;
            valid = root != null;
            foreach (var hb in desc.human ?? new HumanBone[0])
            {
                var bone = ParseHumanName(hb.humanName);
                if (bone == HumanBodyBones.LastBone)
                {
                    Debug.LogError("AvatarBuilder: unknown human bone name '" + hb.humanName + "'");
                    valid = false;
                }
                else if (root == null || FindByName(root.transform, hb.boneName) == null)
                {
                    Debug.LogError("AvatarBuilder: transform '" + hb.boneName + "' not found under the avatar root");
                    valid = false;
                }
                else
                {
                    boneMap[bone] = hb.boneName;
                }
            }
            var missing = new List<string>();
            for (int i = 0; i < HumanTrait.BoneCount; i++)
            {
                if (HumanTrait.RequiredBone(i) && !boneMap.ContainsKey((HumanBodyBones)i)) missing.Add(((HumanBodyBones)i).ToString());
            }
            if (missing.Count > 0)
            {
                Debug.LogError("AvatarBuilder: required human bones not mapped: " + string.Join(", ", missing));
                valid = false;
            }
        }
    }

    public static class AvatarBuilder
    {
        public static Avatar BuildHumanAvatar(GameObject go, HumanDescription humanDescription)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            var avatar = new Avatar();
            avatar.Build(go, humanDescription);
            return avatar;
        }
    }

    public struct HumanDescription
    {
        public HumanBone[] human;
        public SkeletonBone[] skeleton;
        public float upperArmTwist;
        public float lowerArmTwist;
        public float upperLegTwist;
        public float lowerLegTwist;
        public float armStretch;
        public float legStretch;
        public float feetSpacing;
        public bool hasTranslationDoF;
    }

    public struct HumanBone
    {
        public string boneName;
        public string humanName;
        public HumanLimit limit;
    }

    public struct HumanLimit
    {
        public bool useDefaultValues;
        public Vector3 min;
        public Vector3 max;
        public Vector3 center;
        public float axisLength;
    }

    public struct SkeletonBone
    {
        public string name;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }
}
