/*
 * Mouse-driven camera control. StartControl hides and confines the cursor and records which button
 * is held. Update then moves the camera according to that button until it is released. Scroll
 * zooms by changing the field of view.
 */
using UnityEngine;
using UnityEngine.UI;
using Valve.VR.InteractionSystem;

public class CameraControl : MonoBehaviour
{
    int currentButton;
    Camera cam;

    public void StartControl(int button)
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;
        currentButton = button;
    }

    void Start()
    {
        // -1 means no drag is active.
        currentButton = -1;
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        if (currentButton == -1) return;
        if (Input.GetMouseButtonUp(currentButton))
        {
            currentButton = -1;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            return;
        }

        // Holding the other of the left and right buttons as well dollies the camera along its
        // forward axis instead.
        if (currentButton == 0 && Input.GetMouseButton(1) || currentButton == 1 && Input.GetMouseButton(0))
        {
            transform.position += transform.forward * Input.GetAxis("Mouse Y") * 0.1f;
        }
        else {
            switch (currentButton)
            {
                case 0:
                    Vector3 rot = transform.rotation.eulerAngles + new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X")) * 2;
                    // eulerAngles gives pitch in 0–360. Mapping values above 180 to negatives lets
                    // the clamp work: 350 becomes -10, which stays inside -90 to 90.
                    if (rot.x > 180)
                    {
                        rot.x -= 360;
                    }
                    rot.x = Mathf.Clamp(rot.x, -90f, 90f);
                    transform.rotation = Quaternion.Euler(rot);
                    break;
                case 1:
                    // Mouse movement is turned into the camera's own axes, so panning follows the
                    // view plane.
                    Vector3 pan = transform.rotation * new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
                    transform.position += pan * 0.1f;
                    break;
                case 2: //MMB down
                    Vector3 rot2 = new Vector3(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X")) * 2;
                    // Orbits around the avatar's pelvis. The next line removes any roll this
                    // builds up.
                    transform.RotateAround(LoadAvatar.avatarIk.references.pelvis.position, transform.TransformDirection(rot2), rot2.magnitude);
                    transform.rotation = Quaternion.Euler(Vector3.Scale(transform.rotation.eulerAngles, new Vector3(1, 1, 0)));
                    break;
            }
        }
    }

    public void Scroll(float scrollDelta)
    {
        // Each scroll unit changes the FOV by 1.5 degrees, kept within 1 to 180. A delta of 2 from
        // 60 gives 57.
        cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - scrollDelta * 1.5f, 1, 180);
    }
}
