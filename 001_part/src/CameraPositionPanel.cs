using UnityEngine;
/// <summary>
/// ကင်မရာ အနေအထား Button များကို ဖန်တီးပေးရန်
/// </summary>
public class CameraPositionPanel : MonoBehaviour
{
    public GameObject buttonPrefab;

    private bool saveMode;
    private CameraPositionButton[] cameraButtons;

    // Start is called before the first frame update
    void Start()
    {
        // Ten slots, with index 0 to 9 shown as labels 1 to 10.
        cameraButtons = new CameraPositionButton[10]; //10 buttons
        for (int i = 0; i < 10; i++)
        {
            GameObject button = Instantiate(buttonPrefab, transform);
            cameraButtons[i] = button.GetComponent<CameraPositionButton>();
            cameraButtons[i].index = i;
        }
    }

    public void ToggleSaveMode()
    {
        foreach (CameraPositionButton item in cameraButtons)
        {
            item.ToggleSaveMode();
        }
        saveMode = !saveMode;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
