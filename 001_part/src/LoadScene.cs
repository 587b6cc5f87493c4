using Crosstales.FB;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    // The last scene bundle, kept loaded for its scene and freed before the next is loaded.
    static AssetBundle bundle;

    public void DoLoadScene()
    {
        // Loads a scene asset bundle chosen by the user and adds its first scene on top of the
        // current one.
        string file = FileBrowser.OpenSingleFile("Open Scene", "", new ExtensionFilter[]
        {
            new ExtensionFilter("Scene", "trscene")
        });

        // A cancelled dialog returns nothing and the method exits.
        if (file == null || file.Length == 0) return;

        if (bundle != null) bundle.Unload(false);
        bundle = AssetBundle.LoadFromFile(file);
        if (bundle != null)
        {
            SceneManager.LoadScene(bundle.GetAllScenePaths()[0], LoadSceneMode.Additive);
        }
    }
}
