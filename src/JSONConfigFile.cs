/*
 * Keeps the VideoDatabase's root folder path and navigator list in a JSON file under the streaming
 * assets folder. On Start it writes the file from the database's current values if the file is
 * missing; otherwise it overwrites those database values from the file. It needs a VideoDatabase
 * on the same GameObject, and ConfigFileOutput is the serialized shape of the file.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

public class JSONConfigFile : MonoBehaviour
{
    public string configFileName = "DFPlayerConfig.json";
    private VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        //Get Video Database
        videoDatabase = GetComponent<VideoDatabase>();
        //Check if the file is there already, if not write one
        if(!File.Exists(Application.streamingAssetsPath   + "/" + configFileName))
        {
            WriteConfigFile();
        }
        else
        {
            ReadInConfigFile();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ReadInConfigFile()
    {
        string configJson = File.ReadAllText(Application.streamingAssetsPath + "/" + configFileName);
        ConfigFileOutput configFileOutput = JsonUtility.FromJson<ConfigFileOutput>(configJson);
        //Set video database folder path and navigators from the config
        videoDatabase.databaseFolderPath = configFileOutput.rootFolderPath;
        // The database's navigator list is replaced by the deserialized list, not merged into it.
        videoDatabase.videoNavs = configFileOutput.videoNavs;
    }

    public void WriteConfigFile()
    {
        ConfigFileOutput config = new ConfigFileOutput(videoDatabase.databaseFolderPath, videoDatabase.videoNavs);
        string json = JsonUtility.ToJson(config);
        string jsonFile = Application.streamingAssetsPath + "/" + configFileName;
        //Replace the file if it is there already
        if(File.Exists(jsonFile))
        {
            File.Delete(jsonFile);
        }
        File.WriteAllText(jsonFile, json);
    }
}

[Serializable]
class ConfigFileOutput
{
    public string rootFolderPath;
    public List<VideoNav> videoNavs = new List<VideoNav>();

    /// <summary>
    /// Stores the caller's list reference itself, so the JSON written holds whatever the list
    /// contains at the moment of writing.
    /// </summary>
    public ConfigFileOutput(string directoryPath, List<VideoNav> videoNavigators)
    {
        rootFolderPath = directoryPath;
        videoNavs = videoNavigators;
    }
}
