// Stand-in for SteamVR's SteamVR_Overlay: the overlay's settings as plain data (scale in metres,
// alpha, the device index it follows or -1, shown while enabled); nothing is drawn.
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
