using UnityEngine;

/// <summary>
/// A settings panel that menu buttons open and close; it sits on the panel object itself.
/// ConfigPanel finds every one of them to close them all when the settings menu closes.
/// </summary>
public class ShowHidePanel : MonoBehaviour
{
    /// <summary>
    /// Opens a closed panel and closes an open one.
    /// </summary>
    public void Toggle()
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }
}
