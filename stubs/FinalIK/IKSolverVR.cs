// Stand-in for Final IK's IKSolverVR: the VR body solver's settings (spine, arms, legs, locomotion)
// held as data; DefaultAnimationCurves fills empty curves. Nothing is solved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolverVR
    {
        public float IKPositionWeight = 1f;
        public bool plantFeet = true;
        public Spine spine = new Spine();
        public Arm leftArm = new Arm();
        public Arm rightArm = new Arm();
        public Leg leftLeg = new Leg();
        public Leg rightLeg = new Leg();
        public Locomotion locomotion = new Locomotion();

        [Serializable]
        public class Spine
        {
            public Transform headTarget, pelvisTarget, chestGoal;
            public float positionWeight = 1f, rotationWeight = 1f;
            public float pelvisPositionWeight, pelvisRotationWeight, chestGoalWeight;
            public float minHeadHeight = 0.8f;
            public float maxRootAngle = 25f;
            public float neckStiffness = 0.2f;
        }

        [Serializable]
        public class Arm
        {
            public Transform target, bendGoal;
            public float positionWeight = 1f, rotationWeight = 1f, bendGoalWeight;
            public AnimationCurve stretchCurve = new AnimationCurve();
        }

        [Serializable]
        public class Leg
        {
            public Transform target, bendGoal;
            public float positionWeight, rotationWeight, bendGoalWeight;
            public float bendToTargetWeight = 0.5f;
            public AnimationCurve stretchCurve = new AnimationCurve();
            // The knee bend normal in pelvis space; set from outside by reflection only.
            private Vector3 bendNormalRelToPelvis;
        }

        [Serializable]
        public class Locomotion
        {
            public float weight = 1f;
            public float footDistance = 0.3f;
            public float stepThreshold = 0.4f;
            public float stepSpeed = 3f;
            public AnimationCurve stepHeight = new AnimationCurve();
            public AnimationCurve heelHeight = new AnimationCurve();
        }

        // Gives every empty curve its default shape: limbs stretch only past 95% of their length,
        // a step lifts the foot 3 cm at mid-step and the heel leads the toes.
        public void DefaultAnimationCurves()
        {
            Fill(ref leftArm.stretchCurve, new Keyframe(0f, 0f), new Keyframe(0.95f, 0f), new Keyframe(1.2f, 0.25f));
            Fill(ref rightArm.stretchCurve, new Keyframe(0f, 0f), new Keyframe(0.95f, 0f), new Keyframe(1.2f, 0.25f));
            Fill(ref leftLeg.stretchCurve, new Keyframe(0f, 0f), new Keyframe(0.95f, 0f), new Keyframe(1.2f, 0.25f));
            Fill(ref rightLeg.stretchCurve, new Keyframe(0f, 0f), new Keyframe(0.95f, 0f), new Keyframe(1.2f, 0.25f));
            Fill(ref locomotion.stepHeight, new Keyframe(0f, 0f), new Keyframe(0.5f, 0.03f), new Keyframe(1f, 0f));
            Fill(ref locomotion.heelHeight, new Keyframe(0f, 0f), new Keyframe(0.5f, 0.1f), new Keyframe(1f, 0f));
        }

        static void Fill(ref AnimationCurve curve, params Keyframe[] keys)
        {
            if (curve == null) curve = new AnimationCurve();
            if (curve.length == 0) curve.keys = keys;
        }
    }
}
