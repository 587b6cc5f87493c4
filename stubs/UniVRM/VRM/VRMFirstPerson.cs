// Stand-in for UniVRM's VRMFirstPerson: the first person bone and offset (the eye point in the bone's
// space) and per-renderer flags; Setup puts FirstPersonOnly renderers on layer 9 and ThirdPersonOnly
// ones on layer 10 (Auto and Both stay where they are: there is no head geometry to cut off).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRM
{
    public enum FirstPersonFlag
    {
        Auto, Both, ThirdPersonOnly, FirstPersonOnly
    }

    public class VRMFirstPerson : MonoBehaviour
    {
        public const int FIRSTPERSON_ONLY_LAYER = 9;
        public const int THIRDPERSON_ONLY_LAYER = 10;

        [Serializable]
        public struct RendererFirstPersonFlags
        {
            public Renderer Renderer;
            public FirstPersonFlag FirstPersonFlag;
        }

        public Transform FirstPersonBone;
        public Vector3 FirstPersonOffset;
        public List<RendererFirstPersonFlags> Renderers = new List<RendererFirstPersonFlags>();

        bool done;

        public void Setup()
        {
            if (done) return;
            done = true;
            foreach (var r in Renderers)
            {
                if (r.Renderer == null) continue;
                if (r.FirstPersonFlag == FirstPersonFlag.FirstPersonOnly) r.Renderer.gameObject.layer = FIRSTPERSON_ONLY_LAYER;
                else if (r.FirstPersonFlag == FirstPersonFlag.ThirdPersonOnly) r.Renderer.gameObject.layer = THIRDPERSON_ONLY_LAYER;
            }
        }
    }
}
