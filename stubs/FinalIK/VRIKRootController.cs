// Stand-in for Final IK's VRIKRootController: remembers the pelvis target's right axis (in the
// target's space) at calibration, or takes it from saved calibration data.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class VRIKRootController : MonoBehaviour
    {
        Vector3 m_PelvisTargetRight;
        VRIK ik;

        public Vector3 pelvisTargetRight
        {
            get { return m_PelvisTargetRight; }
            private set { m_PelvisTargetRight = value; }
        }

        void Awake()
        {
            Calibrate();
        }

        public void Calibrate()
        {
            if (ik == null) ik = GetComponent<VRIK>();
            if (ik == null || ik.solver.spine.pelvisTarget == null || ik.references.root == null) return;
            pelvisTargetRight = Quaternion.Inverse(ik.solver.spine.pelvisTarget.rotation) * ik.references.root.right;
        }

        public void Calibrate(VRIKCalibrator.CalibrationData data)
        {
            if (data == null) return;
            pelvisTargetRight = data.pelvisTargetRight;
        }
    }
}
