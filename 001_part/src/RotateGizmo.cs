using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A handle on one finger joint of the avatar, shown while gestures are edited. It follows the
/// joint, and dragging it changes the matching muscle of the gesture being edited.
/// </summary>
public class RotateGizmo : MonoBehaviour, IDragHandler
{
    public HumanBodyBones bodyBone;

    /// <summary>
    /// The joint's degree of freedom as in Unity's humanoid muscles: 1 the spread (about y), 2 the
    /// stretch (about z). Only proximal joints have a spread.
    /// </summary>
    public int dof = 2;

    /// <summary>
    /// Muscle change per pixel dragged.
    /// </summary>
    public float rate = 0.005f;

    private HandPoseManager handPoseManager;
    private GestureEdit gestureEdit;

    /// <summary>
    /// Index of this joint's muscle in Gesture.muscles: four per finger, in the order 1 Stretched,
    /// Spread, 2 Stretched, 3 Stretched. The left hand's finger bones run thumb to little finger,
    /// proximal to distal, in HumanBodyBones.
    /// </summary>
    private int GestureMuscle
    {
        get
        {
            int joint = bodyBone - HumanBodyBones.LeftThumbProximal;
            int finger = joint / 3;
            int phalanx = joint % 3;
            if (phalanx == 0)
                return finger * 4 + (dof == 1 ? 1 : 0);
            return finger * 4 + phalanx + 1;
        }
    }

    void Start()
    {
        handPoseManager = FindObjectOfType<HandPoseManager>();
    }

    /// <summary>
    /// Runs after animation and the hand pose, so the handle sits on the joint as drawn.
    /// </summary>
    void LateUpdate()
    {
        if (handPoseManager == null)
            return;

        Transform bone = handPoseManager.GetBone(bodyBone);
        if (bone != null)
        {
            transform.position = bone.position;
            transform.rotation = bone.rotation;
        }
    }

    /// <summary>
    /// A spread follows horizontal mouse motion and a stretch vertical motion; muscle values stay
    /// within -1 to 1.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (gestureEdit == null)
            gestureEdit = FindObjectOfType<GestureEdit>();

        int muscle = GestureMuscle;

        float amount = dof == 1 ? eventData.delta.x : eventData.delta.y;
        float value = Mathf.Clamp(gestureEdit.GetGestureMuscle(muscle) + amount * rate, -1f, 1f);
        gestureEdit.SetGestureMuscle(muscle, value);
    }
}
