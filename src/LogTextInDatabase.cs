/*
 * Binds a TMP input field on this GameObject to VideoDatabase.databaseFolderPath: Start copies the
 * path into the field, and SetFolderPathFromObjectInputField writes the field's text back.
 */
using UnityEngine;
using TMPro;

public class LogTextInDatabase : MonoBehaviour
{
    public string databaseFolderPath;
    public VideoDatabase videoDatabase;

    // Start is called before the first frame update
    void Start()
    {
        GetFolderPath();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void GetFolderPath()
    {
        GetComponent<TMP_InputField>().text = videoDatabase.databaseFolderPath;
    }

    public void SetFolderPathFromObjectInputField()
    {
        videoDatabase.databaseFolderPath = GetComponent<TMP_InputField>().text;
    }
}
