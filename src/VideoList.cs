using System.Collections.Generic;
using UnityEngine;
using TMPro;

[System.Serializable] public class VideoNav
{
    public string navigatorName;
    public Sprite navigatorImage;
    public Sprite navigatorHeaterImage;

    public List<VideoList> videoLists = new List<VideoList>();
}

[System.Serializable] public class VideoList
{
    public string videoListName;
    public List<string> mustContainAllTags = new List<string>();
    public List<string> canContainTags = new List<string>();
    public List<string> excludeWithTags = new List<string>();
}

public class VideoListManager : MonoBehaviour
{
    public TextMeshProUGUI headingText;
    public SpawnVideoTiles spawnVideo;
    public int listIndex;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

public class VideoListObject : MonoBehaviour
{
    public VideoList videoList;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
