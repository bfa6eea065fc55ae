/*
 * Each frame, switches off the EventTrigger on every direct child of timelineContent while the
 * mouse wheel turns, and switches them back on otherwise.
 */
using UnityEngine;
using UnityEngine.EventSystems;  

public class ScrollbarController : MonoBehaviour
{
    public Transform timelineContent;

    void Update()
    {
        // The scroll delta is per frame, so triggers come back on the first frame without
        // scrolling.
        if (Mathf.Abs (Input.mouseScrollDelta.y) > 0f)
        {
            DisableTimelineTriggers( );
        }
        else
        {
            EnableTimelineTriggers( );
        }
    }

    private void DisableTimelineTriggers() {
  // Only direct children are visited; grandchildren keep their triggers.
  foreach (Transform child in timelineContent) {
    EventTrigger eventTrigger = child.GetComponent<EventTrigger>( );
    if (eventTrigger != null) {
      eventTrigger.enabled = false;
    }
  }
}


    private void EnableTimelineTriggers() {
  foreach (Transform g in timelineContent) {
    EventTrigger eventTrigger = g.GetComponent<EventTrigger>( );
    if (eventTrigger != null) {
      eventTrigger.enabled = true;
    }
  }
}
}
