/*
 * A clickable tile: pressing its button resets the play/pause icons and asks the nearest PlayVideo
 * above it to play its stored file or URL.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class VideoLocation : MonoBehaviour
{

    public string videoFileName;
    public bool isURL;

    public TextMeshProUGUI videoTitle;
    public TextMeshProUGUI videoLength;

    public Button button;

    void Start()
    {
        button.onClick.AddListener(() => { OnPointerDownDelegate(); });
    }

    public void OnPointerDownDelegate()
    {
        // FindObjectsOfTypeAll also finds inactive objects.
        foreach (var image in Resources.FindObjectsOfTypeAll<SwitchImages>())
        {
            if (image.gameObject.tag == "PlayPause")
            {
                image.SetImage(0);
            }
        }
        GetComponentInParent<PlayVideo>().PlayVideoFile(videoFileName, isURL);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
