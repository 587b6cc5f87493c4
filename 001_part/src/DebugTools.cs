using UnityEngine;
using VRM;
using Valve.VR.InteractionSystem;

/*This class exists as an interface to debug, save, or change information during playmode*/
/*Can not be used in release builds*/
public class DebugTools : MonoBehaviour
{
    public string avatarPath;
    public GUIStyle style;
    Animator animator;
    public float[] muscles;
    public Vector3 position;
    public bool overlayMode;
    public Animator handAnim;

    // Start is called before the first frame update
    void Start()
    {
        // Outside the editor, the object deactivates itself and skips setup.
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
            return;
        }
        animator = LoadAvatar.avatarIk.GetComponent<Animator>();
        // One slot per humanoid muscle.
        muscles = new float[HumanTrait.MuscleCount];
        position = Vector3.up;
    }

    private void LateUpdate()
    {
    }
}
