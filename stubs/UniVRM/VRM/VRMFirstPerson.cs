// Stand-in for UniVRM's VRMFirstPerson.
using System.Collections.Generic;
using UnityEngine;

namespace VRM;

public enum FirstPersonFlag
{
    Auto, Both, ThirdPersonOnly, FirstPersonOnly
}

public class VRMFirstPerson : MonoBehaviour
{
    public struct RendererFirstPersonFlags
    {
        public Renderer Renderer;
        public FirstPersonFlag FirstPersonFlag;
    }

    public Transform FirstPersonBone;
    public Vector3 FirstPersonOffset;
    public List<RendererFirstPersonFlags> Renderers = new();

    bool done;

    public void Setup()
    {
        if (done) return;
        done = true;
        foreach (var r in Renderers)
        {
            if (r.Renderer == null) continue;
            // Auto is ignored here; UniVRM gives it a headless first-person copy.
            if (r.FirstPersonFlag == FirstPersonFlag.FirstPersonOnly) r.Renderer.gameObject.layer = 9;
            else if (r.FirstPersonFlag == FirstPersonFlag.ThirdPersonOnly) r.Renderer.gameObject.layer = 10;
        }
    }
}
