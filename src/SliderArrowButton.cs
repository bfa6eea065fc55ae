using UnityEngine;
using UnityEngine.UI;

public class SliderArrowButton : MonoBehaviour
{
    public Scrollbar slider;
    public ScrollRect itemScrollRect;
    public float incrementValue = 0.1f;

    public void IncrementSlider()
    {
        float oldS = slider.size;
        slider.value += getItemScrollRectDownArrowOffset();
        if(slider.value > 1f)
        {
            slider.value = 1;
            // Restores the handle size the move started with.
            slider.size = oldS;
        }
    }
    public void DecrementSlider()
    {
        float oldS = slider.size;
        slider.value -= getItemScrollRectDownArrowOffset();
        if(slider.value < 0f)
        {
            slider.value = 0;
            slider.size = oldS;
        }
    }
        private float getItemScrollRectDownArrowOffset()
    {
        // Without a scroll rect or content there is nothing to measure, so the fixed increment is
        // used.
        if (!itemScrollRect || !itemScrollRect.content) return incrementValue;

        // 간혹 Layout이 늦게 계산될 수 있으니 즉시 갱신
        Canvas.ForceUpdateCanvases();
        LayoutRebuilder.ForceRebuildLayoutImmediate(itemScrollRect.content);

        RectTransform viewport = itemScrollRect.viewport ? itemScrollRect.viewport : itemScrollRect.GetComponent<RectTransform>();
        // Only the overflow past the viewport can scroll, so the normalized step is measured
        // against this width.
        float scrollableWidth = itemScrollRect.content.rect.width - viewport.rect.width;

        // 스크롤할 범위가 없으면 이동 불필요
        if (scrollableWidth <= 0f || itemScrollRect.content.childCount == 0)
            return 0f;

        // 첫 번째 자식의 폭 + 간격으로 스텝 계산 (간격 알 수 없으면 폭만으로 계산)
        RectTransform firstItem = itemScrollRect.content.GetChild(0) as RectTransform;
        if (!firstItem) return incrementValue;

        // With content 1000 wide, viewport 450 and a 110 step, one press moves the value by 110 /
        // 550 = 0.2.
        float step = firstItem.rect.width;
        if (itemScrollRect.content.childCount > 1)
        {
            // 두 번째 자식이 있으면 간격까지 반영
            // second.anchoredPosition.x - first.anchoredPosition.x = 스텝
            RectTransform second = itemScrollRect.content.GetChild(1) as RectTransform;
            // Distance between the first two item positions is item width plus spacing, e.g.
            // positions 0 and 110 give a step of 110.
            if (second) step = Mathf.Abs(second.anchoredPosition.x - firstItem.anchoredPosition.x);
        }
        else
        {
            // With one item, spacing can only come from the layout group.
            var hlg = itemScrollRect.content.GetComponent<HorizontalLayoutGroup>();
            if (hlg) step += hlg.spacing;
        }

        // ScrollRect는 normalizedPosition(0..1)로 이동
        return Mathf.Clamp01(step / scrollableWidth);
    }
    public void OnMouseExit()
    {
    }
    /// <summary>
    /// Multiplied by frame time, so scrolling speed per second holds while hovering mid-drag.
    /// </summary>
    public void OnMouseOver()
    {
        Debug.Log("Mouse is over hover gameobject");
        //if some thumbnails are draggable we need to scroll automatically
        if(ImageSelector.draggingThumbnails)
            slider.value += incrementValue * Time.deltaTime;
    }
}
