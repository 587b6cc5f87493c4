/*
 * While this object is active, it waits for the next keyboard key or SteamVR action press, stores
 * it as the key of shortcutToAssign and then hides itself. Enabling sets ShortcutManager's
 * shortcutDisabled flag so the captured press cannot also fire a shortcut. Disabling clears the
 * flag and saves the config, so a background click that hides the object cancels the capture and
 * still saves. The keyboard is checked before SteamVR actions each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Valve.VR;

/// <summary>
/// Shortcut အတွက် ခလုတ်ကို ချထားနေစဉ် ပြသထားသော နောက်ခံ Script
/// </summary>
public class AssignBackground : MonoBehaviour, IPointerClickHandler
{
    public ShortcutManager.Shortcut shortcutToAssign;
    public ShortcutManager manager;

    public void OnPointerClick(PointerEventData eventData)
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        ShortcutManager.instance.shortcutDisabled = true;
    }

    private void OnDisable()
    {
        ShortcutManager.instance.shortcutDisabled = false;
        manager.SaveConfig();
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            //Check if a key is pressed
            KeyCode pressedKey = KeyCode.None;
            // Scans key codes from 8 up to, but not including, Mouse0, so mouse and joystick codes
            // are never captured. The first key found down this frame wins.
            for (int i = 8; i < (int)KeyCode.Mouse0; i++)
            {
                if (Input.GetKeyDown((KeyCode)i))
                {
                    pressedKey = (KeyCode)i;
                    break;
                }
            }

            if (pressedKey != KeyCode.None)
            {
                // Escape clears the binding by storing None instead of Escape.
                if (pressedKey == KeyCode.Escape)
                {
                    pressedKey = KeyCode.None;
                }
                shortcutToAssign.key = new ShortcutManager.ActionKey(pressedKey);
                gameObject.SetActive(false);
                return;
            }
        }

        //check if a SteamVR button is pressed
        ShortcutManager sm = ShortcutManager.instance;
        // An action is stored by its array position plus one, so the first action is saved as 1.
        for (int i = 0; i < sm.actions.Length; i++)
        {
            foreach (SteamVR_Input_Sources source in System.Enum.GetValues(typeof(SteamVR_Input_Sources)))
            {
                // Any is skipped so the stored source is the specific device that reported the
                // press.
                if (source == SteamVR_Input_Sources.Any) continue;

                if (sm.actions[i].GetStateDown(source))
                {
                    shortcutToAssign.key = new ShortcutManager.ActionKey(source, i + 1);
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
}
