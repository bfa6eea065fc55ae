using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class ScrollableListController : MonoBehaviour
{
    public Scrollbar slider;
    public ScrollRect scrollrect;
    bool repeat = false;
    bool repeatLeft = false;
    public float incrementValue = .1f;

    RectTransform rectContent;

    void Update()
    {
        //We check the value of the repeat variable that is set through the button down and button up event
        if (repeat && slider.value > 0 && ImageSelector.draggingThumbnails)
        {
            // Dividing by the content width turns a pixel speed into a scrollbar fraction. With
            // incrementValue 0.1, a 0.02 s frame and 1000 px of content, the value drops by
            // 0.000002.
            slider.value -= incrementValue * Time.deltaTime / rectContent.sizeDelta.x;

            // The selected thumbnails shift by the same pixel amount, so they stay under the
            // pointer while the strip scrolls.
            foreach (ImageDrariTec ibc in ImageSelector.currentlySelected)
                ibc.gameObject.GetComponent<RectTransform>().anchoredPosition -= new Vector2(incrementValue * Time.deltaTime * 1, 0);

        }

        //We check the value of the repeat variable that is set through the button down and button up event
        else if (repeatLeft && slider.value < 1 && ImageSelector.draggingThumbnails)
        {
            slider.value += incrementValue * Time.deltaTime / rectContent.sizeDelta.x;

            foreach (ImageDrariTec ibc in ImageSelector.currentlySelected)
                ibc.gameObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(incrementValue * Time.deltaTime * 1, 0);

        }

        // One frame's step can overshoot, so the value is clamped back into the 0 to 1 range.
        if (repeatLeft && slider.value > 1 && ImageSelector.draggingThumbnails)
            slider.value = 1;
        else if (repeat && slider.value < 0 && ImageSelector.draggingThumbnails)
            slider.value = 0;


    }

    //The methods below are the events for the button up and button down

    public void MoveRight()
    {
        // The content is fetched on press, so Update divides by its width only after a button has
        // set it.
        rectContent = scrollrect.GetComponent<ScrollRect>().content;

        repeatLeft = true;
    }

    public void MoveLeft()
    {
        rectContent = scrollrect.GetComponent<ScrollRect>().content;

        repeat = true;
    }

    /// <summary>
    /// Clearing both flags stops scrolling in either direction.
    /// </summary>
    public void StopMoving()
    {
        repeat = false;
        repeatLeft = false;
    }
}
