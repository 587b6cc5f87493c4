// Stand-in for the SteamVR Interaction System's Hand: hovers one Interactable (set by the host with
// HostHover; OnHandHoverBegin/HandHoverUpdate each frame/OnHandHoverEnd go to its object by
// SendMessage), reports grab starts and ends from grabPinchAction on its handType (HostPinch presses it
// for a frame), and holds attached objects (OnAttachedToHand, HandAttachedUpdate each frame,
// OnDetachedFromHand).
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public enum GrabTypes
    {
        None,
        Trigger,
        Pinch,
        Grip,
        Scripted,
    }

    public class Hand : MonoBehaviour
    {
        public Hand otherHand;
        public SteamVR_Input_Sources handType;
        public SteamVR_Action_Boolean grabPinchAction;
        public Transform hoverSphereTransform;
        public Transform objectAttachmentPoint;

        class Attached
        {
            public GameObject obj;
            public GrabTypes grabbedWithType;
        }

        readonly List<Attached> attachedObjects = new List<Attached>();
        Interactable hovering;

        public Interactable hoveringInteractable
        {
            get { return hovering; }
        }

        public GameObject currentAttachedObject
        {
            get
            {
                attachedObjects.RemoveAll(a => a.obj == null);
                return attachedObjects.Count > 0 ? attachedObjects[attachedObjects.Count - 1].obj : null;
            }
        }

        /// <summary>Host hook: makes this hand hover obj's Interactable (null or none ends hovering).</summary>
        public void HostHover(GameObject obj)
        {
            Interactable target = obj != null ? obj.GetComponentInParent<Interactable>() : null;
            if (obj != null && target == null)
                Debug.LogWarning("Hand " + handType + ": " + obj.name + " has no Interactable to hover");
            SetHovering(target);
        }

        /// <summary>Host hook: presses grabPinchAction on this hand's source for the coming frame.</summary>
        public void HostPinch()
        {
            SteamVR_Input.SimulatePress(handType, grabPinchAction);
        }

        void SetHovering(Interactable target)
        {
            if (hovering == target) return;
            Interactable old = hovering;
            hovering = target;
            if (old != null) old.SendMessage("OnHandHoverEnd", this, SendMessageOptions.DontRequireReceiver);
            if (target != null) target.SendMessage("OnHandHoverBegin", this, SendMessageOptions.DontRequireReceiver);
        }

        public GrabTypes GetGrabStarting(GrabTypes explicitType = GrabTypes.None)
        {
            if ((explicitType == GrabTypes.None || explicitType == GrabTypes.Pinch)
                && grabPinchAction != null && grabPinchAction.GetStateDown(handType))
                return GrabTypes.Pinch;
            return GrabTypes.None;
        }

        public GrabTypes GetGrabEnding(GrabTypes explicitType = GrabTypes.None)
        {
            if ((explicitType == GrabTypes.None || explicitType == GrabTypes.Pinch)
                && grabPinchAction != null && grabPinchAction.GetStateUp(handType))
                return GrabTypes.Pinch;
            return GrabTypes.None;
        }

        public bool IsGrabEnding(GameObject attachedObject)
        {
            foreach (Attached a in attachedObjects)
            {
                if (a.obj == attachedObject) return GetGrabEnding(a.grabbedWithType) != GrabTypes.None;
            }
            return false;
        }

        public void AttachObject(GameObject objectToAttach, GrabTypes grabbedWithType)
        {
            if (objectToAttach == null) return;
            DetachObject(objectToAttach);
            attachedObjects.Add(new Attached { obj = objectToAttach, grabbedWithType = grabbedWithType });
            Interactable interactable = objectToAttach.GetComponent<Interactable>();
            if (interactable != null) interactable.attachedToHand = this;
            objectToAttach.SendMessage("OnAttachedToHand", this, SendMessageOptions.DontRequireReceiver);
        }

        public void DetachObject(GameObject objectToDetach)
        {
            int i = attachedObjects.FindIndex(a => a.obj == objectToDetach);
            if (i < 0) return;
            attachedObjects.RemoveAt(i);
            if (objectToDetach == null) return;
            Interactable interactable = objectToDetach.GetComponent<Interactable>();
            if (interactable != null && interactable.attachedToHand == this) interactable.attachedToHand = null;
            objectToDetach.SendMessage("OnDetachedFromHand", this, SendMessageOptions.DontRequireReceiver);
        }

        void Update()
        {
            // A destroyed, disabled or inactive interactable is no longer hovered.
            if (hovering != null && !hovering.isActiveAndEnabled) SetHovering(null);
            else if ((object)hovering != null && hovering == null) hovering = null;

            if (hovering != null) hovering.SendMessage("HandHoverUpdate", this, SendMessageOptions.DontRequireReceiver);

            attachedObjects.RemoveAll(a => a.obj == null);
            foreach (Attached a in attachedObjects.ToArray())
            {
                if (a.obj != null) a.obj.SendMessage("HandAttachedUpdate", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnDisable()
        {
            SetHovering(null);
        }
    }
}
