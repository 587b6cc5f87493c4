// Stand-in for Final IK's VRIK and TwistRelaxer: references and settings only, no IK is solved.
using System;
using UnityEngine;
using static UnityEngine.HumanBodyBones;

namespace RootMotion.FinalIK;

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

    public References references = new();
    public IKSolverVR solver = new();

    public void AutoDetectReferences()
    {
        var animator = GetComponent<Animator>();
        if (animator == null || !animator.isHuman)
        {
            Debug.LogWarning("VRIK needs a humanoid Animator to auto-detect the references.");
            return;
        }
        Func<HumanBodyBones, Transform> b = animator.GetBoneTransform;
        references = new References
        {
            root = transform, pelvis = b(Hips), spine = b(Spine), chest = b(Chest), neck = b(Neck), head = b(Head),
            leftShoulder = b(LeftShoulder), leftUpperArm = b(LeftUpperArm), leftForearm = b(LeftLowerArm), leftHand = b(LeftHand),
            rightShoulder = b(RightShoulder), rightUpperArm = b(RightUpperArm), rightForearm = b(RightLowerArm), rightHand = b(RightHand),
            leftThigh = b(LeftUpperLeg), leftCalf = b(LeftLowerLeg), leftFoot = b(LeftFoot), leftToes = b(LeftToes),
            rightThigh = b(RightUpperLeg), rightCalf = b(RightLowerLeg), rightFoot = b(RightFoot), rightToes = b(RightToes),
        };
    }
}

/// <summary>
/// Final IK's TwistRelaxer relaxes twist every frame, but this stub only keeps its settings.
/// </summary>
public class TwistRelaxer : MonoBehaviour
{
    public VRIK ik;
    public Transform child;
    public float weight = 1f;
    public float parentChildCrossfade = 0.5f;
}
