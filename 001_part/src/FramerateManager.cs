using UnityEngine;

/// <summary>
/// Applies the frame rate limit chosen in the settings.
/// </summary>
public static class FramerateManager
{
    /// <summary>
    /// Without a limit the target is -1, Unity's value for no cap, whatever framerate says. vSync
    /// is already off (VRInitialize), so the target alone caps the frame rate.
    /// </summary>
    public static void SetFramerate(bool limit, int framerate)
    {
        Application.targetFrameRate = limit ? framerate : -1;
    }
}
