// Stand-in for SteamVR's SteamVR_ActionSet: nothing reads a set, so it holds nothing.
namespace Valve.VR
{
    public class SteamVR_ActionSet
    {
        public static CreateType Create<CreateType>(string newSetPath) where CreateType : SteamVR_ActionSet, new()
        {
            return new CreateType();
        }

        public CreateType GetCopy<CreateType>() where CreateType : SteamVR_ActionSet, new()
        {
            return new CreateType();
        }
    }
}
