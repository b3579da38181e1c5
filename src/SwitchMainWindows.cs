/*
 * Shows one window from mainWindows and hides the rest, then makes every SpawnVideoTiles under the
 * shown window rebuild its tiles from the full video database. Start opens index 1, so the list
 * must hold at least two windows at that point; NavigatorManager appends navigator pages after the
 * preset windows.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SwitchMainWindows : MonoBehaviour
{
    public List<GameObject> mainWindows = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        //Switch to the windows of index 1
        SwitchWindow(1);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SwitchWindow(int windowIndex)
    {
        //Set them all to inactive
        foreach(GameObject window in mainWindows)
        {
            window.SetActive(false);
        }
        //Set the index to active
        mainWindows[windowIndex].SetActive(true);
        //Spawn videos on each child video tile spawner of the active window
        List<SpawnVideoTiles> spawners = mainWindows[windowIndex].GetComponentsInChildren<SpawnVideoTiles>().ToList();
        foreach(SpawnVideoTiles spawn in spawners)
        {
            //Spawn videos in that spawn
            spawn.SpawnVideos(spawn.videoDatabase.videos, true);
        }
    }
}
