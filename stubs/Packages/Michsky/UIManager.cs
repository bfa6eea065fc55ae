// Stand-in for the Michsky Modern UI Pack's UIManager asset (the pack's theme), written from what its caller uses
// (UIManagerHSelector): the horizontal selector's colours and font, and whether themed elements keep following the
// asset. Loaded from Resources as "MUIP Manager" (src/Resources/MUIP Manager.json holds its fields).
using TMPro;
using UnityEngine;

namespace Michsky.MUIP
{
    public class UIManager : ScriptableObject
    {
        public bool enableDynamicUpdate;

        // Horizontal selector
        public Color selectorColor;
        public Color selectorHighlightedColor;
        public TMP_FontAsset selectorFont;
    }
}
