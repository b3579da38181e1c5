/*
 * Drives the player's controls and cursor each frame from two inputs: the video scaler Animator's
 * ReduceScale flag and whether the pointer is over this object. When the video is small, the
 * scaled buttons appear on hover and the objects in objectsToBeHidden are hidden. When the video
 * is large, the cursor and those objects hide after the pointer rests still over the object for
 * 1.5 seconds, and they return on the next movement. prevMousePosition is updated at the end of
 * every Update so the next frame can detect movement.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseOverShowHide : MonoBehaviour
{
    public GameObject scaledButtons;
    public Vector3 prevMousePosition;
    public bool mouseOver;
    public bool mouseHidden;
    /// <summary>
    /// Seconds left before the cursor hides; it resets to 1.5 whenever the countdown fires or the
    /// pointer moves or leaves.
    /// </summary>
    public float hideMouseCountDown = 1.5f;
    public Animator videoScalerAnimator;
    public List<GameObject> objectsToBeHidden = new List<GameObject>();
    public bool videoIsSmall;

    // Start is called before the first frame update
    void Start()
    {
        //On pointer enter
        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry pointerEnter = new EventTrigger.Entry();
        pointerEnter.eventID = EventTriggerType.PointerEnter;
        pointerEnter.callback.AddListener((data) => { OnPointerEnterDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerEnter);

        //On pointer exit
        EventTrigger.Entry pointerExit = new EventTrigger.Entry();
        pointerExit.eventID = EventTriggerType.PointerExit;
        pointerExit.callback.AddListener((data) => { OnPointerExitDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerExit);
    }

    public void OnPointerEnterDelegate(PointerEventData data)
    {
        mouseOver = true;
    }

    public void OnPointerExitDelegate(PointerEventData data)
    {
        mouseOver = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if video is small or not
        CheckIfVideoIsSmall();
        //Check if the scaled buttons need to be visible
        CheckIfScaledButtonsShouldBeVisible();
        //Only do the mouse hide/ unhide logic if the video is bigger
        if(!videoIsSmall)
        {
        //CheckIfMouseIsStill
        CheckIfMouseIsStill();
        //Check if the hide mouse countdown has passed
        CheckMouseHiddenCountdown();
        //CheckIfMouseShouldBeHidden
        CheckIfMouseShouldBeHidden();
        }
        // Stored after all the checks so that this frame's comparisons use last frame's position.
        prevMousePosition = Input.mousePosition;
    }

    private void CheckIfVideoIsSmall()
    {
        if(videoScalerAnimator.GetBool("ReduceScale"))
        {
            videoIsSmall = true;
        }
        else
        {
            videoIsSmall = false;
        }
    }

    private void CheckIfScaledButtonsShouldBeVisible()
    {
        if(videoIsSmall)
        {
            // scaledButtons is only turned on here and is not turned off on pointer exit; it goes
            // off once the video is large again.
            if(mouseOver)
            {
                scaledButtons.SetActive(true);
            }
            foreach(GameObject item in objectsToBeHidden)
            {
                item.SetActive(false);
            }
        }
        else
        {
            scaledButtons.SetActive(false);
        }
    }

    private void CheckIfMouseIsStill()
    {
        // Example: with the pointer held still over the object, 1.5 seconds of frames bring the
        // countdown to 0, and CheckMouseHiddenCountdown then hides the cursor. Any movement while
        // hidden clears mouseHidden, and every other case resets the countdown.
        if(Input.mousePosition == prevMousePosition && mouseOver && !mouseHidden)
        {
            hideMouseCountDown -= Time.deltaTime;
        }
        else if(Input.mousePosition != prevMousePosition && mouseOver && mouseHidden)
        {
            mouseHidden = false;
        }
        else
        {
            hideMouseCountDown = 1.5f;
        }
    }

    private void CheckMouseHiddenCountdown()
    {
        if(hideMouseCountDown <= 0)
        {
            mouseHidden = true;
            hideMouseCountDown = 1.5f;
        }
    }

    private void CheckIfMouseShouldBeHidden()
    {
        if(mouseHidden)
        {
            Cursor.visible = false;
            foreach(GameObject item in objectsToBeHidden)
            {
                item.SetActive(false);
            }
        }
        else
        {
            Cursor.visible = true;
            foreach(GameObject item in objectsToBeHidden)
            {
                item.SetActive(true);
            }
        }
    }
}
