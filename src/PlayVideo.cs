using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class PlayVideo : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public List<GameObject> videoPlayerComponentsToActivate = new List<GameObject>();
    private void Awake() 
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayVideoFile(string fileName, bool isURL)
    {
        string url = "";
        if(!isURL)
        {
           url = "file://" + fileName;
        }
        else
        {
            url = fileName;
        }
        videoPlayer.url = url;
        videoPlayer.Prepare();
        foreach(GameObject component in videoPlayerComponentsToActivate)
        {
            component.SetActive(true);
        }
    }
}
