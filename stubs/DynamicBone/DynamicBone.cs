// Stand-in for the Dynamic Bone asset's DynamicBone component: a Behaviour the game switches on and
// off and resets. No spring simulation runs here, so there are no particles to move back.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    /// <summary>
    /// Puts the simulated chain back on its bones; with no simulation the bones already are.
    /// </summary>
    public void ResetPosition()
    {
    }
}
