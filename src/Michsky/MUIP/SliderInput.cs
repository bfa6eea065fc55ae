/*
 * Keeps a text input field and a slider manager's slider in sync in both directions. Awake hooks
 * up the field's deselect and submit events and the slider's change event. It then fires the
 * change event once so the field shows the starting value. Slider changes rewrite the text with
 * the set number of decimals, and submitted text is parsed and written back to the slider.
 */
using UnityEngine;
using TMPro;

namespace Michsky.MUIP
{
    [RequireComponent(typeof(CustomInputField))]
    public class SliderInput : MonoBehaviour
    {
        [Header("Settings")]
        [Range(1, 10)]
        public int maxChar = 5;
        [Range(0, 4)]
        public int decimals = 1;

        [Header("Resources")]
        [SerializeField] private SliderManager sliderManager;

        CustomInputField inputField;
        TMP_InputField mainInputText;

        /// <summary>
        /// Uses fixed-point formatting, so 3.14159 with decimals 2 becomes "3.14". A decimals value
        /// outside 0 to 4 leaves the text unchanged.
        /// </summary>
        void OnlyFloats(float value)
        {
            if (decimals == 0)  { mainInputText.text = value.ToString("F0"); }
            else if (decimals == 1)  { mainInputText.text = value.ToString("F1"); }
            else if (decimals == 2) { mainInputText.text = value.ToString("F2"); }
            else if (decimals == 3) { mainInputText.text = value.ToString("F3"); }
            else if (decimals == 4) { mainInputText.text = value.ToString("F4"); }
        }

        void MinMaxChecker()
        {
            if (sliderManager.mainSlider.wholeNumbers == true)
            {
                // Text that does not parse is ignored, and the slider keeps its current value.
                if (!int.TryParse(mainInputText.text, out int intValue)) { return; }
                sliderManager.mainSlider.value = intValue;
            }
            else
            {
                if (!float.TryParse(mainInputText.text, out float floatValue)) { return; }
                sliderManager.mainSlider.value = floatValue;
            }

            // Runs after the assignment and clamps any value above the maximum back down to it.
            if (float.Parse(mainInputText.text) > sliderManager.mainSlider.maxValue) { sliderManager.mainSlider.value = sliderManager.mainSlider.maxValue; }
        }

        void Awake()
        {
            inputField = GetComponent<CustomInputField>();
            mainInputText = inputField.inputText;

            // Without a slider manager no listeners are attached, so the field never syncs.
            if (sliderManager == null) { Debug.LogWarning("'Slider Manager' is missing!"); return; }
            if (sliderManager.mainSlider.wholeNumbers == true) { mainInputText.contentType = TMP_InputField.ContentType.IntegerNumber; }

            mainInputText.characterLimit = maxChar;
            mainInputText.onDeselect.AddListener(delegate { OnlyFloats(sliderManager.mainSlider.value); });
            inputField.processSubmit = true;
            // Keeps the typed value in the field after submit.
            inputField.clearOnSubmit = false;
            inputField.onSubmit.AddListener(delegate { MinMaxChecker(); });
            sliderManager.mainSlider.onValueChanged.AddListener(delegate { OnlyFloats(sliderManager.mainSlider.value); });
            // Invoking the event here fills the field before any user change happens.
            sliderManager.mainSlider.onValueChanged.Invoke(sliderManager.mainSlider.value);
        }
    }
}
