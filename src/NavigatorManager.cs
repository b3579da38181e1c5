/*
 * On Start, builds one navigator page and one navigation button for each VideoNav in the
 * VideoDatabase, and appends each page to SwitchMainWindows.mainWindows after the windows already
 * there. Each button's click switches to its own page's window index. Each page's
 * NavigatorProperties receives the nav's index and header image. VideoDatabase.videoNavs must
 * already hold its final list when this runs, because later changes are not picked up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NavigatorManager : MonoBehaviour
{
    public List<GameObject> spawnedNavigators = new List<GameObject>();
    public GameObject navigatorContainer;
    public GameObject navigatorButtonContainer;
    public GameObject navigatorPrefab;
    public GameObject navigatorButtonPrefab;
    public VideoDatabase videoDatabase;
    public SwitchMainWindows mainWindowManager;
    // Start is called before the first frame update
    void Start()
    {
        //Create a navigator for each of the video navigators in the video database.
        int startIndex = mainWindowManager.mainWindows.Count;
        int windowIndex = mainWindowManager.mainWindows.Count;
        foreach(VideoNav videoNav in videoDatabase.videoNavs)
        {
            //Instantiate a Navigator
            GameObject navigator = Instantiate(navigatorPrefab, navigatorContainer.transform);
            //Instantiate a navigator button
            GameObject navigatorButton = Instantiate(navigatorButtonPrefab, navigatorButtonContainer.transform);
            //Put the button that was last before this one back at the end
            navigatorButtonContainer.transform.GetChild(navigatorButtonContainer.transform.childCount - 2).SetAsLastSibling();
            //Set navigator index
            NavigatorProperties navProps = navigator.GetComponent<NavigatorProperties>();
            // Example: with 3 existing windows, the first nav gets navigatorIndex 0 and its button
            // opens window 3.
            navProps.navigatorIndex = windowIndex - startIndex;
            //Set header image
            navProps.headerImage = videoNav.navigatorHeaterImage;
            //Set navigator button image to the navigator image
			navigatorButton.GetComponentsInChildren<Image>()[1].sprite = videoNav.navigatorImage;
            //Add Listener to the nav button to switch windows to that navigator.
			navigatorButton.GetComponent<Button>().onClick.AddListener(() => mainWindowManager.SwitchWindow(navProps.navigatorIndex + startIndex));
            //Get a reference to the instantiated object
            mainWindowManager.mainWindows.Add(navigator);
			windowIndex++;
		}
    }

    // Update is called once per frame
    void Update()
    {
    }
}
