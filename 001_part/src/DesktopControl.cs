/*
 * Lets a VR hand toggle a desktop monitor view. A quick pinch shows or hides the monitor container
 * and its lock switch and swaps the display material. Lock and Unlock turn desktop raycasting off
 * and on.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class DesktopControl : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public Material activeMaterial;
    Material startMaterial;
    float grabTime = 0;
    LockSwitch lockSwitch;
    public GameObject monitorContainer;

    public void HandHoverUpdate(Hand hand)
    {
        if (hand.grabPinchAction.stateDown)
        {
            // Unscaled time, so timing still works when timeScale changes.
            grabTime = Time.unscaledTime;
            return;
        }
        if (hand.grabPinchAction.stateUp)
        {
            // Only a press shorter than half a second toggles. A longer hold just resets the
            // timer.
            if (Time.unscaledTime - grabTime < 0.5f)
            {
                if (monitorContainer.activeSelf)
                {
                    monitorContainer.SetActive(false);
                    lockSwitch.gameObject.SetActive(false);
                    meshRenderer.material = startMaterial;
                }
                else
                {
                    monitorContainer.SetActive(true);
                    lockSwitch.gameObject.SetActive(true);
                    meshRenderer.material = activeMaterial;
                }
            }
            grabTime = 0;
        }
    }

    public void Lock()
    {
        monitorContainer.GetComponent<DesktopRaycast>().enabled = false;
    }

    public void Unlock()
    {
        monitorContainer.GetComponent<DesktopRaycast>().enabled = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        // The lock switch starts hidden, and the starting material is kept for when the monitor is
        // closed.
        lockSwitch = GetComponentInChildren<LockSwitch>();
        lockSwitch.gameObject.SetActive(false);
        startMaterial = meshRenderer.material;
    }
}
