/*
 * Lower handle of a two-slider range: it rounds values when whole numbers are on, refuses any that
 * reach the paired max handle, and shows accepted ones in an optional label.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace Michsky.MUIP
{
    public class RangeMinSlider : Slider
    {
        [HeaderAttribute("RESOURCES")]
        public RangeMaxSlider maxSlider;
        public TextMeshProUGUI label;
        public string numberFormat;               

        public void Refresh(float value) { Set(value, false); }

        protected override void Set(float value, bool sendCallback)
        {
            if (maxSlider == null)
                maxSlider = transform.parent.Find("Max Slider").GetComponent<RangeMaxSlider>();

            float alteredValue = value;

            if (wholeNumbers)
                alteredValue = Mathf.Round(alteredValue);

            // For example, with the max handle at 5, a value of 5 or more is refused, unless the
            // max handle sits at its own minimum.
            if (alteredValue >= maxSlider.realValue && maxSlider.realValue != maxSlider.minValue)
                return;

            if (label != null)
                label.text = alteredValue.ToString(numberFormat);

            base.Set(value, sendCallback);
        }
    }
}
