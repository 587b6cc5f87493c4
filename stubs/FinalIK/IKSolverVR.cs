// Stand-in for Final IK's IKSolverVR: settings only.
using System;
using UnityEngine;

namespace RootMotion.FinalIK;

[Serializable]
public class IKSolverVR
{
    public float IKPositionWeight = 1f;
    public bool plantFeet = true;
    public Spine spine = new();
    public Arm leftArm = new(), rightArm = new();
    public Leg leftLeg = new(), rightLeg = new();
    public Locomotion locomotion = new();

    [Serializable]
    public class Spine
    {
        public Transform headTarget, pelvisTarget;
        public float pelvisPositionWeight, pelvisRotationWeight;
        public float minHeadHeight = 0.8f;
        public float maxRootAngle = 25f;
        public float neckStiffness = 0.2f;
    }

    [Serializable]
    public class Arm
    {
        public Transform target, bendGoal;
        public float bendGoalWeight;
        public AnimationCurve stretchCurve = new();
    }

    [Serializable]
    public class Leg
    {
        public Transform target, bendGoal;
        public float positionWeight, rotationWeight, bendGoalWeight;
        public float bendToTargetWeight = 0.5f;

        // Set from outside by reflection only.
        private Vector3 bendNormalRelToPelvis;
    }

    [Serializable]
    public class Locomotion
    {
        public float weight = 1f;
        public float footDistance = 0.3f;
        public float stepThreshold = 0.4f;
        public float stepSpeed = 3f;
    }

    // Fills empty arm stretch curves: stretch only past 95% of the length.
    public void DefaultAnimationCurves()
    {
        Fill(ref leftArm.stretchCurve);
        Fill(ref rightArm.stretchCurve);
    }

    static void Fill(ref AnimationCurve curve)
    {
        if (curve == null) curve = new();
        if (curve.length == 0) curve.keys = new[] { new Keyframe(0f, 0f), new Keyframe(0.95f, 0f), new Keyframe(1.2f, 0.25f) };
    }
}
