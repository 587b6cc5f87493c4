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

    /// <summary>The MouseFollow object, which follows the cursor.</summary>
    public Transform mouseFollow;

    /// <summary>The eye point that EyePanel shows in Point mode.</summary>
    public Transform eyePoint;

    void LateUpdate()
    {
        switch (eyeControl)
        {
            case EyeControlType.Camera:
                transform.position = Camera.main.transform.position;
                break;
            case EyeControlType.Mouse:
                transform.position = mouseFollow.position;
                break;
            case EyeControlType.Point:
                transform.position = eyePoint.position;
                break;
            default:
                // Straight ahead of the head, so the eyes rest looking forward.
                var avatar = LoadAvatar.avatarIk;
                if (avatar == null)
                {
                    // ReturnTitle has cleared it; Startup replaces this scene next frame.
                    break;
                }
                transform.position = avatar.references.head.position + avatar.transform.forward;
                break;
        }
    }
}
