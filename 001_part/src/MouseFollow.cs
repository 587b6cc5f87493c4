using UnityEngine;

public class MouseFollow : MonoBehaviour
{
    public Camera mouseCamera;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Maps the cursor across the screen to -1.5..1.5; unclamped, so a cursor outside the
        // window goes past that range.
        float mouseX = Mathf.LerpUnclamped(-1.5f, 1.5f, Input.mousePosition.x / Screen.width);
        float mouseY = Mathf.LerpUnclamped(-1.5f, 1.5f, Input.mousePosition.y / Screen.height);
        transform.localPosition = new Vector3(mouseX, mouseY, 0f);
    }
}
