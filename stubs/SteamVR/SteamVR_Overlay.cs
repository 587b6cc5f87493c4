// Stand-in for SteamVR's SteamVR_Overlay: its settings as plain data; nothing is drawn.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Overlay : MonoBehaviour
    {
        public float scale = 3.0f;
        public float alpha = 1.0f;
        public int trackedIndex = -1;
    }
}
