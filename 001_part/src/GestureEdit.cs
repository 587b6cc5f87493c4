using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * <summary> Manages the hand pose editing window </summary>
 * <remarks> Allows to manipulate hand gestures with sliders, see how they look
 *      on the avatar, and change, save, remove, and reset them easily.
 *      The gesture being edited is the same as the one selected in the main
 *      window and is also applied to the avatar on top of the auto poses applied.</remarks>
 */
public class GestureEdit : MonoBehaviour
{
    /** <summary> Container for the buttons of gestures </summary> */
    public ToggleGroup container;

    /** <summary> The gesture button prefab to add to the container </summary> */
    public GameObject buttonPrefab;

    /** <summary> Field containing the name of the gesture </summary> */
    public InputField nameField;

    /** <summary> Contains the gizmos on the avatar </summary> */
    public GameObject gizmoContainer;

    /** <summary> Checkbox for making the following saved gesture the default one </summary> */
    public Toggle defaultToggle;

    /** <summary> The container for the buttons that only show up in edition mode </summary> */
    public GameObject editingButtons;

    /** <summary> A reference to the handpose manager </summary> */
    private HandPoseManager handPoseManager;

    /** <summary> The gesture the being edited </summary> */
    [SerializeField] private Gesture editedGesture;

    /** <summary> Flags an update in the gestures </summary> */
    bool doUpdate;

    /** <summary> Index of the gesture that is being edited </summary> */
    private int currentlyEditedGesture;


    /** <summary> Gets the reference and initiate the edited gesture </summary> */
    void Awake()
    {
        handPoseManager = FindObjectOfType<HandPoseManager>();

        editedGesture = new Gesture();
        editedGesture.name = "~Edited gesture~";
        // Gesture arrays always hold 20 muscle values; the copies below rely on that fixed length.
        editedGesture.muscles = new float[20];
    }

    /** <summary> Initiate the buttons for the gestures and the form </summary> */
    void Start()
    {
        // Buttons are created in the manager's order, so a button's sibling index matches its
        // gesture index.
        foreach (Gesture gesture in handPoseManager)
        {
            AddGestureButton(gesture);
        }
        UpdateButtons();
    }

    /** <summary> Display an empty form </summary> */
    void OnEnable()
    {
        ResetForm();
        gizmoContainer.SetActive(true);
    }

    /** <summary> Hide the gizmos on the avatar when this button is closed </summary> */
    private void OnDisable()
    {
        gizmoContainer.SetActive(false);
    }

    /** <summary> Sets the value of a muscle for the edited gesture </summary> */
    public void SetGestureMuscle(int muscle, float value)
    {
        editedGesture.muscles[muscle] = value;
    }

    /** <summary> Returns the value of a muscle for the edited gesture </summary> */
    public float GetGestureMuscle(int muscle)
    {
        return editedGesture.muscles[muscle];
    }

    /** <summary> Called every frame to keep the selected gesture updated </summary> */
    void Update()
    {
        // update to reflect a new selected gesture
        if (doUpdate)
        {
            // Only the first active toggle is used; a group allowing several active toggles would
            // still edit just one.
            using (IEnumerator<Toggle> iterator = container.ActiveToggles().GetEnumerator())
            {
                // no active toggle
                if (!iterator.MoveNext())
                {
                    ResetForm();
                }
                // update the form with the selected gesture
                else
                {
                    Toggle activeToggle = iterator.Current;

                    // Sibling index doubles as the gesture index, which holds only while buttons
                    // and gestures stay in the same order.
                    currentlyEditedGesture = activeToggle.transform.GetSiblingIndex();

                    Gesture currentGesture = handPoseManager.GetGesture(currentlyEditedGesture);
                    nameField.text = currentGesture.name;
                    // The values are copied rather than the array reference shared, so slider
                    // edits do not change the stored gesture until it is saved.
                    System.Array.Copy(currentGesture.muscles, editedGesture.muscles, 20);

                    // enable the gesture as the default one if this is the default gesture
                    defaultToggle.isOn = currentlyEditedGesture == handPoseManager.DefaultGestureIndex;
                    editingButtons.SetActive(true);
                }
            }

            doUpdate = false;
        }

        // make sure hand gesture is applied to hand, because a toggling group
        // will toggle twice (off/on) when pressing twice on the same button which gets the value mixed up
        handPoseManager.ApplyGesture(HandPoseManager.HandSide.Left, editedGesture, 1.0f);
        handPoseManager.ApplyGesture(HandPoseManager.HandSide.Right, editedGesture, 1.0f);
    }

