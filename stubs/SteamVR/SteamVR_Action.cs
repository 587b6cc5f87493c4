// Stand-in for SteamVR's action base types: an action is named by its path ("/actions/set/in/Name");
// Create makes one, GetCopy makes another handle on the same action (state is kept per path, so
// copies and cloned fields read the same presses). In/Out interfaces mark inputs and outputs.
using System;
using UnityEngine;

namespace Valve.VR
{
    public interface ISteamVR_Action
    {
        string fullPath { get; }
    }

    public interface ISteamVR_Action_In : ISteamVR_Action
    {
    }

    public interface ISteamVR_Action_Out : ISteamVR_Action
    {
    }

    [Serializable]
    public abstract class SteamVR_Action : ISteamVR_Action
    {
        [SerializeField] protected string actionPath;

        public string fullPath
        {
            get { return actionPath; }
        }

        public static CreateType Create<CreateType>(string newActionPath) where CreateType : SteamVR_Action, new()
        {
            var action = new CreateType();
            action.actionPath = newActionPath;
            return action;
        }

        public CreateType GetCopy<CreateType>() where CreateType : SteamVR_Action, new()
        {
            var copy = new CreateType();
            copy.actionPath = actionPath;
            return copy;
        }

        public override string ToString()
        {
            return actionPath;
        }
    }

    [Serializable]
    public abstract class SteamVR_Action_In : SteamVR_Action, ISteamVR_Action_In
    {
    }

    [Serializable]
    public abstract class SteamVR_Action_Out : SteamVR_Action, ISteamVR_Action_Out
    {
    }
}
