/*
 * One numbered camera position slot, labelled index + 1, so slot 0 reads "1". In normal mode a
 * click loads the stored position, and the button is usable only when the slot is set. In save
 * mode the button is green and always usable; a click saves to the slot, then the panel switches
 * every button out of save mode.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// ကင်မရာ အနေအထားကို သိမ်း/ပြန်ခေါ်ရန် Button
/// </summary>
public class CameraPositionButton : MonoBehaviour
{
    public int index;

    private CameraPositionManager manager;
    private Button button;
    private bool saveMode;
    private CameraPositionPanel panel;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
        manager = FindObjectOfType<CameraPositionManager>();
        panel = GetComponentInParent<CameraPositionPanel>();
        button.interactable = manager.IsSet(index);
        GetComponentInChildren<Text>().text = (index + 1).ToString();
    }

    public void ToggleSaveMode()
    {
        if (!saveMode)
        {
            GetComponent<Image>().color = Color.green;
            button.interactable = true;
        }
        else
        {
            GetComponent<Image>().color = Color.white;
            // Interactability is rechecked on leaving save mode, so a slot that was just saved
            // becomes clickable.
            button.interactable = manager.IsSet(index);
        }
        saveMode = !saveMode;
    }

    public void TriggerPosition()
    {
        if (saveMode)
        {
            manager.SavePosition(index);
            panel.ToggleSaveMode();
        }
        else
        {
            manager.LoadPosition(index);
        }
    }
}
