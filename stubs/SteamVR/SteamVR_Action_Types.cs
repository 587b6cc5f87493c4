// Stand-in for SteamVR's non-boolean action types (pose, skeleton, single, Vector2, Vector3 inputs and
// the vibration output): the game only creates and lists them, so they carry just their path.
using System;

namespace Valve.VR
{
    [Serializable]
    public class SteamVR_Action_Pose : SteamVR_Action_In
    {
    }

    [Serializable]
    public class SteamVR_Action_Skeleton : SteamVR_Action_Pose
    {
    }

    [Serializable]
    public class SteamVR_Action_Single : SteamVR_Action_In
    {
    }

    [Serializable]
    public class SteamVR_Action_Vector2 : SteamVR_Action_In
    {
    }

    [Serializable]
    public class SteamVR_Action_Vector3 : SteamVR_Action_In
    {
    }

    [Serializable]
    public class SteamVR_Action_Vibration : SteamVR_Action_Out
    {
    }
}
