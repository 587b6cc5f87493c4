using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Link ကလစ်နှိပ်ပါက URL ကို ဖွင့်ပေးသူ
/// </summary>
public class ButtonLink : MonoBehaviour, IPointerClickHandler
{
    public string URL;

    public void OnPointerClick(PointerEventData eventData)
    {
        Application.OpenURL(URL);
    }
}
