// Stand-in for the SteamVR Interaction System's LinearDrive: a hovering hand's grab attaches the
// object; while attached, the hand's attachment point projected onto startPosition..endPosition sets
// linearMapping.value (0..1); the grab's end detaches it.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class LinearDrive : MonoBehaviour
    {
        public Transform startPosition;
        public Transform endPosition;
        public LinearMapping linearMapping;

        void HandHoverUpdate(Hand hand)
        {
            GrabTypes grab = hand.GetGrabStarting();
            if (grab != GrabTypes.None) hand.AttachObject(gameObject, grab);
        }

        void HandAttachedUpdate(Hand hand)
        {
            Vector3 axis = endPosition.position - startPosition.position;
            linearMapping.value = Mathf.Clamp01(Vector3.Dot(hand.objectAttachmentPoint.position - startPosition.position, axis) / axis.sqrMagnitude);
            if (hand.IsGrabEnding(gameObject)) hand.DetachObject(gameObject);
        }
    }
}
