// Stand-in for UniHumanoid's AvatarDescription, BoneLimit and HumanPoseClip.
using UnityEngine;

namespace UniHumanoid;

public struct BoneLimit
{
    public HumanBodyBones humanBone;
    public string boneName;
}

public class AvatarDescription : ScriptableObject
{
    public float upperArmTwist = 0.5f;
    public BoneLimit[] human = new BoneLimit[0];

    public HumanDescription ToHumanDescription()
    {
        var names = HumanTrait.BoneName;
        var bones = new HumanBone[human.Length];
        for (int i = 0; i < human.Length; i++)
        {
            bones[i] = new HumanBone { boneName = human[i].boneName, humanName = names[(int)human[i].humanBone] };
        }
        // UniHumanoid's version also fills the skeleton from the model's transforms; here the
        // skeleton stays empty.
        return new HumanDescription { human = bones };
    }
}

public class HumanPoseClip : ScriptableObject
{
    public Vector3 bodyPosition;
    public Quaternion bodyRotation = Quaternion.identity;
    public float[] muscles = new float[HumanTrait.MuscleCount];

    public void ApplyPose(ref HumanPose pose)
    {
        bodyPosition = pose.bodyPosition;
        bodyRotation = pose.bodyRotation;
        muscles = pose.muscles == null ? new float[HumanTrait.MuscleCount] : (float[])pose.muscles.Clone();
    }
}
