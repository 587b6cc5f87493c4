// Stand-in for Unity's XR Plug-in Management: the one loader (OpenVR's, no native plugin) always
// initialises and does nothing else.
using System.Collections;

namespace UnityEngine.XR.Management
{
    public class XRManagerSettings : ScriptableObject
    {
        bool loaderActive;

        public IEnumerator InitializeLoader()
        {
            if (loaderActive)
            {
                Debug.LogWarning("XR Management has already initialized an active loader in this scene.");
                yield break;
            }
            loaderActive = true;
        }

        /// <summary>
        /// This is empty in the stub. In XR Plug-in Management it starts the active loader's
        /// subsystems.
        /// </summary>
        public void StartSubsystems()
        {
        }

        public void StopSubsystems()
        {
        }

        public void DeinitializeLoader()
        {
            loaderActive = false;
        }
    }

    public class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings s_Instance;

        XRManagerSettings m_LoaderManagerInstance;

        public static XRGeneralSettings Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = CreateInstance<XRGeneralSettings>();
                    s_Instance.m_LoaderManagerInstance = CreateInstance<XRManagerSettings>();
                }
                return s_Instance;
            }
        }

        public XRManagerSettings Manager { get { return m_LoaderManagerInstance; } }
    }
}
