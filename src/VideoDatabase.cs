/*
 * Builds an in-memory video catalog from a folder on disk. A scan walks the folder tree and sorts
 * video files (.mp4, .mkv) and image files (.jpg, .png) into pending lists. Each video then
 * becomes a Video paired with the image whose name shares the most of its words. A coroutine
 * prepares every video in turn on a private VideoPlayer to read its length and height, and writes
 * the formatted length into any tiles already spawned for it. Start runs this once, and
 * UpdateDatabase reruns it after stopping any pass in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;
using System;
using TMPro;
using UnityEngine.Video;
using UnityEngine.Networking;

/// <summary>
/// One catalog entry. The scan fills in its path, matched thumbnail path and creation time, and the
/// length pass fills in its length and height later.
/// </summary>
[System.Serializable] public class Video
{
    public string videoName;
    public string videoPath;
    public string thumbnailName;
    public string YearMonthDayHourMinute;
    public List<string> sepTags = new List<string>();
    public string videoLength;
    public float videoHeight;
    public string tags;
    public List<GameObject> spawnedTiles = new List<GameObject>();
    public bool isURL;

    public DateTime DateTimeConversion()
    {
        // The stored string comes from DateTime.ToString(), which uses the "G" pattern, so parsing
        // with "G" and the current culture reads it back.
        return DateTime.ParseExact(YearMonthDayHourMinute, "G", null);
    }

    public List<string> SeperateTags()
    {
        // Splits the tags string on semicolons, so "a;b;c" yields three entries.
        return tags.Split(';').ToList();
    }

}

/// <summary>
/// Scan record for one file. matchLikelyhood matters only for images and is overwritten for each
/// video being matched.
/// </summary>
[System.Serializable] public class FileToBeSorted
{
    public string fileName;
    public string filePath;
    public string dateTime;
    public List<string> searchTerms = new List<string>();
    public int matchLikelyhood;
}

public class VideoDatabase : MonoBehaviour
{
    public string databaseFolderPath;

    public List<FileToBeSorted> videoFilesToBeSorted = new List<FileToBeSorted>();
    public List<FileToBeSorted> thumbnailFilesToBeSorted = new List<FileToBeSorted>();

    public List<Video> featuredVideos = new List<Video>();
    public List<Video> videos = new List<Video>();

    public List<VideoNav> videoNavs = new List<VideoNav>();

    public List<GameObject> videoPlayerComponents = new List<GameObject>();

    VideoPlayer player;

    public VideoPlayer videoPlayer;

    private void Awake()
    {
    }

    void Start()
    {


        // Without the folder, nothing is scanned and no player is added, so the catalog stays
        // empty.
        if (!Directory.Exists(databaseFolderPath)) { return; }
        GetAllFileNamesInDatabaseFolder();
        SortFilesIntoVideos();

        player = gameObject.AddComponent<VideoPlayer>();

        StartCoroutine(SetVideoLengths(videos));
    }
    // Update is called once per frame
    void Update()
    {
    }

    public void UpdateDatabase()
    {
        if (!Directory.Exists(databaseFolderPath)) { return; }
        //Stop a length pass still running from the last scan before its list is cleared
        StopAllCoroutines();
        // A player left by a stopped pass is removed before a fresh one is added for the new pass.
        if (player) { Destroy(player); }
        GetAllFileNamesInDatabaseFolder();
        SortFilesIntoVideos();

        player = gameObject.AddComponent<VideoPlayer>();

        StartCoroutine(SetVideoLengths(videos));
    }

    void GetAllFileNamesInDatabaseFolder()
    {
        // Clearing all four lists first makes each scan a full rebuild rather than an append.
        videoFilesToBeSorted.Clear();
        thumbnailFilesToBeSorted.Clear();
        featuredVideos.Clear();
        videos.Clear();

        var dir = new DirectoryInfo(databaseFolderPath);

        List<DirectoryInfo> directories = new List<DirectoryInfo>();
        directories.Add(dir);
        // Breadth-first walk: directories starts with the root and its children, and each queued
        // folder adds its own children to both lists before being dequeued. This lists every
        // folder at any depth once.
        directories.AddRange(dir.GetDirectories().ToList());
        List<DirectoryInfo> folders = dir.GetDirectories().ToList();
        while (folders.Count > 0)
        {
            directories.AddRange(folders[0].GetDirectories());
            folders.AddRange(folders[0].GetDirectories());
            folders.RemoveAt(0);
        }

    foreach (var f in directories)
        {
            FileInfo[] files = f.GetFiles("*.*");

            foreach (var file in files)
            {
                string fileName = Path.GetFileNameWithoutExtension(file.Name);
                string filePath = file.FullName;
                string dateTime = file.CreationTime.ToString();

                // Words of the name, split on single spaces, become the search terms used for
                // thumbnail matching.
                List<string> seperateWords = fileName.Split(' ').ToList<string>();

                FileToBeSorted fileToBeSorted = new FileToBeSorted();
                fileToBeSorted.fileName = fileName;
                fileToBeSorted.filePath = filePath;
                fileToBeSorted.dateTime = dateTime;
                fileToBeSorted.searchTerms = seperateWords;

                // The extension is lowercased before the check, so ".MP4" and ".mp4" both count.
                // Files of other types are dropped.
                if (file.Extension.ToLower().Contains(".mp4") || file.Extension.ToLower().Contains(".mkv"))
                {
                    videoFilesToBeSorted.Add(fileToBeSorted);
                }
                if (file.Extension.ToLower().Contains(".jpg") || file.Extension.ToLower().Contains(".png"))
                {
                    thumbnailFilesToBeSorted.Add(fileToBeSorted);
                }

            }

        }
    }

    void SortFilesIntoVideos()
    {
                foreach (var file in videoFilesToBeSorted)
        {            
                // Each thumbnail's score is the number of this video's words found,
                // case-insensitively, inside the thumbnail's name. For "beach day 2020", "beach
                // day" scores 2 and "day" scores 1.
                foreach (var thumb in thumbnailFilesToBeSorted)
                {
                    int count = 0;
                    foreach (var term in file.searchTerms)
                    {
                        if (thumb.fileName.ToLower().Contains(term.ToLower()))
                        {
                            count++;
                        }
                    }
                    thumb.matchLikelyhood = count;
                }


            Video video = new Video();
            video.videoName = file.fileName;
            video.videoPath = file.filePath;
            video.sepTags = file.searchTerms;
            if (thumbnailFilesToBeSorted.Count > 0)
            {
                // OrderByDescending is stable, so ties go to the thumbnail found first in the
                // scan. A video with no matching words still gets the first image found.
                video.thumbnailName = thumbnailFilesToBeSorted.OrderByDescending(e => e.matchLikelyhood).ToList()[0].filePath;
            }
            video.YearMonthDayHourMinute = file.dateTime;
            videos.Add(video);
                }
    }

    /// <summary>
    /// Writes each still-existing video file's recorded creation time back as its creation,
    /// last-write and last-access time.
    /// </summary>
    public void SetCreationDateFromDatabase()
    {
        foreach (var file in videoFilesToBeSorted)
        {
            if (System.IO.File.Exists(file.filePath))
            {
                DateTime result = DateTime.ParseExact(file.dateTime, "G", null);
                File.SetCreationTime(file.filePath, result);
                File.SetLastWriteTime(file.filePath, result);
                File.SetLastAccessTime(file.filePath, result);
            }
        }
    }
    public void GenerateTagList()
    {
        foreach (var video in videos)
        {
        }
    }

    public IEnumerator SetVideoLengths(List<Video> videoList)
    {
        //A file that can't be prepared reports an error and is skipped, not waited for
        bool failed = false;
        // The handler sets a flag that the loop reads. It is attached once per pass, since each
        // pass gets a new player.
        player.errorReceived += (source, message) => { failed = true; };

        foreach (var video in videoList)
        {
            failed = false;
            player.url = "file://" + video.videoPath;
            player.Prepare();
            // Videos are prepared one at a time on the same player. The wait ends when this file
            // is prepared or reports an error.
            yield return new WaitUntil(() => player.isPrepared || failed);
            if (failed)
            {
                continue;
            }

            // Length and height are read only after preparation, when frameRate, frameCount and
            // height are available.
            video.videoLength = convertToTimerFormat(ConvertFrameToSeconds(player.frameRate, player.frameCount));
            video.videoHeight = player.height;

            foreach (var tile in video.spawnedTiles)
            {
                // Unity's overloaded bool check skips tiles that have been destroyed.
                if (tile)
                {
                    tile.GetComponent<VideoLocation>().videoLength.text = convertToTimerFormat(ConvertFrameToSeconds(player.frameRate, player.frameCount));
                }
            }
        }
        // The player exists only for this pass and is removed once every video has been tried.
        Destroy(player);
    }

    public float ConvertFrameToSeconds(float frameRate, float totalFrames)
    {
        return totalFrames / frameRate;
    }
    
    /// <summary>
    /// Same formatter as in the playback controls: 3725 s gives "01:02:05" and 65 s gives "1:05".
    /// </summary>
    public string convertToTimerFormat(float timePassedInSeconds)
    {

        //
        //  Hour
        //

       float hour = ConvertToTimeDenomination(timePassedInSeconds, 60f * 60f, 0, 0);

        float minute = ConvertToTimeDenomination(timePassedInSeconds, 60f, hour, 60f);

        float second = ConvertToTimeDenomination(timePassedInSeconds, 1, minute + hour * 60f, 60);

        //Putting string together
        string hourString = NeedAZeroInFront(hour, true, false, true, false);
        string minuteString = NeedAZeroInFront(minute, false, true, true, IsHourGreaterThanZero(hour));
        string secondString = NeedAZeroInFront(second, false, false, false, false);

        return hourString + minuteString + secondString;
    }

    bool IsHourGreaterThanZero(float hour)
    {
        if (hour > 0)
        {
            return true;
        }
        else return false;
    }

    public float ConvertToTimeDenomination(float timeInSeconds, float secondsInUnit, float denominationAbove, float unitsInDenominationAbove)
    {
        return Mathf.Floor((timeInSeconds) / (secondsInUnit) - denominationAbove * unitsInDenominationAbove);
    }

    public string NeedAZeroInFront(float time, bool isHour, bool isMinute, bool colonAfter, bool minuteIsHourGreaterThanZero)
    {
        string timeString;
        if (time > 9)
        {
            timeString = time.ToString();
        }
        else if (time > 0 && time < 10 && !isMinute)
        {
            timeString = "0" + time.ToString();
        }
        else if ((time > 0 && time < 10) && isMinute && !minuteIsHourGreaterThanZero)
        {
            timeString = time.ToString();
        }
        else if ((time > 0 && time < 10) && isMinute && minuteIsHourGreaterThanZero)
        {
            timeString = "0" + time.ToString();
        }
        else if (isMinute)
        {
            timeString = "0";
        }
        else if (!isMinute && !isHour)
        {
            timeString = "00";
        }
        else
        {
            timeString = "";
        }

        if ((isMinute && time == 0) && minuteIsHourGreaterThanZero)
        {
            timeString = timeString + "0";
        }

        if (colonAfter && !isHour)
        {
            timeString = timeString + ":";
        }
        else if (colonAfter && isHour && time > 0)
        {
            timeString = timeString + ":";
        }

        return timeString;
    }

    public void SetVideoListTags()
    {
        foreach (var videoNav in videoNavs)
        {
            foreach (var videoList in videoNav.videoLists)
            {
                // Each word of the list's name is appended as a required tag, so running this
                // again appends the same words again.
                videoList.mustContainAllTags.AddRange(videoList.videoListName.Split(' ').ToList());
            }
        }

    }

}
