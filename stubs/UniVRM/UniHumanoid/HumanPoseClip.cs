// Stand-in for UniHumanoid's HumanPoseClip: an asset holding one humanoid pose (body position and
// rotation, 95 muscle values).
using UnityEngine;

namespace UniHumanoid
{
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
}
