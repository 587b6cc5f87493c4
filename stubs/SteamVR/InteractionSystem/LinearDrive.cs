// Stand-in for the SteamVR Interaction System's LinearDrive: a hovering hand's grab attaches the
// object; while attached, the hand's attachment point projected onto startPosition..endPosition sets
// linearMapping.value (0..1) and moves the object there; the grab's end detaches it.
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    [RequireComponent(typeof(Interactable))]
    public class LinearDrive : MonoBehaviour
    {
        public Transform startPosition;
        public Transform endPosition;
        public LinearMapping linearMapping;
        public bool repositionGameObject = true;

        void Awake()
        {
            if (linearMapping == null) linearMapping = GetComponent<LinearMapping>();
            if (linearMapping == null) linearMapping = gameObject.AddComponent<LinearMapping>();
        }

        void Start()
        {
            Reposition();
        }

        void HandHoverUpdate(Hand hand)
        {
            GrabTypes grab = hand.GetGrabStarting();
            if (grab != GrabTypes.None && hand.currentAttachedObject != gameObject)
                hand.AttachObject(gameObject, grab);
        }

        void HandAttachedUpdate(Hand hand)
        {
            Transform point = hand.objectAttachmentPoint != null ? hand.objectAttachmentPoint : hand.transform;
            linearMapping.value = Project(point.position);
            Reposition();
            if (hand.IsGrabEnding(gameObject)) hand.DetachObject(gameObject);
        }

        float Project(Vector3 position)
        {
            if (startPosition == null || endPosition == null) return linearMapping.value;
            Vector3 axis = endPosition.position - startPosition.position;
            float lengthSquared = Vector3.Dot(axis, axis);
            if (lengthSquared <= 0f) return 0f;
            return Mathf.Clamp01(Vector3.Dot(position - startPosition.position, axis) / lengthSquared);
        }

        void Reposition()
        {
            if (!repositionGameObject || startPosition == null || endPosition == null) return;
            transform.position = Vector3.Lerp(startPosition.position, endPosition.position, linearMapping.value);
        }
    }
}
