// Stand-in for SteamVR's SteamVR_Action_Boolean: a press (SteamVR_Input.SimulatePress) is down and
// held the next frame on its source and on Any, up the frame after; kept per action path.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR
{
    [Serializable]
    public class SteamVR_Action_Boolean : SteamVR_Action, ISteamVR_Action_In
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
                Array.Fill(frames, int.MinValue);
                pressFrames[key] = frames;
            }
            return frames;
        }

        int PressFrame(SteamVR_Input_Sources inputSource)
        {
            int i = (int)inputSource;
            return i >= 0 && i < sourceCount ? PressFrames()[i] : int.MinValue;
        }

        /// <summary>
        /// In SteamVR, GetState stays true for as long as the button is held; a simulated press
        /// here is held for a single frame, so it gives the same result as GetStateDown.
        /// </summary>
        public bool GetState(SteamVR_Input_Sources inputSource)
        {
            return GetStateDown(inputSource);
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

        public bool stateDown { get { return GetStateDown(SteamVR_Input_Sources.Any); } }
        public bool stateUp { get { return GetStateUp(SteamVR_Input_Sources.Any); } }

        internal void Press(SteamVR_Input_Sources inputSource)
        {
            if ((int)inputSource < 0 || (int)inputSource >= sourceCount) return;
            int[] frames = PressFrames();
            frames[(int)inputSource] = frames[(int)SteamVR_Input_Sources.Any] = Time.frameCount + 1;
        }
    }
}
