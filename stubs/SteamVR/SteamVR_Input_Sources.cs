// Stand-in for SteamVR's SteamVR_Input_Sources (the real one goes on after RightHand).
namespace Valve.VR
{
    public enum SteamVR_Input_Sources
    {
        Any,
        LeftHand,
        RightHand
    }
}
