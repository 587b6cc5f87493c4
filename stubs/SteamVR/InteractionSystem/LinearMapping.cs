// Stand-in for the SteamVR Interaction System's LinearMapping: a value in 0..1 shared between a drive
// and the scripts that read it.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class LinearMapping : MonoBehaviour
    {
        public float value;
    }
}
