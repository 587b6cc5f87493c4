// Stand-in for the SteamVR Interaction System's Hand: hovers the Interactable the host sets with
// HostHover (OnHandHoverBegin, HandHoverUpdate each frame, OnHandHoverEnd by SendMessage) and reports
// grab starts and ends from grabPinchAction, which HostPinch presses; attached objects get
// HandAttachedUpdate each frame and OnDetachedFromHand.
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    /// <summary>
    /// SteamVR's GrabTypes also has Trigger, Grip and Scripted; this stub keeps only None and
    /// Pinch, so a grab can start only from grabPinchAction.
    /// </summary>
    public enum GrabTypes
    {
        None,
        Pinch
    }

    public class Hand : MonoBehaviour
    {
        public SteamVR_Input_Sources handType;
        public SteamVR_Action_Boolean grabPinchAction;
        public Transform hoverSphereTransform;
        public Transform objectAttachmentPoint;

        Interactable hovering;
        readonly List<GameObject> attached = new List<GameObject>();

        public void HostHover(GameObject obj)
        {
            Interactable target = obj != null ? obj.GetComponentInParent<Interactable>() : null;
            if (obj != null && target == null) Debug.LogWarning("Hand " + handType + ": " + obj.name + " has no Interactable to hover");
            SetHovering(target);
        }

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
            if ((explicitType == GrabTypes.None || explicitType == GrabTypes.Pinch) && grabPinchAction != null && grabPinchAction.GetStateDown(handType)) return GrabTypes.Pinch;
            return GrabTypes.None;
        }

        public bool IsGrabEnding(GameObject attachedObject)
        {
            return attached.Contains(attachedObject) && grabPinchAction != null && grabPinchAction.GetStateUp(handType);
        }

        /// <summary>
        /// SteamVR's AttachObject also moves the object as its attachment flags say and sends it
        /// OnAttachedToHand; this stub only records the object and ignores grabbedWithType.
        /// </summary>
        public void AttachObject(GameObject objectToAttach, GrabTypes grabbedWithType)
        {
            if (!attached.Contains(objectToAttach)) attached.Add(objectToAttach);
        }

        public void DetachObject(GameObject objectToDetach)
        {
            if (attached.Remove(objectToDetach)) objectToDetach.SendMessage("OnDetachedFromHand", this, SendMessageOptions.DontRequireReceiver);
        }

        void Update()
        {
            // A disabled or inactive interactable is no longer hovered (a destroyed one reads as null).
            if (hovering != null && !hovering.isActiveAndEnabled) SetHovering(null);
            if (hovering != null) hovering.SendMessage("HandHoverUpdate", this, SendMessageOptions.DontRequireReceiver);
            foreach (GameObject obj in attached.ToArray())
            {
                if (obj != null) obj.SendMessage("HandAttachedUpdate", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        void OnDisable()
        {
            SetHovering(null);
        }
    }
}
