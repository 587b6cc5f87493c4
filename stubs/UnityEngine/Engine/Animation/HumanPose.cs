// Stand-in for Unity's HumanPose and HumanPoseHandler: poses no bones, keeps the last pose set for the root transform.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct HumanPose
    {
        public Vector3 bodyPosition;
        public Quaternion bodyRotation;
        public float[] muscles;
    }

    public class HumanPoseHandler
    {
        static readonly ConditionalWeakTable<Transform, object> poses = new ConditionalWeakTable<Transform, object>();
        readonly Transform root;

        public HumanPoseHandler(Avatar avatar, Transform root)
        {
            if (avatar == null) throw new ArgumentNullException(nameof(avatar));
            if (root == null) throw new ArgumentNullException(nameof(root));
            if (!avatar.isHuman) throw new ArgumentException("HumanPoseHandler needs a valid human avatar", nameof(avatar));
            this.root = root;
        }

        public void GetHumanPose(ref HumanPose humanPose)
        {
            if (root == null) throw new InvalidOperationException("HumanPoseHandler root transform was destroyed");
            if (humanPose.muscles == null || humanPose.muscles.Length != HumanTrait.MuscleCount)
                humanPose.muscles = new float[HumanTrait.MuscleCount];
            // With no pose set yet, the root's own position and rotation and all-zero muscles come
            // back; Unity measures the body from the current skeleton instead.
            var pose = poses.TryGetValue(root, out object stored) ? (HumanPose)stored
                : new HumanPose { bodyPosition = root.position, bodyRotation = root.rotation, muscles = new float[HumanTrait.MuscleCount] };
            humanPose.bodyPosition = pose.bodyPosition;
            humanPose.bodyRotation = pose.bodyRotation;
            Array.Copy(pose.muscles, humanPose.muscles, HumanTrait.MuscleCount);
        }

        public void SetHumanPose(ref HumanPose humanPose)
        {
            if (root == null) throw new InvalidOperationException("HumanPoseHandler root transform was destroyed");
            if (humanPose.muscles == null || humanPose.muscles.Length != HumanTrait.MuscleCount)
                throw new ArgumentException("HumanPose.muscles must hold HumanTrait.MuscleCount values");
            var copy = humanPose;
            copy.muscles = (float[])humanPose.muscles.Clone();
            poses.AddOrUpdate(root, copy);
        }
    }
}
