/*
 * Shows a UI slider's value as one-decimal text, on a TextMeshPro label if the object has one,
 * otherwise on a legacy Text.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ShowSliderValue : MonoBehaviour
{
	public Slider slider;
	Text textComponent;
	private TextMeshProUGUI pro;

    void Awake() {
        pro = GetComponent<TextMeshProUGUI>();
        textComponent = GetComponent<Text>();
    }

    void Start() {
        // The listener fires only on later changes, so the first value is shown here.
        UpdateValueText(slider.value);
        slider.onValueChanged.AddListener(UpdateValueText);
    }

    void UpdateValueText(float value) {
        // Invariant culture keeps a dot separator, e.g. 3.14 shows as "3.1".
        string valueText = slider.value.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        if (pro != null) pro.text = valueText;
        else textComponent.text = valueText;
    }
}
