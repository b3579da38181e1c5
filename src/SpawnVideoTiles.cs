/*
 * Replaces the tiles under videoParent with one tile per chosen video. When this spawner sits
 * inside a navigator page and its VideoList, found through the parent NavigatorProperties and
 * VideoListManager indices, defines any tags, those title tags select videos from the whole
 * database and the passed list is ignored. Otherwise the passed list is used as it is. The result
 * can be sorted descending by each video's DateTimeConversion value, and each tile gets its
 * thumbnail, title, length and path. Start finds the database by tag and spawns once;
 * SwitchMainWindows and SearchVideos call SpawnVideos again later.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class SpawnVideoTiles : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    public GameObject videoTilePrefab;
    public Transform videoParent;
    public List<GameObject> spawnedVideoTiles = new List<GameObject>();

    void Awake()
    {

    }

    void OnEnable()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        //Grab videodatabase reference
        videoDatabase = GameObject.FindGameObjectWithTag("VideoDatabase").GetComponent<VideoDatabase>();
        //Set up the videos
        SpawnVideos(videoDatabase.videos, true);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SpawnVideos(List<Video> videos, bool sortDecending)
    {
        List<Video> videosForList = new List<Video>();
        //Destroy any previous spawned video tiles
        DestroyCurrentVideoTiles();

        //Check to see if this is a child of the videonav window or the search videos window
        List<string> mustContainAllTags = new List<string>();
        List<string> canContainTags = new List<string>();
        List<string> excludeWithTags = new List<string>();
        // Outside a navigator page, the three tag lists stay empty, so the passed list is shown
        // unfiltered.
        if(GetComponentInParent<NavigatorProperties>() != null)
        {
            int navigatorIndex = GetComponentInParent<NavigatorProperties>().navigatorIndex;
            int listIndex = GetComponentInParent<VideoListManager>().listIndex;
            //Get tags from parents
            mustContainAllTags = videoDatabase.videoNavs[navigatorIndex].videoLists[listIndex].mustContainAllTags;
            excludeWithTags = videoDatabase.videoNavs[navigatorIndex].videoLists[listIndex].excludeWithTags;
            canContainTags = videoDatabase.videoNavs[navigatorIndex].videoLists[listIndex].canContainTags;
        }

        //Check all those videos with the tags provided
        if (mustContainAllTags.Count > 0 || excludeWithTags.Count > 0 || canContainTags.Count > 0)
        {
            foreach(Video video in videoDatabase.videos)
            {
                bool videoCanContainCheck = false;
                bool videoMustContainCheck = true;
                bool isExcludedVideo = false;
                foreach(string tag in canContainTags)
                {
                    if(video.videoName.ToLower().Contains(tag.ToLower()))
                    {
                        videoCanContainCheck = true;
                    }
                }
                if(mustContainAllTags.Count > 0)
                {
                    //check all the required ones, at the end, if there's anything that isnt there, mustContain = false
                    foreach(string tag in mustContainAllTags)
                    {
                        if(!video.videoName.ToLower().Contains(tag.ToLower()))
                        {
                            videoMustContainCheck = false;
                        }
                    }
                }
                else
                {
                    // With no mustContain tags this check fails, so only canContain matches can
                    // admit a video; a list with only exclude tags admits nothing.
                    videoMustContainCheck = false;
                }
                //Check for excluded videos
                foreach(string tag in excludeWithTags)
                {
                    if(video.videoName.ToLower().Contains(tag.ToLower()))
                    {
                        isExcludedVideo = true;
                    }
                }
                //If it meets the videocancontain requirements / must contain or not, or includes at least one canContainTags, also needs to not have a service exclude tag. If so, put it in the list
                if(!isExcludedVideo)
                {
                    // A video is kept when it is not excluded and it either matches any canContain
                    // tag or, when mustContain tags exist, contains all of them, as
                    // case-insensitive substrings of the name. Example: with must ["a","b"], can
                    // [] and exclude ["x"], "a b" passes, while "a x b" and "a" do not.
                    if(videoCanContainCheck || videoMustContainCheck)
                    {
                        videosForList.Add(video);
                    }
                }
            }
        }
        else
        {
            // The caller's list itself is used here, but the sort below builds a new list and
            // leaves the caller's order untouched.
            videosForList = videos;
        }

        //Sort the videos by decending order
        if (sortDecending)
        {
            // OrderByDescending is stable, so videos with equal values keep their earlier order.
            videosForList = videosForList.OrderByDescending(e => e.DateTimeConversion()).ToList();
        }
        //Regenerate the tag list
        videoDatabase.GenerateTagList();
        //For each video provided, spawn tile and assign properties.
        foreach (Video video in videosForList)
        {
            GameObject tile = Instantiate(videoTilePrefab, videoParent);
            //Set thumbnail
            tile.GetComponentInChildren<LoadThumbnail>().customTextureFilename = video.thumbnailName;
            //Update image
            tile.GetComponentInChildren<LoadThumbnail>().ChangeImage();
            //Set title
            tile.GetComponent<VideoLocation>().videoTitle.text = video.videoName;
            //Set length
            if(video.videoLength != null)
            {
                tile.GetComponent<VideoLocation>().videoLength.text = video.videoLength.ToString();
            }
            //Set file path
            tile.GetComponent<VideoLocation>().videoFileName = video.videoPath;
            tile.GetComponent<VideoLocation>().isURL = video.isURL;
            //Keep a reference to the tile on the video
            video.spawnedTiles.Add(tile);
            //Add to the current list of spawned tiles to make deletable later
            spawnedVideoTiles.Add(tile);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, while the list is cleared at once so that new
    /// tiles are tracked separately.
    /// </summary>
    private void DestroyCurrentVideoTiles()
    {
        foreach(GameObject tile in spawnedVideoTiles)
        {
            Destroy(tile);
        }
        spawnedVideoTiles.Clear();
    }
}
