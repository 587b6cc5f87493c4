// Stand-in for UniVRM's VRMLookAtHead and VRMLookAtBoneApplyer: turns the eye bones towards Target.
using UnityEngine;

namespace VRM;

public enum UpdateType
{
    Update, LateUpdate
}

public class VRMLookAtHead : MonoBehaviour
{
    public Transform Target;
    public UpdateType UpdateType = UpdateType.Update;
    public Transform Head;

    void Update()
    {
        if (UpdateType == UpdateType.Update) LookWorldPosition();
    }

    void LateUpdate()
    {
        if (UpdateType == UpdateType.LateUpdate) LookWorldPosition();
    }

    void LookWorldPosition()
    {
        if (Head == null || Target == null) return;
        var local = Head.InverseTransformDirection(Target.position - Head.position);
        float yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        float pitch = Mathf.Atan2(local.y, Mathf.Sqrt(local.x * local.x + local.z * local.z)) * Mathf.Rad2Deg;
        var eyes = GetComponent<VRMLookAtBoneApplyer>();
        if (eyes != null && eyes.enabled) eyes.ApplyRotations(yaw, pitch);
    }
}

public class VRMLookAtBoneApplyer : MonoBehaviour
{
    public Transform LeftEye, RightEye;
    public float HorizontalInput = 90f, HorizontalOutput = 10f;
    public float VerticalUpInput = 90f, VerticalUpOutput = 10f;
    public float VerticalDownInput = 90f, VerticalDownOutput = 10f;

    Quaternion leftRest, rightRest;
    bool restTaken;

    public void ApplyRotations(float yaw, float pitch)
    {
        if (!restTaken)
        {
            restTaken = true;
            leftRest = LeftEye != null ? LeftEye.localRotation : Quaternion.identity;
            rightRest = RightEye != null ? RightEye.localRotation : Quaternion.identity;
        }
        // One horizontal range serves both eyes in both directions here; UniVRM has separate outer
        // and inner ranges.
        float y = Map(yaw, HorizontalInput, HorizontalOutput);
        float p = pitch >= 0f ? Map(pitch, VerticalUpInput, VerticalUpOutput) : Map(pitch, VerticalDownInput, VerticalDownOutput);
        var turn = Quaternion.Euler(-p, y, 0f);
        if (LeftEye != null) LeftEye.localRotation = leftRest * turn;
        if (RightEye != null) RightEye.localRotation = rightRest * turn;
    }

    /// <summary>
    /// A straight line here; UniVRM's CurveMapper also runs the angle through a curve.
    /// </summary>
    static float Map(float angle, float input, float output) => input <= 0f ? 0f : Mathf.Sign(angle) * Mathf.Clamp01(Mathf.Abs(angle) / input) * output;
}
