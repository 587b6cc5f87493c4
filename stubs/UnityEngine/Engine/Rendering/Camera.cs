// Stand-in for Unity's Camera: each LateUpdate its MonoBehaviours get OnRenderImage(source, null); nothing is drawn.
using UnityEngine.Internal;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Mono = 2 }

        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        [field: SerializeField] public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [field: SerializeField] public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        RenderTexture sourceTexture;

        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
        {
            if (cubemap == null || cubemap.dimension != TextureDimension.Cube)
            {
                Debug.LogError("Camera.RenderToCubemap: the target must be a cube RenderTexture");
                return false;
            }
            // Each set bit of faceMask (bits 0 to 5) runs the camera's scripts once with the whole
            // cubemap as destination, so a mask of 63 gives six calls; Unity renders each face
            // into the cubemap instead.
            for (int face = 0; face < 6; face++)
            {
                if ((faceMask & (1 << face)) != 0) Render(cubemap.width, cubemap.height, cubemap);
            }
            return true;
        }

        void LateUpdate() => Render(Screen.width, Screen.height, null);

        void Render(int width, int height, RenderTexture destination)
        {
            if (sourceTexture == null || sourceTexture.width != width || sourceTexture.height != height)
            {
                sourceTexture = new RenderTexture(width, height, 24) { name = name + " image" };
            }
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                if (script.enabled) Messages.Invoke(script, "OnRenderImage", sourceTexture, destination);
            }
        }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2 }

    public enum StereoTargetEyeMask { None = 0, Both = 3 }
}
