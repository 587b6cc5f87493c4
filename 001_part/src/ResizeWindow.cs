/*
 * Shows the current screen size when enabled and applies the entered size in windowed mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeWindow : MonoBehaviour
{
    public InputField width;
    public InputField height;

    private void OnEnable()
    {
        width.text = Screen.width.ToString();
        height.text = Screen.height.ToString();
    }

    public void ChangeResolution()
    {
        // int.Parse throws on empty or non-numeric text.
        Screen.SetResolution(int.Parse(width.text), int.Parse(height.text), false);
    }
}
