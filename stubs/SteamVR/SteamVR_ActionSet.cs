// Stand-in for SteamVR's SteamVR_ActionSet: a named group of actions ("/actions/default"). Create makes
// one, GetCopy another handle on the same set; allActions lists the actions SteamVR_Input filed under
// its path when it finished the sets.
using System;
using UnityEngine;

namespace Valve.VR
{
    [Serializable]
    public class SteamVR_ActionSet
    {
        [SerializeField] protected string actionSetPath;

        public string fullPath
        {
            get { return actionSetPath; }
        }

        public SteamVR_Action[] allActions
        {
            get { return SteamVR_Input.ActionsOfSet(actionSetPath); }
        }

        public static CreateType Create<CreateType>(string newSetPath) where CreateType : SteamVR_ActionSet, new()
        {
            var set = new CreateType();
            set.actionSetPath = newSetPath;
            return set;
        }

        public CreateType GetCopy<CreateType>() where CreateType : SteamVR_ActionSet, new()
        {
            var copy = new CreateType();
            copy.actionSetPath = actionSetPath;
            return copy;
        }

        public override string ToString()
        {
            return actionSetPath;
        }
    }
}
