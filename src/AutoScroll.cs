/*
 * Scrolls a ScrollRect's horizontal scrollbar from 1 toward 0 each frame after a start delay. When
 * it reaches 0, it waits a second delay, jumps back to 1, and repeats. The drag callbacks set
 * ableToAutoScroll, which pauses the cycle and re-arms the start delay while it is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class AutoScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public ScrollRect autoScrollRect;
    public bool ableToAutoScroll = true;
    public float autoScrollSpeed = 1f;
    public float origTimeToAutoScroll = 3f;
    public float origTimeToReturnToStart = 3f;
    /// <summary>
    /// Countdowns in seconds, set from the orig values in Start; the start delay is also reset on
    /// every frame that scrolling is disabled.
    /// </summary>
    float delayTimeToAutoScroll;
    float delayTimeToReturnToStart;


    public void OnBeginDrag(PointerEventData data)
    {
        ableToAutoScroll = false;
    }

    public void OnPointerEnter(PointerEventData data)
    {
        ableToAutoScroll = false;
    }

    public void OnPointerClick(PointerEventData data)
    {
        ableToAutoScroll = false;     
    }

    public void OnPointerUp(PointerEventData data)
    {
        ableToAutoScroll = true;
    }

    public void OnPointerDown(PointerEventData data)
    {
        ableToAutoScroll = true;
    }

    public void OnEndDrag(PointerEventData data)
    {
        ableToAutoScroll = true;
    }

    void Update()
    {
        AutoScrollButtonHandler();
    }

    void Start()
    {
        if (autoScrollRect == null)
        {
            // Falls back to a ScrollRect on the same GameObject.
            autoScrollRect = GetComponent<ScrollRect>();
        }
        delayTimeToAutoScroll = origTimeToAutoScroll;
        delayTimeToReturnToStart = origTimeToReturnToStart;
    }

    void AutoScrollButtonHandler()
    {
        if (ableToAutoScroll == true)
        {
            if (IScrollbarAtMax())
            {
                if (delayTimeToReturnToStart <= 0)
                {
                    // The start delay is not re-armed here, so scrolling resumes on the next frame
                    // unless the flag has been turned off.
                    autoScrollRect.horizontalScrollbar.value = 1;
                    delayTimeToReturnToStart = origTimeToReturnToStart;
                }
                else
                {
                    delayTimeToReturnToStart -= Time.deltaTime;
                }
            }
            else
            {
                if (delayTimeToAutoScroll <= 0)
                {
                    // With autoScrollSpeed 1, a full sweep from 1 to 0 takes about one second.
                    autoScrollRect.horizontalScrollbar.value -= autoScrollSpeed * Time.deltaTime;
                }
                else
                {
                    delayTimeToAutoScroll -= Time.deltaTime;
                }
            }
        }
        else {
            delayTimeToAutoScroll = origTimeToAutoScroll;
        }
    }

    bool IScrollbarAtMax()
    {
        // Scrolling lowers the value, so at or below zero counts as the end of the sweep.
        return autoScrollRect.horizontalScrollbar.value <= 0f ? true : false;
    }
}
