// Stand-in for Unity's XR Plug-in Management: XRGeneralSettings.Instance.Manager (XRManagerSettings)
// picks the first loader that initialises, then starts and stops its subsystems; the loaders only
// record their state (no native plugin).
using System.Collections;
using System.Collections.Generic;
using Unity.XR.OpenVR;
using UnityEngine;

namespace UnityEngine.XR.Management
{
    public abstract class XRLoader : ScriptableObject
    {
        public virtual bool Initialize() { return true; }
        public virtual bool Start() { return true; }
        public virtual bool Stop() { return true; }
        public virtual bool Deinitialize() { return true; }
    }

    public class XRManagerSettings : ScriptableObject
    {
        [SerializeField] List<XRLoader> m_Loaders = new List<XRLoader>();

        public List<XRLoader> activeLoaders
        {
            get { return m_Loaders; }
        }

        public XRLoader activeLoader { get; private set; }

        public bool isInitializationComplete { get; private set; }

        /// <summary>Tries the loaders one per frame, as a coroutine.</summary>
        public IEnumerator InitializeLoader()
        {
            if (activeLoader != null)
            {
                Debug.LogWarning("XR Management has already initialized an active loader in this scene.");
                yield break;
            }
            foreach (XRLoader loader in m_Loaders)
            {
                if (loader != null && loader.Initialize())
                {
                    activeLoader = loader;
                    break;
                }
                yield return null;
            }
            if (activeLoader == null) Debug.LogWarning("No XR Loader initialized successfully.");
            isInitializationComplete = true;
        }

        public void StartSubsystems()
        {
            if (activeLoader != null) activeLoader.Start();
        }

        public void StopSubsystems()
        {
            if (activeLoader != null) activeLoader.Stop();
        }

        public void DeinitializeLoader()
        {
            if (activeLoader != null)
            {
                activeLoader.Deinitialize();
                activeLoader = null;
            }
            isInitializationComplete = false;
        }
    }

    public class XRGeneralSettings : ScriptableObject
    {
        static XRGeneralSettings s_Instance;

        [SerializeField] XRManagerSettings m_LoaderManagerInstance;

        /// <summary>The project's settings: a manager whose only loader is OpenVR's.</summary>
        public static XRGeneralSettings Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = CreateInstance<XRGeneralSettings>();
                    var manager = CreateInstance<XRManagerSettings>();
                    manager.activeLoaders.Add(CreateInstance<OpenVRLoader>());
                    s_Instance.m_LoaderManagerInstance = manager;
                }
                return s_Instance;
            }
        }

        public XRManagerSettings Manager
        {
            get { return m_LoaderManagerInstance; }
            set { m_LoaderManagerInstance = value; }
        }
    }
}
