// Stand-in for Unity's Camera: holds its view settings; Camera.main is the first enabled camera tagged
// "MainCamera". Each frame (in LateUpdate) it "renders": the enabled MonoBehaviours beside it get
// OnRenderImage(source, targetTexture) with a source texture of the output size. RenderToCubemap runs
// that step once per selected face into a cube RenderTexture.
using UnityEngine.Internal;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye
        {
            Left = 0,
            Right = 1,
            Mono = 2
        }

        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] RenderTexture m_TargetTexture;
        [SerializeField] StereoTargetEyeMask m_StereoTargetEye = StereoTargetEyeMask.Both;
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

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public CameraClearFlags clearFlags
        {
            get { return m_ClearFlags; }
            set { m_ClearFlags = value; }
        }

        public Color backgroundColor
        {
            get { return m_BackgroundColor; }
            set { m_BackgroundColor = value; }
        }

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_TargetTexture; }
            set { m_TargetTexture = value; }
        }

        public StereoTargetEyeMask stereoTargetEye
        {
            get { return m_StereoTargetEye; }
            set { m_StereoTargetEye = value; }
        }

        public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
        {
            if (cubemap == null || cubemap.dimension != TextureDimension.Cube)
            {
                Debug.LogError("Camera.RenderToCubemap: the target must be a cube RenderTexture");
                return false;
            }
            for (int face = 0; face < 6; face++)
            {
                if ((faceMask & (1 << face)) != 0) Render(cubemap.width, cubemap.height, cubemap);
            }
            return true;
        }

        void LateUpdate()
        {
            if (m_TargetTexture != null) Render(m_TargetTexture.width, m_TargetTexture.height, m_TargetTexture);
            else Render(Screen.width, Screen.height, null);
        }

        void Render(int width, int height, RenderTexture destination)
        {
            if (sourceTexture == null || sourceTexture.width != width || sourceTexture.height != height)
            {
                sourceTexture = new RenderTexture(width, height, 24) { name = name + " image" };
            }
            sourceTexture.Create();
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                if (script.enabled) Messages.Invoke(script, "OnRenderImage", sourceTexture, destination);
            }
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public enum StereoTargetEyeMask
    {
        None = 0,
        Left = 1,
        Right = 2,
        Both = 3
    }
}
