using UnityEngine;

/// <summary>
/// The point the avatar's eyes look at: LoadAvatar aims the VRM look-at or EyeTrack at this
/// object's transform. eyeControl says what that point follows.
/// </summary>
public class EyeManagement : MonoBehaviour
{
    /// <summary>
    /// EyePanel indexes its toggles by these values, so the order must match them.
    /// </summary>
    public enum EyeControlType
    {
        None,
        Camera,
        Mouse,
        Point
    }

    public EyeControlType eyeControl;
}
