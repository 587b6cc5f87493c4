/*
 * Keeps a camera's background colour in step with the saved configuration: a saved colour is
 * applied at Start, otherwise the camera's own colour is written into the config.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundChange : MonoBehaviour
{
    public Color bgColor
    {
        get
        {
            return colorCamera.backgroundColor;
        }
        // Writes to both the camera and the config, so colorCamera must already be set by Start.
        set
        {
            colorCamera.backgroundColor = value;
            ConfigSaver.instance.configuration.backgroundColor = value;
        }
    }
    public Camera colorCamera
    {
        get;
        private set;
    }

    private void Start()
    {
        colorCamera = GetComponent<Camera>();
        if (ConfigSaver.instance.ConfigExists)
            colorCamera.backgroundColor = ConfigSaver.instance.configuration.backgroundColor;
        else
            ConfigSaver.instance.configuration.backgroundColor = colorCamera.backgroundColor;
    }
}
