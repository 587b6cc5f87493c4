/*
 * Makes a GameObject a button that invokes onTrigger when a SteamVR hand hovering over it starts a
 * pinch grab.
 */
using UnityEngine;
using UnityEngine.Events;
using Valve.VR;
using Valve.VR.InteractionSystem;

public class VirtualButton : MonoBehaviour
{
    public const int gizmoLayer = 10;
    
    public UnityEngine.Events.UnityEvent onTrigger;

    void Awake()
    {
        if (VRInitialize.VRRendering)
        {
            // Added only in VR rendering mode, with an empty hideHighlight array.
            if (GetComponent<Interactable>() == null)
                gameObject.AddComponent<Interactable>().hideHighlight = new GameObject[0];
        }
    }
    
    protected virtual void HandHoverUpdate(Hand hand)
    {
        if (hand.GetGrabStarting(GrabTypes.None) == GrabTypes.Pinch)
           onTrigger.Invoke();
    }
}
