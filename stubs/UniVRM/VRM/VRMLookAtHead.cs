// Stand-in for UniVRM's VRMLookAtHead and VRMLookAtBoneApplyer: each frame (in Update or LateUpdate as
// UpdateType says) the head works out yaw and pitch in degrees towards Target in its own space and
// reports them; the bone applier turns the eye bones by them, scaled from the input range (degrees
// of head yaw/pitch, e.g. 90) to the output range (degrees of eye turn, e.g. 10).
using System;
using UnityEngine;

namespace VRM
{
    public enum UpdateType
    {
        None, Update, LateUpdate
    }

    public class VRMLookAtHead : MonoBehaviour
    {
        public Transform Target;
        public UpdateType UpdateType = UpdateType.Update;
        public Transform Head;

        public float Yaw { get; private set; }
        public float Pitch { get; private set; }
        public event Action<float, float> YawPitchChanged;

        void Update()
        {
            if (UpdateType == UpdateType.Update) LookWorldPosition();
        }

        void LateUpdate()
        {
            if (UpdateType == UpdateType.LateUpdate) LookWorldPosition();
        }

        public void LookWorldPosition()
        {
            if (Head == null || Target == null) return;
            var local = Head.InverseTransformDirection(Target.position - Head.position);
            Yaw = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
            Pitch = Mathf.Atan2(local.y, Mathf.Sqrt(local.x * local.x + local.z * local.z)) * Mathf.Rad2Deg;
            if (YawPitchChanged != null) YawPitchChanged(Yaw, Pitch);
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
        VRMLookAtHead head;

        void OnEnable()
        {
            head = GetComponent<VRMLookAtHead>();
            if (head != null) head.YawPitchChanged += ApplyRotations;
        }

        void OnDisable()
        {
            if (head != null) head.YawPitchChanged -= ApplyRotations;
        }

        public void ApplyRotations(float yaw, float pitch)
        {
            if (!restTaken)
            {
                restTaken = true;
                leftRest = LeftEye != null ? LeftEye.localRotation : Quaternion.identity;
                rightRest = RightEye != null ? RightEye.localRotation : Quaternion.identity;
            }
            float y = Map(yaw, HorizontalInput, HorizontalOutput);
            float p = pitch >= 0f ? Map(pitch, VerticalUpInput, VerticalUpOutput) : Map(pitch, VerticalDownInput, VerticalDownOutput);
            var turn = Quaternion.Euler(-p, y, 0f);
            if (LeftEye != null) LeftEye.localRotation = leftRest * turn;
            if (RightEye != null) RightEye.localRotation = rightRest * turn;
        }

        static float Map(float angle, float input, float output)
        {
            if (input <= 0f) return 0f;
            return Mathf.Sign(angle) * Mathf.Clamp01(Mathf.Abs(angle) / input) * output;
        }
    }
}
