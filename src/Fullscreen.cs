/*
 * Toggles between windowed and fullscreen when this object receives a pointer down. The parent
 * Animator's ReduceScale flag marks the current mode, with true meaning windowed. Before going
 * fullscreen it saves the window size into the shared GlobalProperties, and the switch back to
 * windowed reads that size again. Start must run before any click, because it looks up
 * GlobalProperties and registers the listener.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Fullscreen : MonoBehaviour
{
    private GlobalProperties globalProperties;
    public int windowedHeight = 1440;
    public int windowedWidth = 2560;
    // Start is called before the first frame update
    void Start()
    {
        // Requires an object tagged GlobalProperties in the scene; the saved windowed size lives
        // there rather than in this component's fields.
        globalProperties = GameObject.FindGameObjectWithTag("GlobalProperties").GetComponent<GlobalProperties>();
        EventTrigger trigger = GetComponent<EventTrigger>();

        //On pointer down
        EventTrigger.Entry entryPointerDown = new EventTrigger.Entry();
        entryPointerDown.eventID = EventTriggerType.PointerDown;
        entryPointerDown.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entryPointerDown);
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        //Set Screen Mode to fullscreen
        Animator videoScalerAnimator = GetComponentInParent<Animator>();
        if (videoScalerAnimator.GetBool("ReduceScale"))
        {
            videoScalerAnimator.SetBool("ReduceScale", false);
            //Store resolution at which the game is windowed
            windowedHeight = Screen.height;
            windowedWidth = Screen.width;
            globalProperties.SetWindowedResolution(windowedWidth, windowedHeight);
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Debug.Log(Screen.currentResolution);
            Debug.Log(windowedWidth + " x " + windowedHeight);
            return;
        }
        //Set Screen Mode to windowed
        Vector2 windowedResolution = globalProperties.GetWindowedResolution();
        Screen.SetResolution((int)windowedResolution.x, (int)windowedResolution.y, false);
        videoScalerAnimator.SetBool("ReduceScale", true);
        Screen.fullScreen = false;
        Debug.Log(windowedResolution.x + " x " + windowedResolution.y);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
