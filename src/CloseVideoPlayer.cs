/*
 * Hides the video player by deactivating every GameObject in videoPlayerComponentsToClose; the
 * videoDatabase and animator fields are not read here.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloseVideoPlayer : MonoBehaviour
{
    public VideoDatabase videoDatabase;
    public Animator animator;
    public List<GameObject> videoPlayerComponentsToClose = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CloseVideoPlayerAndPause()
    {
        foreach(GameObject component in videoPlayerComponentsToClose)
        {
            component.SetActive(false);
        }
    }
}
