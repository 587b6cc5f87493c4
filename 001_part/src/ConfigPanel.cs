using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// ပိတ်လိုက်သောအခါ Panel အားလုံးကို ဖျောက်ပေးရန်
/// </summary>
public class ConfigPanel : MonoBehaviour
{
    private GameObject[] allPanels;

    // Start is called before the first frame update
    void Start()
    {
        // Includes inactive panels so every ShowHidePanel under the parent is found.
        ShowHidePanel[] panels = transform.parent.GetComponentsInChildren<ShowHidePanel>(true);
        allPanels = panels.Select(x => x.gameObject).ToArray();
    }

    private void OnDisable()
    {
        Array.ForEach(allPanels, x => x.SetActive(false));
    }
}
