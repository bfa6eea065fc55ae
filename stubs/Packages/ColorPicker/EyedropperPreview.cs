// Stand-in for the colour picker pack's EyedropperPreview (the pack's other scripts are in src/ColorPickerUtil),
// written from what Eyedropper uses: the image that shows the magnified pixels around the pointer, and how many
// pixels it shows on each side of the centre (the sampled square is 2 * resolution + 1 wide).
using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
    public class EyedropperPreview : MonoBehaviour
    {
        /// <summary>Pixels shown on each side of the centre pixel.</summary>
        public int resolution = 5;
        /// <summary>Shows the sampled square (Eyedropper sets its texture; point-filtered, so the pixels show as blocks).</summary>
        public RawImage image;
    }
}
