// Stand-in for UniHumanoid's AvatarDescription and BoneLimit: which transform plays each humanoid bone,
// plus the muscle settings (twist, stretch, feet spacing); ToHumanDescription turns it into the
// HumanDescription that AvatarBuilder takes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniHumanoid
{
    [Serializable]
    public struct BoneLimit
    {
        public HumanBodyBones humanBone;
        public string boneName;
        public bool useDefaultValues;
    }

    public class AvatarDescription : ScriptableObject
    {
        public float armStretch = 0.05f;
        public float legStretch = 0.05f;
        public float upperArmTwist = 0.5f;
        public float lowerArmTwist = 0.5f;
        public float upperLegTwist = 0.5f;
        public float lowerLegTwist = 0.5f;
        public float feetSpacing;
        public bool hasTranslationDoF;
        public BoneLimit[] human = new BoneLimit[0];

        public HumanDescription ToHumanDescription(Transform root)
        {
            var names = HumanTrait.BoneName;
            var bones = new List<HumanBone>();
            foreach (var limit in human)
            {
                var bone = new HumanBone();
                bone.boneName = limit.boneName;
                bone.humanName = names[(int)limit.humanBone];
                bone.limit.useDefaultValues = limit.useDefaultValues;
                bones.Add(bone);
            }
            var skeleton = new List<SkeletonBone>();
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                skeleton.Add(new SkeletonBone { name = t.name, position = t.localPosition, rotation = t.localRotation, scale = t.localScale });
            }
            return new HumanDescription
            {
                human = bones.ToArray(),
                skeleton = skeleton.ToArray(),
                armStretch = armStretch,
                legStretch = legStretch,
                upperArmTwist = upperArmTwist,
                lowerArmTwist = lowerArmTwist,
                upperLegTwist = upperLegTwist,
                lowerLegTwist = lowerLegTwist,
                feetSpacing = feetSpacing,
                hasTranslationDoF = hasTranslationDoF,
            };
        }
    }
}
