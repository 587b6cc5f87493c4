using UnityEngine;

/// <summary>
/// Marks a twist bone on an asset bundle avatar. LoadAvatar adds a Final IK TwistRelaxer in its
/// place, with targetBone as the child whose twist is spread over this bone.
/// </summary>
public class IKTwist : MonoBehaviour
{
    public Transform targetBone;

    /// <summary>
    /// 0 follows the parent's twist, 1 the target bone's; 0.5 sits half way.
    /// </summary>
    [Range(0f, 1f)] public float crossfade = 0.5f;

    /// <summary>
    /// How much of the twist is relaxed.
    /// </summary>
    [Range(0f, 1f)] public float amount = 1f;
}
