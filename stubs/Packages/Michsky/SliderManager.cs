// Stand-in for the Michsky Modern UI Pack's SliderManager, written from what its caller uses (SliderInput): the
// slider it manages.
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    public class SliderManager : MonoBehaviour
    {
        public Slider mainSlider;
    }
}
