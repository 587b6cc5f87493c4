// Stand-in for SteamVR's SteamVR_Action_Boolean: a button action read per input source. A press
// (SteamVR_Input.SimulatePress) is down, and held, during the next frame on its source and on Any,
// and up the frame after. State is kept per action path, shared by every copy of the action.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    [Serializable]
    public class SteamVR_Action_Boolean : SteamVR_Action_In
    {
        static readonly int sourceCount = Enum.GetValues(typeof(SteamVR_Input_Sources)).Length;
        static readonly Dictionary<string, int[]> pressFrames = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);

        int[] PressFrames()
        {
            string key = actionPath ?? "";
            int[] frames;
            if (!pressFrames.TryGetValue(key, out frames))
            {
                frames = new int[sourceCount];
                for (int i = 0; i < frames.Length; i++) frames[i] = int.MinValue;
                pressFrames[key] = frames;
            }
            return frames;
        }

        int PressFrame(SteamVR_Input_Sources inputSource)
        {
            int i = (int)inputSource;
            return i >= 0 && i < sourceCount ? PressFrames()[i] : int.MinValue;
        }

        public bool GetState(SteamVR_Input_Sources inputSource)
        {
            return PressFrame(inputSource) == Time.frameCount;
        }

        public bool GetStateDown(SteamVR_Input_Sources inputSource)
        {
            return PressFrame(inputSource) == Time.frameCount;
        }

        public bool GetStateUp(SteamVR_Input_Sources inputSource)
        {
            int frame = PressFrame(inputSource);
            return frame != int.MinValue && frame + 1 == Time.frameCount;
        }

        public bool state
        {
            get { return GetState(SteamVR_Input_Sources.Any); }
        }

        public bool stateDown
        {
            get { return GetStateDown(SteamVR_Input_Sources.Any); }
        }

        public bool stateUp
        {
            get { return GetStateUp(SteamVR_Input_Sources.Any); }
        }

        /// <summary>Presses the button on a source for the coming frame (the host's input).</summary>
        internal void Press(SteamVR_Input_Sources inputSource)
        {
            if ((int)inputSource < 0 || (int)inputSource >= sourceCount) return;
            int[] frames = PressFrames();
            int frame = Time.frameCount + 1;
            frames[(int)inputSource] = frame;
            frames[(int)SteamVR_Input_Sources.Any] = frame;
        }
    }
}
