// Stand-in for SteamVR's SteamVR_Overlay: its settings as plain data (shown while enabled, at
// trackedIndex's device or the origin when -1); nothing is drawn.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_Overlay : MonoBehaviour
    {
        public Texture texture;
        public float scale = 3.0f;
        public float alpha = 1.0f;
        public int trackedIndex = -1;
    }
}
