/*
 * Drives the avatar's length scale from a SteamVR linear-mapping slider. The mapping value is half
 * the length, so a value of 0.5 means length 1. Releasing the slider saves the length to the
 * configuration.
 */
using UnityEngine;
using Valve.VR.InteractionSystem;

public class LengthSlider : MonoBehaviour
{
    public SizeManager manager;
    LinearMapping linearMapping;

    // Start is called before the first frame update
    void Start()
    {
        linearMapping = GetComponent<LinearMapping>();
        linearMapping.value = manager.Length / 2;
    }

    protected virtual void HandAttachedUpdate(Hand hand)
    {
        manager.SetScale(manager.Height, linearMapping.value * 2);
    }

    void OnDetachedFromHand(Hand hand)
    {
        ConfigSaver.instance.configuration.lengthScale = manager.Length;
        ConfigSaver.instance.SaveConfig();
    }
}
