/*
 * Each frame after updates, copies this object's pose and fieldOfView onto the main camera. Any
 * camera on this object is kept from rendering to VR eyes.
 */
using UnityEngine;

public class CameraSubstitute : MonoBehaviour
{
    public float fieldOfView;
    Camera mainCamera;
    Camera ownCamera;

    void Start()
    {
        mainCamera = Camera.main;
        ownCamera = GetComponent<Camera>();
        if (ownCamera != null)
            ownCamera.stereoTargetEye = StereoTargetEyeMask.None;
    }

    private void LateUpdate()
    {
        mainCamera.transform.position = transform.position;
        mainCamera.transform.rotation = transform.rotation;
        mainCamera.fieldOfView = fieldOfView;
    }
}
