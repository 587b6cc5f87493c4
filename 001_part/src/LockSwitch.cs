/*
 * Switches a parent DesktopControl between locked and unlocked on each Trigger call and swaps the
 * mesh material to match. It starts locked, and relocking restores the material the mesh had at
 * Start.
 */
using UnityEngine;

public class LockSwitch : MonoBehaviour
{
    public MeshRenderer meshRenderer;
    public Material activeMaterial;
    Material startMaterial;

    bool unlocked;

    DesktopControl desktopControl;

    public void Trigger()
    {
        if (!unlocked)
        {
            desktopControl.Unlock();
            meshRenderer.material = activeMaterial;
        }
        else
        {
            desktopControl.Lock();
            meshRenderer.material = startMaterial;
        }

        unlocked = !unlocked;
    }

    // Start is called before the first frame update
    void Start()
    {
        desktopControl = GetComponentInParent<DesktopControl>();
        startMaterial = meshRenderer.material;
    }
}
