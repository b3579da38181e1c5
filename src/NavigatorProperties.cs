/*
 * Fills a navigator page on Start: it sets the header sprite and creates one list object for each
 * VideoList of the VideoNav at navigatorIndex, naming each one and storing its position in
 * listIndex. Each list's PlayVideo is pointed at the database's shared video player and player
 * components.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class NavigatorProperties : MonoBehaviour
{
    public GameObject videoListContainer;
    public GameObject videoListPrefab;
    public Sprite headerImage;
    public int navigatorIndex;
    public Image headerContainer;
    private VideoDatabase videoDatabase;
    // Start is called before the first frame update
    void Start()
    {
        //Set the header image
        videoDatabase = GameObject.FindGameObjectWithTag("VideoDatabase").GetComponent<VideoDatabase>();
        headerContainer.sprite = headerImage;
        int i = 0;
        //For each videolist in the videoNavs list at the index, instantiate an object
        foreach(VideoList videoList in videoDatabase.videoNavs[navigatorIndex].videoLists)
        {
            GameObject videoListObject = Instantiate(videoListPrefab, videoListContainer.transform);
            videoListObject.GetComponent<VideoListManager>().headingText.text = videoList.videoListName;
            //Set the index of the list, so that we can easily grab info. Instantiate video list object.
            videoListObject.GetComponent<VideoListManager>().listIndex = i;
            //Set player references
            videoListObject.GetComponentInChildren<PlayVideo>().videoPlayer = videoDatabase.videoPlayer;
            videoListObject.GetComponentInChildren<PlayVideo>().videoPlayerComponentsToActivate = videoDatabase.videoPlayerComponents;
            i++;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
