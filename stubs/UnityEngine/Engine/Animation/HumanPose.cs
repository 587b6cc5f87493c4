// Stand-in for Unity's HumanPose and HumanPoseHandler. The handler does not pose bones: it keeps the
// last pose set for its root transform (shared by every handler on that root, as posed bones would be)
// and returns it; before any set it reports the root's position/rotation and zero muscles.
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

    public class HumanPoseHandler : IDisposable
    {
        class StoredPose
        {
            public Vector3 bodyPosition;
            public Quaternion bodyRotation;
            public float[] muscles;
        }

        static readonly ConditionalWeakTable<Transform, StoredPose> poses = new ConditionalWeakTable<Transform, StoredPose>();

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
            StoredPose stored;
            if (poses.TryGetValue(root, out stored))
            {
                humanPose.bodyPosition = stored.bodyPosition;
                humanPose.bodyRotation = stored.bodyRotation;
                Array.Copy(stored.muscles, humanPose.muscles, HumanTrait.MuscleCount);
            }
            else
            {
                humanPose.bodyPosition = root.position;
                humanPose.bodyRotation = root.rotation;
                Array.Clear(humanPose.muscles, 0, HumanTrait.MuscleCount);
            }
        }

        public void SetHumanPose(ref HumanPose humanPose)
        {
            if (root == null) throw new InvalidOperationException("HumanPoseHandler root transform was destroyed");
            if (humanPose.muscles == null || humanPose.muscles.Length != HumanTrait.MuscleCount)
                throw new ArgumentException("HumanPose.muscles must hold HumanTrait.MuscleCount values");
            poses.AddOrUpdate(root, new StoredPose
            {
                bodyPosition = humanPose.bodyPosition,
                bodyRotation = humanPose.bodyRotation,
                muscles = (float[])humanPose.muscles.Clone()
            });
        }

        public void Dispose()
        {
        }
    }
}
