/*
 * Switches a radial progress bar's Animator between filled and empty states each frame, based on
 * the sibling ProgressBar's percent, and copies the min label's text to the max label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    public class PBFilled : MonoBehaviour
    {
        [Header("Settings")]
        [Range(0, 100)]
        public int transitionAfter = 50;
        public Color minColor = new Color(0, 0, 0, 255);
        public Color maxColor = new Color(255, 255, 255, 255);

        [Header("Resources")]
        public TextMeshProUGUI minLabel;
        public TextMeshProUGUI maxLabel;

        ProgressBar pbScript;
        Animator pbAnimator;

        /// <summary>
        /// At exactly transitionAfter both Play calls run, so the later empty state is the one
        /// requested.
        /// </summary>
        void Update() {
            if (pbScript.currentPercent >= transitionAfter) {
                pbAnimator.Play("Radial PB Filled");
            }
            if (pbScript.currentPercent <= transitionAfter) {
                pbAnimator.Play("Radial PB Empty");
            }

            maxLabel.text = minLabel.text;
        }

        /// <summary>
        /// Caches the sibling components that Update reads and applies the label colours once.
        /// </summary>
        void Start() {
            pbScript = gameObject.GetComponent<ProgressBar>();
            pbAnimator = gameObject.GetComponent<Animator>();
            minLabel.color = minColor;
            maxLabel.color = maxColor;
        }
    }
}
