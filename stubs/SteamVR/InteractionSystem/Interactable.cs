// Stand-in for the SteamVR Interaction System's Interactable: marks an object a Hand can hover.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class Interactable : MonoBehaviour
    {
        public GameObject[] hideHighlight;
    }
}
