using UnityEngine;
using UnityEngine.UI;

/** <summary> A panel where is can be toggled whether the content is interactable or not </summary> */
public class InteractPanel : MonoBehaviour
{
    /** <summary> Checks whether the panel is interactable or not </summary> */
    [SerializeField] private bool interactable;
    /** <summary> Gets and sets whether the panel is interactable or not </summary> */
    public bool Interactable
    {
        get
        {
            return interactable;
        }
        set
        {
            interactable = value;
            // Every change re-applies the state to all child Selectables, including ones added
            // since Start.
            ChangeInteractableState();
        }
    }

    /** <summary> Sets the initial interactability of the panel </summary> */
    void Start()
    {
        ChangeInteractableState();
    }

    /** <summary> Changes the interactable state of all UI elements on this panel </summary> */
    private void ChangeInteractableState()
    {
        // Help from https://docs.unity3d.com/ScriptReference/Component.GetComponentsInChildren.html
        Selectable[] elements = GetComponentsInChildren<Selectable>();

        // GetComponentsInChildren skips inactive children by default, so hidden elements keep
        // their old state.
        foreach(Selectable element in elements) {
            element.interactable = interactable;
        }
    }
}
