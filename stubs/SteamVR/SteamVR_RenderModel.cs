// Stand-in for SteamVR's SteamVR_RenderModel: shows its device's model as a child named renderModelName
// and fires RenderModelLoaded on a change; the index comes from SetDeviceIndex or a tracked object above.
using UnityEngine;

namespace Valve.VR
{
    public class SteamVR_RenderModel : MonoBehaviour
    {
        public SteamVR_TrackedObject.EIndex index = SteamVR_TrackedObject.EIndex.None;
        public string renderModelName;

        public void SetDeviceIndex(int index)
        {
            if ((int)this.index == index && ModelMatches()) return;
            this.index = (SteamVR_TrackedObject.EIndex)index;
            LoadModel();
        }

        void OnEnable()
        {
            SteamVR_Events.DeviceConnected.AddListener(OnDeviceConnected);
            Update();
            if (!ModelMatches()) LoadModel();
        }

        void OnDisable()
        {
            SteamVR_Events.DeviceConnected.RemoveListener(OnDeviceConnected);
        }

        void Update()
        {
            var tracked = GetComponentInParent<SteamVR_TrackedObject>();
            if (tracked != null && tracked.index != index) SetDeviceIndex((int)tracked.index);
        }

        void OnDeviceConnected(int deviceIndex, bool connected)
        {
            if (deviceIndex == (int)index) LoadModel();
        }

        string WantedModel()
        {
            OpenVR.Device device = OpenVR.GetDevice((int)index);
            return device != null ? OpenVR.RenderModelFor(device.deviceClass) : null;
        }

        Transform ModelChild()
        {
            return renderModelName != null ? transform.Find(renderModelName) : null;
        }

        bool ModelMatches()
        {
            string wanted = WantedModel();
            return wanted != null && wanted == renderModelName && ModelChild() != null;
        }

        void LoadModel()
        {
            string wanted = WantedModel();
            Transform old = ModelChild();
            if (old != null) DestroyImmediate(old.gameObject);
            if (wanted == null)
            {
                bool hadModel = renderModelName != null;
                renderModelName = null;
                if (hadModel) SteamVR_Events.RenderModelLoaded.Invoke(this, false);
                return;
            }
            // SteamVR loads the model's mesh and textures from the runtime before it fires
            // RenderModelLoaded; this stub builds the child at once with a renderer and material
            // but no MeshFilter or mesh, so it draws nothing.
            var model = new GameObject(wanted);
            // A real render model comes with its material.
            model.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = wanted };
            model.transform.SetParent(transform, false);
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;
            model.layer = gameObject.layer;
            renderModelName = wanted;
            SteamVR_Events.RenderModelLoaded.Invoke(this, true);
        }
    }
}
