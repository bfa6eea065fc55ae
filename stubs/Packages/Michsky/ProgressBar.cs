// Stand-in for the Michsky Modern UI Pack's ProgressBar, written from what its caller uses (PBFilled reads
// currentPercent): a bar filled to a percent, shown in its fill image and its label. ChangeValue is how the bar is
// set (the call a scene's control or script makes).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    public class ProgressBar : MonoBehaviour
    {
        [Range(0, 100)] public float currentPercent;
        public Image loadingBar;
        public TextMeshProUGUI textPercent;

        public void ChangeValue(float newValue)
        {
            currentPercent = Mathf.Clamp(newValue, 0, 100);
            loadingBar.fillAmount = currentPercent / 100;
            textPercent.text = Mathf.RoundToInt(currentPercent) + "%";
        }
    }
}
