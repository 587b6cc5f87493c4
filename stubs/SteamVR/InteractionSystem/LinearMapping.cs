// Stand-in for the SteamVR Interaction System's LinearMapping: a value in 0..1.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class LinearMapping : MonoBehaviour
    {
        public float value;
    }
}
