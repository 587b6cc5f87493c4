/*
 * Turns this object into a virtual button that fires onTrigger. It adds the shared play-button
 * visual if the object has no children, puts it on layer 10, and registers a scene shortcut when
 * shortcutName is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayButton : MonoBehaviour
{
    public PlayButtonEvent onTrigger;
    public string shortcutName;

    // Start is called before the first frame update
    void Start()
    {
        if (onTrigger == null)
        {
            return;
        }
        // LoadAvatar supplies the button prefab, so without it nothing is set up.
        if (FindObjectOfType<LoadAvatar>() == null)
        {
            return;
        }
        if (transform.childCount == 0)
        {
            Instantiate(FindObjectOfType<LoadAvatar>().playButtonPrefab, transform);
        }
        VirtualButton virtualButton = gameObject.AddComponent<VirtualButton>();
        virtualButton.onTrigger = onTrigger;
        gameObject.SetLayerChildren(10);
        // An empty name registers no shortcut; a null one would throw here.
        if (shortcutName.Length > 0)
        {
            FindObjectOfType<ShortcutManager>().AddSceneButtonShortcut(this);
        }
    }

    [System.Serializable]
    public class PlayButtonEvent:UnityEvent
    {

    }
}
