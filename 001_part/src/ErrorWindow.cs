using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Error message ကို Window ဖြင့် ပြသရန်
/// </summary>
public class ErrorWindow : MonoBehaviour
{
    static ErrorWindow singleton;
    public static ErrorWindow instance => singleton;

    public GameObject window;
    private Text text;

    /// <summary>
    /// The most recently enabled window becomes the shared instance.
    /// </summary>
    private void OnEnable()
    {
        singleton = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        text = window.GetComponentInChildren<Text>(true);
    }
    /// <summary>
    /// Error message ကို ပြသရန်
    /// </summary>
    public void DisplayErrorWindow(string errorMessage)
    {
        text.text = errorMessage;
        window.SetActive(true);
    }
}
