/*
 * Rebuilds a video tile list from a search box. SetSearchTerms keeps each database video whose
 * name contains the text, ignoring case, or whose height matches the text read as a resolution. It
 * then hands the matches to SpawnVideoTiles, which sorts them in descending order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SearchVideos : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    public SpawnVideoTiles spawnVideo;
    public string videoSearchTerms;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetSearchTerms(TMP_InputField inputField)
    {
        videoSearchTerms = inputField.text;
        List<Video> videosInDatabase = videoDatabase.videos;
        List<Video> actualVideosToSpawn = new List<Video>();
        foreach(Video video in videosInDatabase)
        {
            // An empty search text is contained in every name, so it returns every video.
            if(video.videoName.ToLower().Contains(videoSearchTerms.ToLower()))
            {
                actualVideosToSpawn.Add(video);
            }
            else if(video.videoHeight == ConvertToResolution(videoSearchTerms))
            {
                actualVideosToSpawn.Add(video);
            }
        }
        // SpawnVideos uses this list only when its own list defines no tags; under a navigator
        // list, it filters the whole database instead.
        spawnVideo.SpawnVideos(actualVideosToSpawn, true);
    }

    public float ConvertToResolution(string searchTerm)
    {
        // Only the exact strings "4K", "1080p" and "720p" map to heights; for example, "1080p"
        // gives 1080, and anything else gives -1.
        if(searchTerm == "4K")
        {
            return 2160;
        }
        else if(searchTerm == "1080p")
        {
            return 1080;
        }
        else if(searchTerm == "720p")
        {
            return 720;
        }
        return -1;
    }

    public void SearchVideosForTerms()
    {
    }
}
