/*
 * Holds the program's configuration as a singleton. It reads the configuration from config.dat
 * under the persistent data path in Awake and writes it back on disable or on request. Other
 * components check ConfigExists to decide between applying saved values and seeding the config
 * with their own.
 */
using System.IO;
using System.Text;
using UnityEngine;

/*Saves configuration to a file in the persistent data directory*/
public class ConfigSaver : MonoBehaviour
{
    private ConfigSaver() {
        // The instance sets itself as the singleton when constructed, before Awake runs.
        singleton = this;
    }
    private static ConfigSaver singleton;
    public static ConfigSaver instance
    {
        get
        {
            return singleton;
        }
    }
    public SerializedConfig.Configuration configuration;
    public Transform sizeScaler;
    public Transform lengthScaler;
    public bool ConfigExists
    {
        get;
        private set;
    }

    void Awake()
    {
        LoadConfig();
    }

    private void OnDisable()
    {
        SaveConfig();
    }

    //Saves current config
    public void SaveConfig()
    {
        // Overwrites the file with one line of JSON.
        using(StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/config.dat", false, Encoding.UTF8))
        {
            writer.WriteLine(JsonUtility.ToJson(configuration));
        }
    }

    //Loads previous config
    public void LoadConfig()
    {
        try
        {
            using (StreamReader reader = new StreamReader(Application.persistentDataPath + "/config.dat", Encoding.UTF8))
            {
                configuration = JsonUtility.FromJson<SerializedConfig.Configuration>(reader.ReadToEnd());
            }
            // Set only when reading succeeds. If the file is missing, the flag stays false and
            // configuration keeps its current field values. Other read errors are not caught.
            ConfigExists = true;
        }
        catch (FileNotFoundException)
        {
        }
    }
}
