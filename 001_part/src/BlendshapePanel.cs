/*
 * Creates one BlendshapeController slider for every blend shape on every SkinnedMeshRenderer under
 * the Calibrator's avatar IK, and keeps them in a list. Controllers are added renderer by renderer
 * in shape-index order. ExpressionEdit relies on that order when it groups slider values per
 * renderer. If ik is null at Start, no controllers or list are created.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Blendshape Slider များကို ဖန်တီးပေးသော Script
/// </summary>
public class BlendshapePanel : MonoBehaviour
{
    public GameObject controllerPrefab;
    public Transform container;

    private List<BlendshapeController> controllers;

    public List<BlendshapeController> GetAllControllers()
    {
        return controllers;
    }

    private void Start()
    {
        // The Calibrator is found on the object tagged GameController.
        RootMotion.FinalIK.VRIK ik = GameObject.FindGameObjectWithTag("GameController").GetComponent<Calibrator>().ik;

        if (ik != null)
        {
            controllers = new List<BlendshapeController>();

            SkinnedMeshRenderer[] smrs = ik.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer item in smrs)
            {
                Mesh msh = item.sharedMesh;

                for (int i = 0; i < msh.blendShapeCount; i++)
                {
                    // Each controller gets its renderer and shape index before its own Start reads
                    // them to set the shape name.
                    BlendshapeController controller = Instantiate(controllerPrefab, container).GetComponent<BlendshapeController>();
                    controller.meshRenderer = item;
                    controller.shapeIndex = i;
                    controllers.Add(controller);
                }
            }
        }
    }

    /// <summary>
    /// Sets every slider and its blend shape weight back to 0.
    /// </summary>
    public void ResetSliders()
    {
        foreach (BlendshapeController item in controllers)
        {
            item.SetSliderToValue(0);
        }
    }
}
