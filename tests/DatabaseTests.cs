/*
 * Tests the video database through the whole scene. Each test lays out video and thumbnail files
 * and a config with helpers such as Video, Thumbnail and Config, calls Start, and checks the
 * scanned videos, the tiles in the videos window, the settings flow and what is written back to
 * the config. After host input or a request, Engine.RunUntilIdle lets work that the scene spreads
 * over later frames finish before the asserts. The token test instead runs a local HttpListener
 * that answers one request per Serve call.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Config file, folder scan, all-videos window, settings, file dates, list tags, token, header dump
public class DatabaseTests : SceneTest
{
    [Fact]
    public void FirstStartWritesTheConfigAndALaterStartReadsItBeforeTheScan()
    {
        Start();
        // Before any Config call, starting writes a config with a null folder and no navigators;
        // the exact string also fixes the field order.
        Assert.Equal("{\"rootFolderPath\":null,\"videoNavs\":[]}", File.ReadAllText(Path.Combine(data, "DFPlayerConfig.json")));

        Video("Cat.mp4");
        Config("[{\"navigatorName\": \"Animals\", \"videoLists\": []}]");
        Scene scene = Start();
        // A start after Config takes the folder and navigators from the file and then scans, so
        // Cat shows up as a title.
        Assert.Equal(videos, scene.videoDatabase.databaseFolderPath);
        Assert.Equal("Animals", scene.videoDatabase.videoNavs.Single().navigatorName);
        Assert.Equal(new[] { "Cat" }, Titles(scene.videos));
    }

    [Fact]
    public void ScanFindsVideosInSubfoldersWithThumbnailsLengthsAndHeights()
    {
        string cat = Video("Cat Video.mp4");
        Video("Sub/Deeper/Dog Trip.MKV", "1280x720");
        Thumbnail("Sub/Dog on a Trip.jpg");
        Thumbnail("Cat.PNG");
        // A text file and a folder whose name contains .mp4 must both be left out, because the
        // first assert expects exactly two names.
        File.WriteAllText(Path.Combine(videos, "notes.txt"), "not a video");
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(videos, "Old.mp4 copies")).FullName, "list.txt"), "");
        Config();
        VideoDatabase database = Start().videoDatabase;

        Assert.Equal(new[] { "Cat Video", "Dog Trip" }, database.videos.Select(v => v.videoName).OrderBy(n => n));
        Video catVideo = database.videos.Single(v => v.videoName == "Cat Video");
        Video dogTrip = database.videos.Single(v => v.videoName == "Dog Trip");
        Assert.Equal(File.GetCreationTime(cat).ToString(), catVideo.YearMonthDayHourMinute);
        // Each thumbnail is matched to its video even though the names differ, and Dog's picture
        // sits one folder higher than the video.
        Assert.EndsWith("Cat.PNG", catVideo.thumbnailName);
        Assert.EndsWith("Dog on a Trip.jpg", dogTrip.thumbnailName);
        Assert.Equal("0:02", dogTrip.videoLength);
        Assert.Equal(720, dogTrip.videoHeight);
        Assert.Equal(240, catVideo.videoHeight);
    }

    [Fact]
    public void LengthsReadAsTimers()
    {
        var database = new GameObject().AddComponent<VideoDatabase>();
        Assert.Equal("0:05", database.convertToTimerFormat(5));
        Assert.Equal("1:05", database.convertToTimerFormat(65));
        // 3725 seconds is 1 h 2 min 5 s. Once there are hours, every part takes two digits; under
        // an hour, the minutes don't.
        Assert.Equal("01:02:05", database.convertToTimerFormat(3725));
        Assert.Equal("01:00:00", database.convertToTimerFormat(3600));
    }

    [Fact]
    public void AFileThatCantBeReadIsShownWithoutLengthAndTheVideosAfterItGetTheirs()
    {
        File.WriteAllText(Path.Combine(videos, "Broken.mp4"), "not a video");
        Video("Sub/Cat.mp4");
        Config();
        Scene scene = Start();
        VideoLocation[] tiles = scene.videos.GetComponentsInChildren<VideoLocation>();
        // Broken.mp4 holds text, so its tile has no length text at all, while Cat in a subfolder
        // still gets 0:02.
        Assert.Null(tiles.Single(t => t.videoTitle.text == "Broken").videoLength.text);
        Assert.Equal("0:02", tiles.Single(t => t.videoTitle.text == "Cat").videoLength.text);
    }

    [Fact]
    public void AllVideosWindowShowsATilePerVideoNewestFirst()
    {
        // The files are aged by days so the newest-first order is known: Bird, then Dog, then Old
        // Cat.
        Video("Old Cat.mp4", daysOld: 3);
        Video("Sub/Dog Trip.mkv", daysOld: 2);
        string bird = Video("Sub/Deeper/Bird Song.mp4", daysOld: 1);
        Thumbnail("Sub/Deeper/Bird Song cover.png");
        Config();
        Scene scene = Start();

        Assert.True(scene.videos.activeSelf);
        Assert.False(scene.settings.activeSelf);
        Assert.Equal(new[] { "Bird Song", "Dog Trip", "Old Cat" }, Titles(scene.videos));
        VideoLocation tile = scene.videos.GetComponentInChildren<VideoLocation>();
        Assert.Equal(bird, tile.videoFileName);
        Assert.Equal("0:02", tile.videoLength.text);
        Texture2D image = (Texture2D)tile.GetComponentInChildren<RawImage>().texture;
        // The tile's image is named after the thumbnail file without its extension and holds that
        // file's exact bytes.
        Assert.Equal("Bird Song cover", image.name);
        Assert.Equal(File.ReadAllBytes(Path.Combine(videos, "Sub/Deeper/Bird Song cover.png")), image.data);
    }

    [Fact]
    public void TileKeepsTheBlankImageWithoutAThumbnailAndLogsOneThatCantBeRead()
    {
        Video("Cat.mp4");
        Config();
        Scene scene = Start();
        Assert.Null(scene.videos.GetComponentInChildren<RawImage>().texture);

        string thumbnail = Thumbnail("Cat.png");
        // The database now knows the thumbnail, but the file is deleted before the search redraws
        // the tiles, so loading it fails, the expected log is that failure's message, and the tile
        // stays blank.
        scene.videoDatabase.UpdateDatabase();
        File.Delete(thumbnail);
        string log = Logged(() =>
        {
            HostInput.Type(scene.searchField, "");
            Engine.RunUntilIdle();
        });
        Assert.Equal("Cannot connect to destination host", log.Trim());
        Assert.Null(scene.videos.GetComponentInChildren<RawImage>().texture);
    }

    [Fact]
    public void SettingsStoreTheTypedFolderAndUpdateRescansIt()
    {
        Video("Cat.mp4");
        Config();
        Scene scene = Start();
        HostInput.Click(scene.settingsButton);
        Assert.Equal(videos, scene.folderField.text);

        // videos points at a new folder before Video is called, and the later assert expects only
        // Dog.
        videos = Path.Combine(root, "other");
        Video("Dog.mp4");
        HostInput.Type(scene.folderField, videos);
        HostInput.Click(scene.updateButton.gameObject);
        Engine.RunUntilIdle();
        Assert.Equal(new[] { "Dog" }, scene.videoDatabase.videos.Select(v => v.videoName));
        // The raw path is matched inside the JSON, which holds only while the path has no
        // character that JSON escapes.
        Assert.Contains("\"rootFolderPath\":\"" + videos + "\"", File.ReadAllText(Path.Combine(data, "DFPlayerConfig.json")));

        // A folder that does not exist changes nothing
        HostInput.Type(scene.folderField, Path.Combine(root, "missing"));
        HostInput.Click(scene.updateButton.gameObject);
        Engine.RunUntilIdle();
        Assert.Equal(new[] { "Dog" }, scene.videoDatabase.videos.Select(v => v.videoName));
    }

    [Fact]
    public void FileDatesAreRestoredFromTheScan()
    {
        string path = Video("Cat.mp4", daysOld: 5);
        Config();
        VideoDatabase database = Start().videoDatabase;
        // Touching the file moves its write time away from the scanned one, and
        // SetCreationDateFromDatabase must put the stored time back.
        File.SetLastWriteTime(path, DateTime.Now);

        database.SetCreationDateFromDatabase();
        Assert.Equal(database.videos[0].YearMonthDayHourMinute, File.GetLastWriteTime(path).ToString());
    }

    [Fact]
    public void ListNamesBecomeMustContainTags()
    {
        Config("[{\"navigatorName\": \"A\", \"videoLists\": [{\"videoListName\": \"Cat Videos\", \"mustContainAllTags\": [\"old\"]}]}]");
        VideoDatabase database = Start().videoDatabase;

        database.SetVideoListTags();
        // The list name Cat Videos is split at spaces and appended after the tag already in the
        // list.
        Assert.Equal(new[] { "old", "Cat", "Videos" }, database.videoNavs[0].videoLists[0].mustContainAllTags);
    }

    [Fact]
    public void TokenIsFetchedWithTheSigningHeadersFilledInALaterFrameAndKeptOnAnErrorReply()
    {
        // Binding port 0 lets the system pick a free port; it is released so that HttpListener,
        // which needs a concrete prefix, can take it.
        var port = new TcpListener(IPAddress.Loopback, 0);
        port.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Each call waits for the next request, answers it with the given status and body, and
        // returns that request's headers.
        Task<WebHeaderCollection> Serve(int status, string body)
        {
            return server.GetContextAsync().ContinueWith(request =>
            {
                HttpListenerContext context = request.Result;
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(body));
                context.Response.Close();
                return (WebHeaderCollection)context.Request.Headers;
            });
        }
        Task<WebHeaderCollection> served = Serve(200, "{\"access_token\": \"abc\", \"token_type\": \"Bearer\"}");

        Engine.Reset();
        API api = new GameObject("API").AddComponent<API>();
        api.awsURL = url;
        api.GetTokenFromAPI();
        // The reply is applied in a later frame, so tokens stays null until the engine runs.
        Assert.Null(api.tokens);
        Engine.RunUntilIdle();

        Assert.Equal("abc", api.tokens.access_token);
        Assert.Equal("Bearer", api.tokens.token_type);
        WebHeaderCollection headers = served.Result;
        // These header values are constants, so the same signing headers are expected on every
        // run.
        Assert.StartsWith("AWS4-HMAC-SHA256 Credential=YOUR_ACCESS_KEY_ID/20210601/", headers["Authorization"]);
        Assert.Equal("20210601T141722Z", headers["X-Amz-Date"]);
        Assert.Equal("beaead3198f7da1e70d03ab969765e0821b24fc913697e929e726aeaebf0eba3", headers["X-Amz-Content-Sha256"]);

        // An error reply leaves the token as it was
        Serve(500, "{\"access_token\": \"error\"}");
        api.GetTokenFromAPI();
        Engine.RunUntilIdle();
        Assert.Equal("abc", api.tokens.access_token);
    }

    [Fact]
    public void StartLogsTheFirstVideosHeader()
    {
        Video("Cat.mp4");
        Config();
        string log = Logged(() => Start());
        // The log begins with the first bytes of the video file read as text.
        Assert.StartsWith(" ftypisomisomiso2avc1mp41", log);
    }
}
