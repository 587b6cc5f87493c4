using UnityEngine;

/// <summary>
/// Sits on the VR desktop monitor; while it is enabled the desktop mouse may act on the monitor's
/// world-space UI. DesktopControl disables it to lock the monitor and enables it to unlock, as the
/// lock switch asks. Its enabled state is the whole switch.
/// </summary>
public class DesktopRaycast : MonoBehaviour
{
}
