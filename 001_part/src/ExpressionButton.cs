/*
 * Forwards a click on an expression list entry to its edit form, which loads the selected
 * expression on its next Update.
 */
using UnityEngine;

public class ExpressionButton : MonoBehaviour
{
    public ExpressionEdit editForm;

    public void OnClick()
    {
        editForm.TriggerUpdate();
    }
}
