/*
 * A form that creates, edits and removes the expressions held by ExpressionManager. List entries
 * are toggles in one ToggleGroup, built in manager order, so a toggle's sibling index is the
 * expression index used to get, replace and delete. Clicking an entry sets doUpdate, and the next
 * Update loads that expression into the fields and applies its stored weights to the meshes. Add
 * and Replace build an expression from the fields and the current blend shape sliders, and every
 * action finishes with ResetForm.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Expression များကို ထည့်/ပြင်/ဖျက်ရန် Form
/// </summary>
public class ExpressionEdit : MonoBehaviour
{
    private ExpressionManager manager;
    public InputField nameField, timeField;
    public Text keyButtonText;
    public GameObject replaceButton, deleteButton;
    public GameObject expressionPrefab;
    public ToggleGroup container;

    private KeyCode key;
    private bool keyBinding;
    private int currentlyEditedExpression;
    private BlendshapePanel bsPanel;
    /// <summary>
    /// The en-US culture gives the time a dot decimal mark both when it is shown and when it is
    /// parsed.
    /// </summary>
    private CultureInfo enCulture = new CultureInfo("en-US");

    private bool doUpdate;

    private void Start()
    {
        manager = FindObjectOfType<ExpressionManager>();
        currentlyEditedExpression = -1;
        bsPanel = FindObjectOfType<BlendshapePanel>();

        foreach (Tracking.Expression expression in manager.GetAllExpressions())
        {
            GameObject expressionObject = Instantiate(expressionPrefab, container.transform);
            expressionObject.GetComponent<Toggle>().group = container;
            expressionObject.GetComponent<ExpressionButton>().editForm = this;
            expressionObject.GetComponentInChildren<Text>().text = expression.name;
        }
    }

    /// <summary>
    /// While binding, the next key-down event becomes the key. Escape ends binding but keeps the
    /// previous key.
    /// </summary>
    private void OnGUI()
    {
        if (keyBinding)
        {
            Event e = Event.current;

            if (e != null && e.isKey && e.type == EventType.KeyDown)
            {
                if (e.keyCode != KeyCode.Escape)
                {
                    key = e.keyCode;
                }
                keyBinding = false;

                keyButtonText.text = key.ToString();
            }
        }
    }

    private void Update()
    {
        if (doUpdate)
        {
            // The enumerator yields the selected toggle. With nothing selected, the form is reset
            // instead.
            var toggle = container.ActiveToggles().GetEnumerator();
            if (!toggle.MoveNext())
            {
                ResetForm();
            }
            else
            {
                Toggle curToggle = toggle.Current;
                // The sibling index is used as the expression index, which relies on the list and
                // the manager staying in the same order.
                currentlyEditedExpression = curToggle.transform.GetSiblingIndex();

                Tracking.Expression expression = manager.GetExpression(currentlyEditedExpression);

                nameField.text = expression.name;
                key = expression.key;
                keyButtonText.text = key.ToString();
                // The time is shown with two decimals, so 1.5 appears as "1.50".
                timeField.text = expression.time.ToString("0.00", enCulture);

                replaceButton.SetActive(true);
                deleteButton.SetActive(true);

                // Weights go straight to the renderers; the sliders catch up because
                // BlendshapeController.Update reads the weights each frame.
                for (int i = 0; i < expression.morphArray.Length; i++)
                {
                    for (int j = 0; j < expression.morphArray[i].morphValues.Length; j++)
                    {
                        expression.morphArray[i].meshRenderer.SetBlendShapeWeight(j, expression.morphArray[i].morphValues[j]);
                    }
                }
            }
            // Clearing the flag makes the load happen once per click.
            doUpdate = false;
        }
    }

    public void TriggerUpdate()
    {
        doUpdate = true;
    }

    public void BindKey()
    {
        keyBinding = true;
        // "Press" stays on the button until OnGUI captures a key.
        keyButtonText.text = "Press";
    }

    private Tracking.Expression BuildExpression()
    {
        Tracking.Expression exp = new Tracking.Expression();
        exp.name = nameField.text;
        exp.key = key;
        // Text that is not a number gives 0; the format is en-US, so a dot is the decimal mark.
        float.TryParse(timeField.text, NumberStyles.Float | NumberStyles.AllowThousands, enCulture, out exp.time);

        // Slider values are grouped by renderer. A new array starts whenever a controller's
        // renderer differs from the previous one, and the finished array is added to the list.
        // This relies on BlendshapePanel's renderer-by-renderer order: renderer A with 3 shapes
        // followed by B with 2 gives two entries of lengths 3 and 2.
        SkinnedMeshRenderer smr = null;
        float[] morphArray = null;
        List<Tracking.Expression.MorphArray> morphList = new List<Tracking.Expression.MorphArray>();

        var controllers = bsPanel.GetAllControllers();
        foreach (BlendshapeController item in controllers)
        {
            if (smr != item.meshRenderer)
            {
                if (morphArray != null)
                {
                    Tracking.Expression.MorphArray morph = default(Tracking.Expression.MorphArray);
                    morph.meshRenderer = smr;
                    morph.rendererName = smr.gameObject.name;
                    morph.morphValues = morphArray;
                    morphList.Add(morph);
                }
                smr = item.meshRenderer;
                morphArray = new float[smr.sharedMesh.blendShapeCount];
            }
            // shapeIndex places the slider value in its blend shape slot.
            morphArray[item.shapeIndex] = item.GetValue();
        }

        // The last renderer's array is not added inside the loop, so it is added here. smr stays
        // null only when there are no controllers, which leaves the morph array empty.
        if (smr != null)
        {
            Tracking.Expression.MorphArray morph = default(Tracking.Expression.MorphArray);
            morph.meshRenderer = smr;
            morph.rendererName = smr.gameObject.name;
            morph.morphValues = morphArray;
            morphList.Add(morph);
        }

        exp.morphArray = morphList.ToArray();
        return exp;
    }

    public void Add()
    {
        Tracking.Expression exp = BuildExpression();

        manager.AddExpression(exp);

        // The new entry is appended last, matching a new expression added to the manager.
        GameObject expressionObject = Instantiate(expressionPrefab, container.transform);
        expressionObject.GetComponent<Toggle>().group = container;
        expressionObject.GetComponent<ExpressionButton>().editForm = this;
        expressionObject.GetComponentInChildren<Text>().text = exp.name;

        ResetForm();
    }

    public void Replace()
    {
        Tracking.Expression exp = BuildExpression();
        // The selected toggle is renamed, and the index remembered from the last load tells the
        // manager which expression to replace.
        var toggle = container.ActiveToggles().GetEnumerator();
        toggle.MoveNext();
        toggle.Current.GetComponentInChildren<Text>().text = exp.name;

        manager.ReplaceExpression(exp, currentlyEditedExpression);

        ResetForm();
    }

    public void Delete()
    {
        var toggle = container.ActiveToggles().GetEnumerator();
        toggle.MoveNext();
        // The list entry is destroyed, and the manager deletes by the index remembered from the
        // last load.
        Destroy(toggle.Current.gameObject);

        manager.DeleteExpression(currentlyEditedExpression);

        ResetForm();
    }

    public void ResetForm()
    {
        nameField.text = "";
        timeField.text = "0";
        key = KeyCode.None;
        keyButtonText.text = "None";

        // -1 marks that no expression is being edited.
        currentlyEditedExpression = -1;

        replaceButton.SetActive(false);
        deleteButton.SetActive(false);

        bsPanel.ResetSliders();

        // Deselecting every entry means the next click loads a fresh expression.
        container.SetAllTogglesOff();
    }

    /// <summary>
    /// Leaving the panel clears the form and zeroes the sliders, so unsaved edits are dropped.
    /// </summary>
    private void OnDisable()
    {
        ResetForm();
    }
}
