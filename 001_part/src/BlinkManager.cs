/*
 * Adds a Blinker to the avatar and exposes its timing values through properties. Its settings come
 * from the saved config, or the config is seeded with the Blinker's defaults.
 */
using UnityEngine;
using VRM;

public class BlinkManager : MonoBehaviour
{
    public Blinker blinker;
    public float interval {
        get {
            return blinker.Interval;
        }
        set {
            blinker.Interval = value;
        }
    }
    public float openingTime
    {
        get {
            return blinker.OpeningSeconds;
        }
        set {
            blinker.OpeningSeconds = value;
        }
    }
    public float closingTime
    {
        get {
            return blinker.CloseSeconds;
        }
        set {
            blinker.CloseSeconds = value;
        }
    }
    /// <summary>
    /// Reads and writes the Blinker's ClosingTime, while closingTime maps to CloseSeconds.
    /// </summary>
    public float closedDuration
    {
        get {
            return blinker.ClosingTime;
        }
        set {
            blinker.ClosingTime = value;
        }
    }

    void Start()
    {
        // Needs LoadAvatar.avatarIk to be set before Start runs.
        blinker = LoadAvatar.avatarIk.gameObject.AddComponent<Blinker>();
        if (ConfigSaver.instance.ConfigExists)
        {
            blinker.enabled = ConfigSaver.instance.configuration.blinkInfo.enabled;
            blinker.Interval = ConfigSaver.instance.configuration.blinkInfo.interval;
            blinker.OpeningSeconds = ConfigSaver.instance.configuration.blinkInfo.openingTime;
            blinker.CloseSeconds = ConfigSaver.instance.configuration.blinkInfo.closingTime;
            blinker.ClosingTime = ConfigSaver.instance.configuration.blinkInfo.closedDuration;
        }
        else
        {
            // With no saved config, blinking starts switched off, and that off state is what gets
            // stored.
            blinker.enabled = false;
            ConfigSaver.instance.configuration.blinkInfo.enabled = blinker.enabled;
            ConfigSaver.instance.configuration.blinkInfo.interval = blinker.Interval;
            ConfigSaver.instance.configuration.blinkInfo.openingTime = blinker.OpeningSeconds;
            ConfigSaver.instance.configuration.blinkInfo.closingTime = blinker.CloseSeconds;
            ConfigSaver.instance.configuration.blinkInfo.closedDuration = blinker.ClosingTime;
        }
    }
}
