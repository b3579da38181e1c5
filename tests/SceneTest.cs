/*
 * Gives each scene test its own temp folder holding data and videos subfolders, and deletes the
 * whole folder in Dispose. Helpers make test media with the ffmpeg command line, write
 * DFPlayerConfig.json pointing at the videos folder, and build the scene and run it until idle.
 * Parallel runs are turned off for the assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a data folder and a folder of videos, and builds the scene as the start does
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Created in the field initializer, before the constructor makes the subfolders inside it.
    /// </summary>
    protected readonly string root = Directory.CreateTempSubdirectory().FullName;
    protected string data, videos;

    protected SceneTest()
    {
        data = Directory.CreateDirectory(Path.Combine(root, "data")).FullName;
        videos = Directory.CreateDirectory(Path.Combine(root, "videos")).FullName;
    }

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    // A two-second test picture at 25 frames a second; the creation date sets the order of the tiles
    protected string Video(string relativePath, string size = "320x240", int daysOld = 0)
    {
        string path = Media(relativePath, "testsrc=rate=25:size=" + size, "-t", "2", "-preset", "ultrafast", "-pix_fmt", "yuv420p");
        // Set after ffmpeg has written the file, so a larger daysOld gives an older file.
        File.SetCreationTime(path, DateTime.Now.AddDays(-daysOld));
        return path;
    }

    protected string Thumbnail(string relativePath)
    {
        return Media(relativePath, "testsrc=size=64x48", "-frames:v", "1");
    }

    string Media(string relativePath, string source, params string[] options)
    {
        string path = Path.Combine(videos, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // WaitForExit keeps the file from being read before ffmpeg has finished writing it.
        // Relative paths with folders get their directories created first.
        Process.Start("ffmpeg", new[] { "-v", "error", "-f", "lavfi", "-i", source }.Concat(options).Append(path)).WaitForExit();
        return path;
    }

    protected void Config(string navigators = "[]")
    {
        // navigators is inserted as raw JSON and must be an array.
        File.WriteAllText(Path.Combine(data, "DFPlayerConfig.json"),
            "{\"rootFolderPath\": \"" + videos + "\", \"videoNavs\": " + navigators + "}");
    }

    protected Scene Start()
    {
        Scene scene = Scene.Build(data);
        Engine.RunUntilIdle();
        return scene;
    }

    // What a list of tiles shows: each tile's title
    protected static string[] Titles(GameObject content)
    {
        return content.GetComponentsInChildren<VideoLocation>().Select(v => v.videoTitle.text).ToArray();
    }

    /// <summary>
    /// Runs the action while capturing everything written to Console. The finally block restores
    /// the previous writer even if the action throws.
    /// </summary>
    protected static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
