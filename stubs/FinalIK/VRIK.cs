// Stand-in for Final IK's VRIK: the bone references (found from the Animator's humanoid bones by
// AutoDetectReferences) and the solver settings as data. No IK is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class VRIK : MonoBehaviour
    {
        [Serializable]
        public class References
        {
            public Transform root, pelvis, spine, chest, neck, head;
            public Transform leftShoulder, leftUpperArm, leftForearm, leftHand;
            public Transform rightShoulder, rightUpperArm, rightForearm, rightHand;
            public Transform leftThigh, leftCalf, leftFoot, leftToes;
            public Transform rightThigh, rightCalf, rightFoot, rightToes;
        }

        public References references = new References();
        public IKSolverVR solver = new IKSolverVR();

        // Fills the references from the humanoid Animator on this object; root is this transform.
        public void AutoDetectReferences()
        {
            var animator = GetComponent<Animator>();
            if (animator == null || !animator.isHuman)
            {
                Debug.LogWarning("VRIK needs a humanoid Animator to auto-detect the references.");
                return;
            }
            Func<HumanBodyBones, Transform> bone = animator.GetBoneTransform;
            var r = new References();
            r.root = transform;
            r.pelvis = bone(HumanBodyBones.Hips);
            r.spine = bone(HumanBodyBones.Spine);
            r.chest = bone(HumanBodyBones.Chest);
            r.neck = bone(HumanBodyBones.Neck);
            r.head = bone(HumanBodyBones.Head);
            r.leftShoulder = bone(HumanBodyBones.LeftShoulder);
            r.leftUpperArm = bone(HumanBodyBones.LeftUpperArm);
            r.leftForearm = bone(HumanBodyBones.LeftLowerArm);
            r.leftHand = bone(HumanBodyBones.LeftHand);
            r.rightShoulder = bone(HumanBodyBones.RightShoulder);
            r.rightUpperArm = bone(HumanBodyBones.RightUpperArm);
            r.rightForearm = bone(HumanBodyBones.RightLowerArm);
            r.rightHand = bone(HumanBodyBones.RightHand);
            r.leftThigh = bone(HumanBodyBones.LeftUpperLeg);
            r.leftCalf = bone(HumanBodyBones.LeftLowerLeg);
            r.leftFoot = bone(HumanBodyBones.LeftFoot);
            r.leftToes = bone(HumanBodyBones.LeftToes);
            r.rightThigh = bone(HumanBodyBones.RightUpperLeg);
            r.rightCalf = bone(HumanBodyBones.RightLowerLeg);
            r.rightFoot = bone(HumanBodyBones.RightFoot);
            r.rightToes = bone(HumanBodyBones.RightToes);
            references = r;
        }
    }
}
