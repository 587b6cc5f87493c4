// Stand-in for SteamVR's non-boolean action types: the game only creates and lists them.
using System;

namespace Valve.VR
{
    [Serializable]
    public class SteamVR_Action_Pose : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Skeleton : SteamVR_Action_Pose
    {
    }

    public class SteamVR_Action_Single : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vector2 : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vector3 : SteamVR_Action, ISteamVR_Action_In
    {
    }

    public class SteamVR_Action_Vibration : SteamVR_Action, ISteamVR_Action_Out
    {
    }
}