    /** <summary> Update the form with the selected gesture </summary> */
    public void TriggerUpdate()
    {
        doUpdate = true;
    }

    /** <summary> Resets the form so that a new gesture can be created </summary> */
    public void ResetForm()
    {
        editedGesture.name = "";
        nameField.text = "";
        for (int i = 0; i < editedGesture.muscles.Length; i++)
        {
            editedGesture.muscles[i] = 0.0f;
        }

        // -1 marks that no stored gesture is selected; Replace and Delete need a selection and are
        // only shown while the editing buttons are active.
        currentlyEditedGesture = -1;
        // This runs before UpdateButtons so the bold default marker is refreshed after any add,
        // replace or delete.
        container.SetAllTogglesOff();
        editingButtons.SetActive(false);
        UpdateButtons();
        defaultToggle.isOn = false;
    }

    /** <summary> Creates a new gesture by contracting all muscles evenly </summary> */
    public void ResetFlat()
    {
        for (int i = 0; i < editedGesture.muscles.Length; i++)
        {
            switch (i)
            {
                // muscles that get contracted
                case 4:
                case 6:
                case 7:
                case 8:
                case 10:
                case 11:
                case 12:
                case 14:
                case 15:
                case 16:
                case 18:
                case 19:
                    editedGesture.muscles[i] = 0.75f;
                    break;
                default:
                    editedGesture.muscles[i] = 0.0f;
                    break;
            }
        }
    }

    /** <summary> Adds a button to the gestures list </summary> */
    private void AddGestureButton(Gesture gesture)
    {
        GameObject newButton = Instantiate(buttonPrefab, container.transform);
        newButton.GetComponentInChildren<Text>().text = gesture.name;
        newButton.GetComponent<GestureButton>().gestureEdit = this;
        newButton.GetComponentInChildren<Toggle>().group = container;
    }

    /** <summary> Adds the current gesture to the list </summary> */
    public void AddGesture()
    {
        // check that a gesture with the same name does not already exist
        if (handPoseManager.ContainsGesture(nameField.text))
        {
            return;
        }

        // create and save new gesture
        Gesture gesture = new Gesture();
        gesture.name = nameField.text;
        gesture.muscles = new float[20];
        System.Array.Copy(editedGesture.muscles, gesture.muscles, 20);
        handPoseManager.AddGesture(gesture, defaultToggle.isOn);

        // add button in UI for this gesture
        AddGestureButton(gesture);
        ResetForm();
    }

    /** <summary> Replaces the current gesture with the one in the form </summary> */
    public void ReplaceGesture()
    {
        // update gesture
        Gesture gesture = handPoseManager.GetGesture(currentlyEditedGesture);
        gesture.name = nameField.text;
        // A new array is allocated so the stored gesture shares no array with editedGesture.
        gesture.muscles = new float[20];
        System.Array.Copy(editedGesture.muscles, gesture.muscles, 20);
        handPoseManager.ReplaceGesture(gesture, currentlyEditedGesture, defaultToggle.isOn);

        // change name on button
        Text gestureButtonText = container.transform.GetChild(currentlyEditedGesture).GetComponentInChildren<Text>();
        gestureButtonText.text = gesture.name;

        ResetForm();
    }

    /** <summary> Deletes the current gesture </summary> */
    public void DeleteGesture()
    {
        using (IEnumerator<Toggle> iterator = container.ActiveToggles().GetEnumerator())
        {
            // Assumes exactly one toggle is active; with none, Current is null and the Destroy
            // call fails.
            iterator.MoveNext();
            DestroyImmediate(iterator.Current.gameObject);
        }
        // The button is gone at once, so ResetForm marks the default among the remaining buttons.
        handPoseManager.DeleteGesture(currentlyEditedGesture);
        ResetForm();
    }

    /// <summary> Updates the button to display which is the default gesture </summary>
    private void UpdateButtons()
    {
        // The index of each child is matched to DefaultGestureIndex, so at most one button is
        // bold.
        for (int i = 0; i < container.transform.childCount; i++)
        {
            Text buttonText = container.transform.GetChild(i).GetComponentInChildren<Text>();
            if (i == handPoseManager.DefaultGestureIndex)
            {
                buttonText.fontStyle = FontStyle.Bold;
            }
            else
            {
                buttonText.fontStyle = FontStyle.Normal;
            }
        }
    }
}
