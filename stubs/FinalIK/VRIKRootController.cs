// Stand-in for Final IK's VRIKRootController and VRIKCalibrator (only its CalibrationData).
using UnityEngine;

namespace RootMotion.FinalIK;

/// <summary>
/// Final IK's version also moves the root each frame; this stub only records pelvisTargetRight.
/// </summary>
public class VRIKRootController : MonoBehaviour
{
    VRIK ik;

    public Vector3 pelvisTargetRight { get; private set; }

    void Awake() => Calibrate();

    public void Calibrate()
    {
        if (ik == null) ik = GetComponent<VRIK>();
        if (ik == null || ik.solver.spine.pelvisTarget == null || ik.references.root == null) return;
        pelvisTargetRight = Quaternion.Inverse(ik.solver.spine.pelvisTarget.rotation) * ik.references.root.right;
    }

    public void Calibrate(VRIKCalibrator.CalibrationData data)
    {
        if (data != null) pelvisTargetRight = data.pelvisTargetRight;
    }
}

public static class VRIKCalibrator
{
    public class CalibrationData
    {
        public Vector3 pelvisTargetRight;
    }
}
