using UnityEngine;

/// <summary>
/// Turns the eyes of an asset bundle avatar toward target after animation each frame. The eyes'
/// local rotations at Start are their rest pose, looking along the avatar's forward; each frame
/// starts from that rest pose.
/// </summary>
public class EyeTrack : MonoBehaviour
{
    public Transform target;

    private Transform[] eyes;
    private Quaternion[] restRotations;
    /// <summary>
    /// Each eye's rest look direction, in its parent's space, so it follows head movement.
    /// </summary>
    private Vector3[] restDirections;

    void Start()
    {
        Animator animator = GetComponent<Animator>();
        if (animator == null)
            return;

        Transform leftEye = animator.GetBoneTransform(HumanBodyBones.LeftEye);
        Transform rightEye = animator.GetBoneTransform(HumanBodyBones.RightEye);

        // Avatars without eye bones keep eyes null and are left alone.
        int count = (leftEye != null ? 1 : 0) + (rightEye != null ? 1 : 0);
        if (count == 0)
            return;

        eyes = new Transform[count];
        restRotations = new Quaternion[count];
        restDirections = new Vector3[count];

        int i = 0;
        foreach (Transform eye in new Transform[] { leftEye, rightEye })
        {
            if (eye == null)
                continue;

            eyes[i] = eye;
            restRotations[i] = eye.localRotation;
            restDirections[i] = Quaternion.Inverse(eye.parent.rotation) * transform.forward;
            i++;
        }
    }

    void LateUpdate()
    {
        if (eyes == null || target == null)
            return;

        for (int i = 0; i < eyes.Length; i++)
        {
            Transform eye = eyes[i];
            Quaternion parentRotation = eye.parent.rotation;
            Vector3 restDirection = parentRotation * restDirections[i];
            Vector3 toTarget = target.position - eye.position;

            eye.rotation = Quaternion.FromToRotation(restDirection, toTarget) * parentRotation * restRotations[i];
        }
    }
}
