// Stand-in for the SteamVR Interaction System's Interactable: marks an object a Hand can hover and
// grab, and keeps which hand hovers it or holds it (hideHighlight: objects left out of the highlight).
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class Interactable : MonoBehaviour
    {
        public GameObject[] hideHighlight;

        public bool isHovering { get; private set; }
        public Hand hoveringHand { get; private set; }
        public Hand attachedToHand { get; internal set; }

        void OnHandHoverBegin(Hand hand)
        {
            isHovering = true;
            hoveringHand = hand;
        }

        void OnHandHoverEnd(Hand hand)
        {
            if (hoveringHand != hand) return;
            isHovering = false;
            hoveringHand = null;
        }
    }
}
