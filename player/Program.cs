// The start: builds the scene on the data folder given (default ./StreamingAssets), runs the frame
// loop until nothing is pending, then prints what is shown.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "StreamingAssets");
        Directory.CreateDirectory(dataFolder);
        Scene.Build(dataFolder);
        Engine.RunUntilIdle();
        Console.Write(Scene.Render());
    }
}
