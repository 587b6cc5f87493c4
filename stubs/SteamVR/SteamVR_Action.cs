// Stand-in for SteamVR's action base types: an action is its path; GetCopy is another handle on it.
namespace Valve.VR
{
    public interface ISteamVR_Action_In
    {
    }

    public interface ISteamVR_Action_Out
    {
    }

    public abstract class SteamVR_Action
    {
        protected string actionPath;

        public static CreateType Create<CreateType>(string newActionPath) where CreateType : SteamVR_Action, new()
        {
            return new CreateType { actionPath = newActionPath };
        }

        public CreateType GetCopy<CreateType>() where CreateType : SteamVR_Action, new()
        {
            return new CreateType { actionPath = actionPath };
        }
    }
}
