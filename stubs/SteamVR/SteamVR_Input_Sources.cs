// Stand-in for SteamVR's SteamVR_Input_Sources: the input sources an action's state is read from
// (Any covers all of them).
namespace Valve.VR
{
    public enum SteamVR_Input_Sources
    {
        Any,
        LeftHand,
        RightHand,
        LeftFoot,
        RightFoot,
        LeftShoulder,
        RightShoulder,
        Waist,
        Chest,
        Head,
        Gamepad,
        Camera,
        Keyboard,
        Treadmill,
    }
}
