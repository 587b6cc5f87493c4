using UnityEngine;

/** <summary> Adds gizmos to the avatar when creating hand poses </summary> */
public class HandGizmoContainer : MonoBehaviour
{
    /** <summary> Horizontal gizmo prefab </summary> */
    public GameObject horGizmo;
    /** <summary> Vertical gizmo prefab </summary> */
    public GameObject verGizmo;

    /** <summary> Body bones for which to display a gizmo </summary> */
    private HumanBodyBones[,] handBones = {
        { HumanBodyBones.LeftThumbProximal, HumanBodyBones.LeftThumbIntermediate, HumanBodyBones.LeftThumbDistal },
        { HumanBodyBones.LeftIndexProximal, HumanBodyBones.LeftIndexIntermediate, HumanBodyBones.LeftIndexDistal },
        { HumanBodyBones.LeftMiddleProximal, HumanBodyBones.LeftMiddleIntermediate, HumanBodyBones.LeftMiddleDistal },
        { HumanBodyBones.LeftRingProximal, HumanBodyBones.LeftRingIntermediate, HumanBodyBones.LeftRingDistal },
        { HumanBodyBones.LeftLittleProximal, HumanBodyBones.LeftLittleIntermediate, HumanBodyBones.LeftLittleDistal }
    };

    /** <summary> Adds the gizmos to the avatar </summary> */
    void Start()
    {
        // add the vertical gizmo to the thumb
        RotateGizmo gizmo = Instantiate(verGizmo, transform).GetComponent<RotateGizmo>();
        gizmo.bodyBone = handBones[0, 0];
        // The thumb's proximal joint gets an extra vertical gizmo on degree of freedom 1, the y
        // rotation.
        gizmo.dof = 1; // rotate along y

        // add a horizontal gizmo to each joint before folding fingers
        for (int i = 0; i < handBones.GetLength(1); i++)
        {
            gizmo = Instantiate(horGizmo, transform).GetComponent<RotateGizmo>();
            gizmo.bodyBone = handBones[0, i];
            gizmo.dof = 2; // rotate along x
        }

        // add both horizontal and vertical gizmos to each remaining finger
        for (int finger = 1; finger < handBones.GetLength(0); finger++)
        {
            // horizontal before
            gizmo = Instantiate(horGizmo, transform).GetComponent<RotateGizmo>();
            gizmo.bodyBone = handBones[finger, 0];

            // vertical
            for (int joint = 0; joint < handBones.GetLength(1); joint++)
            {
                gizmo = Instantiate(verGizmo, transform).GetComponent<RotateGizmo>();
                gizmo.bodyBone = handBones[finger, joint];
            }
        }
    }

    void Update()
    {

    }
}
