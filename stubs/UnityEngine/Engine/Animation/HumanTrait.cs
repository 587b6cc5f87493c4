// Stand-in for Unity's HumanTrait: the humanoid bone names (HumanBodyBones order), which bones a
// human avatar requires, and the muscle count (55 body muscles, then 20 per hand).
namespace UnityEngine
{
    public static class HumanTrait
    {
        public const int MuscleCount = 95;

        static readonly string[] boneNames = BuildBoneNames();

        static readonly HumanBodyBones[] requiredBones =
        {
            HumanBodyBones.Hips, HumanBodyBones.LeftUpperLeg, HumanBodyBones.RightUpperLeg,
            HumanBodyBones.LeftLowerLeg, HumanBodyBones.RightLowerLeg, HumanBodyBones.LeftFoot,
            HumanBodyBones.RightFoot, HumanBodyBones.Spine, HumanBodyBones.Head,
            HumanBodyBones.LeftUpperArm, HumanBodyBones.RightUpperArm, HumanBodyBones.LeftLowerArm,
            HumanBodyBones.RightLowerArm, HumanBodyBones.LeftHand, HumanBodyBones.RightHand
        };

        public static int BoneCount
        {
            get { return (int)HumanBodyBones.LastBone; }
        }

        // Finger bones are spelled with spaces ("Left Thumb Proximal"), the others as the enum names.
        public static string[] BoneName
        {
            get { return (string[])boneNames.Clone(); }
        }

        public static bool RequiredBone(int i)
        {
            return System.Array.IndexOf(requiredBones, (HumanBodyBones)i) >= 0;
        }

        static string[] BuildBoneNames()
        {
            var names = new string[(int)HumanBodyBones.LastBone];
            for (int i = 0; i < names.Length; i++)
            {
                string n = ((HumanBodyBones)i).ToString();
                bool finger = i >= (int)HumanBodyBones.LeftThumbProximal && i <= (int)HumanBodyBones.RightLittleDistal;
                names[i] = finger ? System.Text.RegularExpressions.Regex.Replace(n, "(?<=[a-z])(?=[A-Z])", " ") : n;
            }
            return names;
        }
    }
}
