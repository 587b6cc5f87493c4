using UnityEngine;

/// <summary>
/// Marks an extra bone that motion recording captures besides the humanoid bones. Its pose is
/// recorded and replayed in world space, not relative to its parent.
/// </summary>
public class AdditionalBone : MonoBehaviour
{
}
