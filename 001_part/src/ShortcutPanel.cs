using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shortcut list: a row per shortcut showing its label and binding. Clicking a row opens
/// AssignBackground for that shortcut. Rows are rebuilt when the panel opens and when the
/// expression or gesture shortcuts change.
/// </summary>
public class ShortcutPanel : MonoBehaviour
{
    public ShortcutManager manager;
    public AssignBackground assignBackground;
    public Button rowPrefab;
    public Transform container;

    private readonly List<(Text text, ShortcutManager.Shortcut shortcut)> rows = new List<(Text, ShortcutManager.Shortcut)>();

    void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        foreach (Transform row in container)
            Destroy(row.gameObject);
        rows.Clear();

        foreach (var shortcut in manager.applicationShortcuts.Concat(manager.expressionShortcutArray).Concat(manager.gestureShortcutArray).Concat(manager.sceneButtonShortcuts))
        {
            Button row = Instantiate(rowPrefab, container);
            row.onClick.AddListener(() => Assign(shortcut));
            rows.Add((row.GetComponentInChildren<Text>(), shortcut));
        }
    }

    /// <summary>
    /// The bindings shown follow assignments as they are made.
    /// </summary>
    void Update()
    {
        foreach (var row in rows)
            row.text.text = row.shortcut.label + ": " + row.shortcut.key.label;
    }

    void Assign(ShortcutManager.Shortcut shortcut)
    {
        assignBackground.shortcutToAssign = shortcut;
        assignBackground.gameObject.SetActive(true);
    }
}
