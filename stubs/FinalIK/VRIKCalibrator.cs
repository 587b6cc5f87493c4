// Stand-in for Final IK's VRIKCalibrator: only its CalibrationData (the saved pelvis target axis).
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public static class VRIKCalibrator
    {
        [Serializable]
        public class CalibrationData
        {
            public float scale = 1f;
            public Vector3 pelvisTargetRight;
        }
    }
}
