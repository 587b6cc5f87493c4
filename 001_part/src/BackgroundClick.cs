using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// နောက်ခံတွင် ကလစ်နှိပ်၍ ကင်မရာကို ထိန်းချုပ်ရန်
/// </summary>
public class BackgroundClick : MonoBehaviour, IPointerDownHandler, IScrollHandler
{
    public CameraControl cameraControl;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Mouse button index is passed on so the camera can tell left, right and middle drags
        // apart.
        cameraControl.StartControl((int)eventData.button);
    }

    public void OnScroll(PointerEventData eventData)
    {
        // Only vertical scroll is used.
        cameraControl.Scroll(eventData.scrollDelta.y);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
