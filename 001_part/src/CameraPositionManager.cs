/*
 * Stores up to ten camera poses (position, rotation and FOV) in numbered slots and restores them
 * on request. Slots are loaded from the saved config at Start. Each save writes them to disk
 * straight away. The pose at Awake is kept so ResetPosition can return to it.
 */
using System;
using UnityEngine;
using Valve.VR.InteractionSystem;

public class CameraPositionManager : MonoBehaviour
{
    public Camera mainCamera;
    CameraPosition initialPosition;
    /// <summary>
    /// A default entry has isSet false, and that marks an empty slot.
    /// </summary>
    CameraPosition[] positionArray;

    private void Awake()
    {
        positionArray = new CameraPosition[10];
        // Captured in Awake, before other scripts can move the camera.
        initialPosition = new CameraPosition(mainCamera.transform.position, mainCamera.transform.rotation, mainCamera.fieldOfView);
    }

    private void Start()
    {
        if (ConfigSaver.instance.ConfigExists)
        {
            // Copies the saved slots into this object's array.
            for (int i = 0; i < ConfigSaver.instance.configuration.cameraPositions.Length; i++)
            {
                positionArray[i] = ConfigSaver.instance.configuration.cameraPositions[i];
            }
        }
        else
            ConfigSaver.instance.configuration.cameraPositions = new CameraPosition[10];
    }

    public void SavePosition(int position)
    {
        // Indexes outside 0–9 are ignored.
        if (position < 0 || position > positionArray.Length - 1) return;
        positionArray[position] = new CameraPosition(mainCamera.transform.position, mainCamera.transform.rotation, mainCamera.fieldOfView);
        // After this, the config and this manager share one array, so later slot changes also show
        // in the config.
        ConfigSaver.instance.configuration.cameraPositions = positionArray;
        ConfigSaver.instance.SaveConfig();
    }

    public void LoadPosition(int position)
    {
        // Out-of-range or empty slots leave the camera as it is.
        if (position < 0 || position > positionArray.Length - 1 || !positionArray[position].isSet) return;
        CameraPosition cameraPosition = positionArray[position];
        mainCamera.transform.position = cameraPosition.position;
        mainCamera.transform.rotation = cameraPosition.rotation;
        mainCamera.fieldOfView = cameraPosition.fieldOfView;
    }

    public bool IsSet(int position)
    {
        if (position < 0 || position > positionArray.Length - 1) return false;
        return positionArray[position].isSet;
    }

    public void ResetPosition()
    {
        mainCamera.transform.position = initialPosition.position;
        mainCamera.transform.rotation = initialPosition.rotation;
        mainCamera.fieldOfView = initialPosition.fieldOfView;
    }

    public CameraPosition[] GetAllPositions()
    {
        // Returns the live array, not a copy.
        return positionArray;
    }

    /// <summary>
    /// Overwrites slots but does not save the config.
    /// </summary>
    public void SetAllPositions(CameraPosition[] positions)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            positionArray[i] = positions[i];
        }
    }

    [Serializable]
    public struct CameraPosition
    {
        public Vector3 position;
        public Quaternion rotation;
        public float fieldOfView;
        public bool isSet;

        public CameraPosition(Vector3 _position, Quaternion _rotation, float _fieldOfView)
        {
            position = _position;
            rotation = _rotation;
            fieldOfView = _fieldOfView;
            // Only poses built with this constructor count as set.
            isSet = true;
        }
    }
}
