/*
 * Applies saved sun direction, sun intensity and ambient brightness at startup. When no config
 * exists, it instead records the scene's current values into the configuration. The setters change
 * the scene and the in-memory configuration together but never call SaveConfig.
 */
using UnityEngine;

public class LightingControl : MonoBehaviour
{
    public Light sun;

    // Start is called before the first frame update
    void Start()
    {
        // In an external scene the built-in lights are disabled, so neither loading nor recording
        // is done.
        if (LoadAvatar.isExternalScene) return;
        if (ConfigSaver.instance.ConfigExists)
        {
            var info = ConfigSaver.instance.configuration.lightingInfo;
            var rotation = sun.transform.rotation;
            var eulerAngles = rotation.eulerAngles;
            eulerAngles.y = info.sunYaw;
            eulerAngles.x = info.sunPitch;
            sun.transform.rotation = Quaternion.Euler(eulerAngles);
            sun.intensity = info.sunIntensity;
            // Ambient light is a grey set by one 0–1 value: 0 gives black and 1 gives white.
            RenderSettings.ambientLight = Color.Lerp(Color.black, Color.white, info.ambientIntensity);
        }
        else
        {
            var info = new SerializedConfig.LightingInfo();
            info.sunIntensity = sun.intensity;
            var rotation = sun.transform.rotation;
            var eulerAngles = rotation.eulerAngles;
            info.sunPitch = eulerAngles.x;
            info.sunYaw = eulerAngles.y;
            // Because the ambient colour is set as a grey, its red channel stands for the whole
            // intensity.
            info.ambientIntensity = RenderSettings.ambientLight.r;

            ConfigSaver.instance.configuration.lightingInfo = info;
        }
    }

    /// <summary>
    /// The other Euler angles are kept, so only the yaw changes.
    /// </summary>
    public void SetSunYaw(float yaw)
    {
        var angles = sun.transform.rotation.eulerAngles;
        angles.y = yaw;
        sun.transform.rotation = Quaternion.Euler(angles);
        ConfigSaver.instance.configuration.lightingInfo.sunYaw = yaw;
    }

    public float GetSunYaw()
    {
        return sun.transform.rotation.eulerAngles.y;
    }

    public void SetSunPitch(float pitch)
    {
        var angles = sun.transform.rotation.eulerAngles;
        angles.x = pitch;
        sun.transform.rotation = Quaternion.Euler(angles);
        ConfigSaver.instance.configuration.lightingInfo.sunPitch = pitch;
    }

    public float GetSunPitch()
    {
        return sun.transform.rotation.eulerAngles.x;
    }

    public void SetSunIntensity(float intensity)
    {
        sun.intensity = intensity;
        ConfigSaver.instance.configuration.lightingInfo.sunIntensity = intensity;
    }

    public float GetSunIntensity()
    {
        return sun.intensity;
    }

    public void SetAmbientIntensity(float intensity)
    {
        RenderSettings.ambientLight = Color.Lerp(Color.black, Color.white, intensity);
        ConfigSaver.instance.configuration.lightingInfo.ambientIntensity = intensity;
    }

    public float GetAmbiantIntensity()
    {
        // Reads back the red channel, which matches the value passed to SetAmbientIntensity.
        return RenderSettings.ambientLight.r;
    }
}
