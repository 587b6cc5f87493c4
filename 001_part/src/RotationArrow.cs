using UnityEngine;
using UnityEngine.EventSystems;

/** <summary> Gizmo that rotates the preview overlay </summary> */
public class RotationArrow : MonoBehaviour, IDragHandler, IEndDragHandler
{
    /** <summary> Instantiates rotation around axis </summary> */
    public Vector2 direction = Vector2.right;
    /** <summary> Instantiates axis to rotate around </summary> */
    public Vector3 axis;
    /** <summary> Controls speed for which arrow can be dragged </summary> */
    public float rate = 1.0f;
    /** <summary> Instantiates rotation panel object </summary> */
    private PreviewRotationPanel panel;

    /** <summary> Gets the drag direction of the arrow </summary> */
    public void OnDrag(PointerEventData eventData)
    {
        // Only drag movement along the arrow's screen direction counts; 10 pixels along it at rate
        // 1 gives 10 degrees.
        float value = Vector2.Dot(direction, eventData.delta) * rate;
        panel.ApplyRotation(axis, value);
  }

    /** <summary> Determines when dragging arrow action ends </summary> */
    public void OnEndDrag(PointerEventData eventData)
    {
        // Tells the panel the drag is over so the final rotation can be saved once.
        panel.EndChange();
    }

    /** <summary> Gets parent rotation panel object </summary> */
    private void Start()
    {
        // The arrow must sit under a PreviewRotationPanel, or the drag handlers fail on a null
        // panel.
        panel  = GetComponentInParent<PreviewRotationPanel>();
    }

    private void Update()
    {

    }
}
