/*
 * Marks one body point for calibration. Calibrator moves it onto its bone and flags it once a
 * tracker takes it. While a tracker is pre-assigned through PreAssign, a LineRenderer is drawn to
 * that tracker and updated each frame.
 */
using UnityEngine;

public class ReferencePoint : MonoBehaviour
{
    public ReferenceType type;
    public bool assigned;
    public Transform bone;
    public TrackedPoint preassignedPoint;

    private LineRenderer line;

    // Start is called before the first frame update
    void Start()
    {
        assigned = false;
    }

    // Update is called once per frame
    void Update()
    {
        // The line is only redrawn while a tracker is pre-assigned.
        if (preassignedPoint)
        {
            line.SetPosition(0, transform.position);
            line.SetPosition(1, preassignedPoint.transform.position);
        }
    }

    /// <summary>
    /// The line is created on first assignment and destroyed on null; reassigning to another
    /// tracker keeps the existing line and its material.
    /// </summary>
    public void PreAssign(TrackedPoint point, Material lineMaterial)
    {
        preassignedPoint = point;
        if (preassignedPoint == null && line != null)
        {
            Destroy(line);
            line = null;
        }
        else if (preassignedPoint != null && line == null)
        {
            line = gameObject.AddComponent<LineRenderer>();
            line.startWidth = line.endWidth = 0.01f;
            line.material = lineMaterial;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, preassignedPoint.transform.position);
        }
    }
}
