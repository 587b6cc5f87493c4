using UnityEngine;

/// <summary>
/// Scales the tracked space to the avatar. Height scales everything under ConfigSaver's size
/// scaler, so the user's head meets the avatar's eyes; Length scales the hand copies under the
/// length scaler, so the arms reach as far as the avatar's. Length is kept in the config between
/// runs; Height comes from calibration.
/// </summary>
public class SizeManager : MonoBehaviour
{
    [SerializeField] private float height = 1;
    [SerializeField] private float length = 1;

    public float Height => height;
    public float Length => length;

    void Awake()
    {
        // ConfigSaver loads in its own Awake, which runs before this one. Without a saved config the
        // current length becomes the stored one.
        if (ConfigSaver.instance.ConfigExists)
        {
            length = ConfigSaver.instance.configuration.lengthScale;
        }
        else
        {
            ConfigSaver.instance.configuration.lengthScale = length;
        }

        SetScale(height, length);
    }

    /// <summary>
    /// Applies both scales at once without touching the config; the length slider calls this on
    /// every drag update.
    /// </summary>
    public void SetScale(float height, float length)
    {
        this.height = height;
        this.length = length;
        ConfigSaver.instance.sizeScaler.localScale = Vector3.one * height;
        ConfigSaver.instance.lengthScaler.localScale = Vector3.one * length;
    }

    /// <summary>
    /// Applies scales measured by calibration or read from a calibration file, and records the
    /// length in the config so it is saved with it.
    /// </summary>
    public void LoadValue(float height, float length)
    {
        SetScale(height, length);
        ConfigSaver.instance.configuration.lengthScale = length;
    }
}
