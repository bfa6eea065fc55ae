using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Globalization;
using UnityEngine.EventSystems;

/// <summary>
/// Needs a Slider on the same GameObject.
/// </summary>
public class StartRotationLine : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject lineMarker; // Single line for the current slider.
    public TextMeshProUGUI degreesText; // TextMeshPro display for the slider value.
    private Slider slider; // Slider UI element.
    public RawImage rawImage; // RawImage component to determine the width.
    [SerializeField] private float delayTime = 1f;
    private float leftLimit; // Left limit based on the RawImage's width.
    private float rightLimit; // Right limit based on the RawImage's width.
    private Vector2 rawImageSize;
    private Vector3 rawImageScale;

    void Start()
    {
        slider = GetComponent<Slider>(); // Get the Slider component from the GameObject.

        lineMarker.SetActive(false);

        slider.onValueChanged.AddListener(OnValueChange);
        rawImageSize = rawImage.rectTransform.rect.size;
        rawImageScale = rawImage.rectTransform.localScale;
        CalculateLimits();
    }

    public void OnValueChange(float value)
    {
        // Update the TextMeshPro text
        degreesText.text = (value < 0 ? "-" : "") + Mathf.Abs(value).ToString("F2", CultureInfo.InvariantCulture) + "°";
        // Update the line marker's position based on the slider value.
        float sliderRange = slider.maxValue - slider.minValue;
        // A slider with equal min and max divides by zero here. Values outside the range are
        // clamped by Mathf.Lerp, so the marker stays inside the limits.
        float normalizedValue = (value - slider.minValue) / sliderRange;
        float markerPosition = Mathf.Lerp(leftLimit, rightLimit, normalizedValue);
        Vector3 localPosition = lineMarker.transform.localPosition;
        localPosition.x = markerPosition;
        lineMarker.transform.localPosition = localPosition;
        // Any value change, including one set from code, shows the marker.
        ShowHoverPanel();
    }

    void Update()
    {
        HidePanelOnClickRelease();
        if (slider.interactable)
        {
            UpdateSliderValue();
        }
        // Check if the RawImage size has changed
        if (rawImage.rectTransform.rect.size != rawImageSize || rawImage.rectTransform.localScale != rawImageScale)
        {
            CalculateLimits();
            // Update the stored values
            rawImageSize = rawImage.rectTransform.rect.size;
            rawImageScale = rawImage.rectTransform.localScale;
        }
    }

    public void HidePanelOnClickRelease()
    {
        // Release of the left button hides the marker even if the pointer is still over the
        // slider.
        if (Input.GetMouseButtonUp(0))
        {
            lineMarker.SetActive(false);
        }
    }

    public void ShowHoverPanel()
    {
        lineMarker.SetActive(true);
    }

    public void HideHoverPanel()
    {
        lineMarker.SetActive(false);
    }

    public void UpdateSliderValue()
    {
        if (slider.interactable)
        {
            // Reads back the text this script wrote, so typing into the label drives the slider.
            // The "-" prefix and invariant "F2" format parse cleanly, though two decimals round
            // the slider value every frame.
            string valueString = degreesText.text.Replace("°", "");
            float value = 0f;

            if (float.TryParse(valueString, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                slider.value = value; // Update the slider value
            }
        }
    }

    void CalculateLimits()
    {
        // Get the width and scale of the RawImage.
        float width = rawImage.rectTransform.rect.width * rawImage.rectTransform.localScale.x;

        // Get the width of the line marker
        float markerWidth = lineMarker.GetComponent<RectTransform>().rect.width;

        // Adjust the line marker's distance from the edge
        leftLimit = -width / 2 + markerWidth / 2; // Adjust based on marker width
        rightLimit = width / 2 - markerWidth / 2; // Adjust based on marker width

        // Update the line's position after resizing.
        float sliderValue = slider.value;
        float sliderRange = slider.maxValue - slider.minValue;
        float normalizedValue = (sliderValue - slider.minValue) / sliderRange;
        float markerPosition = Mathf.Lerp(leftLimit, rightLimit, normalizedValue);
        Vector3 localPosition = lineMarker.transform.localPosition;
        localPosition.x = markerPosition;
        lineMarker.transform.localPosition = localPosition;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slider.interactable)
        {
            ShowHoverPanel();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideHoverPanel();
    }
}
