/*
 * Mirrors a PreviewOverlay every frame. It reparents to the tracked point the overlay names,
 * copies the overlay's local position and rotation, scales uniformly by its scale, and passes its
 * alpha to the material's "_Alpha" property.
 */
using UnityEngine;

public class PreviewDisplay : MonoBehaviour
{
    public PreviewOverlay previewOverlay;

    private Material material;

    // Start is called before the first frame update
    void Start()
    {
        // Renderer.material returns this renderer's own instance, so setting alpha does not affect
        // other objects that share the material.
        material = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        switch (previewOverlay.trackedPoint)
        {
            case PreviewOverlay.TrackedOverlayPoint.None:
                transform.parent = null;
                break;
            case PreviewOverlay.TrackedOverlayPoint.Hmd:
                transform.parent = previewOverlay.hmd.transform;
                break;
            case PreviewOverlay.TrackedOverlayPoint.LeftHand:
                transform.parent = previewOverlay.leftHand.transform;
                break;
            case PreviewOverlay.TrackedOverlayPoint.RightHand:
                transform.parent = previewOverlay.rightHand.transform;
                break;
        }
        // Copied after reparenting, so the pose is relative to the new parent. With None it
        // becomes a world pose.
        transform.localPosition = previewOverlay.transform.localPosition;
        transform.localRotation = previewOverlay.transform.localRotation;
        transform.localScale = Vector3.one * previewOverlay.scale;
        material.SetFloat("_Alpha", previewOverlay.alpha);
    }
}
