/*
 * Shows a see-through copy of a SteamVR controller model that follows the original controller's
 * local pose. The copy is rebuilt whenever SteamVR reports a render model loaded under the
 * original. Its transparency follows the SizeManager's Length.
 */
using UnityEngine;
using Valve.VR;
using Valve.VR.InteractionSystem;

/*Replicates the transform ofthe gameObject specified for vive controllers
 https://forum.unity.com/threads/manipulating-steamvr-hand-models.524049/
 */
public class CopyTransform : MonoBehaviour
{
    public Transform original;
    GameObject model;
    public Material transparentMaterial;
    public SizeManager sizeManager;
    public float previousLength;

    private void Start()
    {
        // The listener is added before the model check, so both an already loaded model and a
        // later load are handled.
        SteamVR_Events.RenderModelLoaded.AddListener(UpdateModel);
        SteamVR_RenderModel rm = original.GetComponentInChildren<SteamVR_RenderModel>();
        if (rm.renderModelName != null)
            UpdateModel(rm, true);
    }

    private void OnDestroy()
    {
        SteamVR_Events.RenderModelLoaded.RemoveListener(UpdateModel);
    }

    // Update is called once per frame
    void Update()
    {
        // Subtracts the parent's local offset so the copy lines up with the original.
        transform.localPosition = original.localPosition - transform.parent.localPosition;
        transform.localRotation = original.localRotation;
        if (sizeManager.Length != previousLength)
        {
            // Alpha is |Length - 1| / 2, kept within 0 to 1. Length 1 gives 0, 2 gives 0.5, and 3
            // or more gives 1. It is recomputed only when Length changes.
            transparentMaterial.SetFloat("_Alpha", Mathf.Clamp01(Mathf.Abs(sizeManager.Length - 1) / 2));
            previousLength = sizeManager.Length;
        }
    }

    /*Updates the renderModel and material depending on if a controller is connected*/
    private void UpdateModel(SteamVR_RenderModel renderModel, bool success)
    {
        // Models loaded for other objects are ignored.
        if (renderModel.transform.parent != original) return;
        if (model != null)
            Destroy(model);
        // On a failed load the old copy is already gone and none replaces it.
        if (!success) return;

        if (renderModel != null)
        {
            model = Instantiate(renderModel.gameObject);
            model.transform.parent = transform;
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;

            foreach (Renderer r in model.GetComponentsInChildren<Renderer>())
            {
                // Renderer.materials returns a copy, so the edited array has to be assigned back.
                var materials = r.materials;
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i] = transparentMaterial;
                }
                r.materials = materials;
            }
        }
    }
}
