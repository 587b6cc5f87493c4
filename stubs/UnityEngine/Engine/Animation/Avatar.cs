// Stand-in for Unity's humanoid Avatar, AvatarBuilder, HumanDescription, HumanBodyBones and HumanTrait.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Avatar : Object
    {
        readonly Dictionary<HumanBodyBones, string> boneMap = new Dictionary<HumanBodyBones, string>();

        internal Avatar() { }

        public bool isValid { get; private set; }

        public bool isHuman => isValid && boneMap.Count > 0;

        internal Transform FindBone(Transform root, HumanBodyBones bone)
        {
            return root != null && boneMap.TryGetValue(bone, out string boneName) ? FindByName(root, boneName) : null;
        }

        static Transform FindByName(Transform t, string boneName)
        {
            if (t.name == boneName) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                var found = FindByName(t.GetChild(i), boneName);
                if (found != null) return found;
            }
            return null;
        }

        internal void Build(GameObject root, HumanDescription desc)
        {
            isValid = root != null;
            string[] enumNames = Enum.GetNames(typeof(HumanBodyBones));
            foreach (var hb in desc.human ?? new HumanBone[0])
            {
                int i = Array.IndexOf(enumNames, (hb.humanName ?? "").Replace(" ", ""));
                if (i < 0 || i == (int)HumanBodyBones.LastBone)
                {
                    Debug.LogError("AvatarBuilder: unknown human bone name '" + hb.humanName + "'");
                    isValid = false;
                }
                else if (root == null || FindByName(root.transform, hb.boneName) == null)
                {
                    Debug.LogError("AvatarBuilder: transform '" + hb.boneName + "' not found under the avatar root");
                    isValid = false;
                }
                else
                {
                    boneMap[(HumanBodyBones)i] = hb.boneName;
                }
            }
            var missing = new List<HumanBodyBones>();
            for (var b = HumanBodyBones.Hips; b <= HumanBodyBones.RightHand; b++)
            {
                // Required: Hips to Spine, Head, and the upper arms to the hands.
                if ((b <= HumanBodyBones.Spine || b == HumanBodyBones.Head || b >= HumanBodyBones.LeftUpperArm) && !boneMap.ContainsKey(b)) missing.Add(b);
            }
            if (missing.Count > 0)
            {
                Debug.LogError("AvatarBuilder: required human bones not mapped: " + string.Join(", ", missing));
                isValid = false;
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

    /// <summary>
    /// Only the bone map is carried; Unity's HumanDescription also holds the skeleton poses and
    /// muscle limits, which this stub neither stores nor checks.
    /// </summary>
    public struct HumanDescription
    {
        public HumanBone[] human;
    }

    public struct HumanBone
    {
        public string boneName;
        public string humanName;
    }

    // Unity's order and values.
    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot,
        Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm,
        LeftLowerArm, RightLowerArm, LeftHand, RightHand, LeftToes, RightToes, LeftEye, RightEye, Jaw,
        LeftThumbProximal, LeftThumbIntermediate, LeftThumbDistal,
        LeftIndexProximal, LeftIndexIntermediate, LeftIndexDistal,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftMiddleDistal,
        LeftRingProximal, LeftRingIntermediate, LeftRingDistal,
        LeftLittleProximal, LeftLittleIntermediate, LeftLittleDistal,
        RightThumbProximal, RightThumbIntermediate, RightThumbDistal,
        RightIndexProximal, RightIndexIntermediate, RightIndexDistal,
        RightMiddleProximal, RightMiddleIntermediate, RightMiddleDistal,
        RightRingProximal, RightRingIntermediate, RightRingDistal,
        RightLittleProximal, RightLittleIntermediate, RightLittleDistal,
        UpperChest,
        LastBone
    }

    /// <summary>
    /// Only MuscleCount and BoneName exist here; Unity's HumanTrait also gives muscle names and
    /// bone counts.
    /// </summary>
    public static class HumanTrait
    {
        public const int MuscleCount = 95; // 55 body muscles, then 20 per hand

        // Finger bones are spelled with spaces ("Left Thumb Proximal").
        public static string[] BoneName
        {
            get
            {
                var names = new string[(int)HumanBodyBones.LastBone];
                for (int i = 0; i < names.Length; i++)
                {
                    bool finger = i >= (int)HumanBodyBones.LeftThumbProximal && i <= (int)HumanBodyBones.RightLittleDistal;
                    names[i] = ((HumanBodyBones)i).ToString();
                    if (finger) names[i] = Regex.Replace(names[i], "(?<=[a-z])(?=[A-Z])", " ");
                }
                return names;
            }
        }
    }
}
