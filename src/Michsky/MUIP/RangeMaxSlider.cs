/*
 * Handles the upper thumb of a two-thumb range slider whose slider value runs inverted. realValue
 * maps it back as maxValue − value + minValue and shows it in the label. Set finds the sibling
 * "Min Slider" on first use and refuses values at or below the min slider's value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.MUIP
{
    public class RangeMaxSlider : Slider
    {
        // Resources
        public RangeMinSlider minSlider;
        public TextMeshProUGUI label;

        // Settings
        public string numberFormat;

        // Values
        public float realValue;

        bool startCheck = false;

        public void Refresh(float value)
        {
            Set(value, false);
        }

        // Start is called before the first frame update
        protected override void Start()
        {
            realValue = maxValue;
            base.Start();
        }

        protected override void Set(float value, bool notify = true)
        {
            // Make sure the other slider is set
            if (minSlider == null)
                minSlider = transform.parent.Find("Min Slider").GetComponent<RangeMinSlider>();

            // The first Set call shows maxValue, whatever value is passed in.
            if (startCheck == false)
            {
                realValue = maxValue;
                startCheck = true;
            }

            else
                realValue = (maxValue - value) + minValue;

            if (wholeNumbers == true)
                realValue = Mathf.Round(realValue);

            // With min 0, max 10 and value 3, realValue is 7. If the min slider sits at 7, the
            // change is dropped and base.Set never runs.
            if (realValue <= minSlider.value)
            { realValue = (maxValue - this.value) + minValue; return; }

            if (label != null)
                label.text = realValue.ToString(numberFormat);

            base.Set(value, notify);
        }
    }
}
