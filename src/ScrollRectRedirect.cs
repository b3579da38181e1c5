/*
 * Forwards scroll and drag input from this object to the ScrollRects among its parents, so scroll
 * views still respond when the pointer starts on this element. Start gathers those ScrollRects and
 * registers Scroll and InitializePotentialDrag entries on this object's EventTrigger. A scroll
 * goes only to the innermost ScrollRect, while a drag start is handed to each one in turn.
 * Update only records the EventSystem's current selection in curSelectedObject.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectRedirect : MonoBehaviour
{
    public GameObject curSelectedObject;
    public List<ScrollRect> scrollRects = new List<ScrollRect>();
    void Start()
    {
        //Get scroll rects from this object
        scrollRects = GetComponentsInParent<ScrollRect>().ToList();
        //Get the event trigger on the button
        EventTrigger trigger = GetComponent<EventTrigger>();

        //On pointer scroll
        EventTrigger.Entry pointerScroll = new EventTrigger.Entry();
        pointerScroll.eventID = EventTriggerType.Scroll;
        pointerScroll.callback.AddListener((data) => { OnScrollDelegate((PointerEventData)data); });
        trigger.triggers.Add(pointerScroll);

        //On Initialize Potential Drag
        EventTrigger.Entry beginDrag = new EventTrigger.Entry();
        beginDrag.eventID = EventTriggerType.InitializePotentialDrag;
        beginDrag.callback.AddListener((data) => { OnBeginDragDelegate((PointerEventData)data); });
        trigger.triggers.Add(beginDrag);
    }

    void Update()
    {
        //Get current selected object
        curSelectedObject = EventSystem.current.currentSelectedGameObject;
    }

    private void OnScrollDelegate(PointerEventData eventData)
    {
        //Refresh scrollrect list, so that the innermost scrollrect is there. Nearest first, so it is the first element of the list
        scrollRects = GetComponentsInParent<ScrollRect>().ToList();
        // The list is fetched again on each scroll; with no ScrollRect among the parents, it is
        // empty and the access would throw.
        var innerScrollRect = scrollRects[0];
        //Set the selectedobject as the innerscrollrect, change scroll rect values
        EventSystem.current.SetSelectedGameObject(innerScrollRect.gameObject);
        innerScrollRect.OnScroll(eventData);
    }

    private void OnBeginDragDelegate(PointerEventData eventData)
    {
        foreach (var scrollRect in scrollRects)
        {
            // Each ScrollRect in turn becomes pointerDrag, so after the loop the last one in the
            // list receives the drag events that follow.
            eventData.pointerDrag = scrollRect.gameObject;
            EventSystem.current.SetSelectedGameObject(scrollRect.gameObject);
            scrollRect.OnInitializePotentialDrag(eventData);
            scrollRect.OnBeginDrag(eventData);
        }
    }
}
