// Stand-in for the Brabefen MenuStripUI pack's MenuStripTheme, written from what its callers use: the style asset
// shared by the menu bar (MenuBarUI, MenuBarItemUI) and the menus (MenuStripUI). Colours and sizes are data here.
using UnityEngine;

namespace Brabefen.UI.MenuStripUI
{
    [CreateAssetMenu(fileName = "MenuStripTheme", menuName = "MenuStripUI/Theme")]
    public class MenuStripTheme : ScriptableObject
    {
        [Header("Menu bar")]
        public Color menuBarBackground = new Color(0.94f, 0.94f, 0.94f, 1f);
        public Color menuBarTextColor = new Color(0.1f, 0.1f, 0.1f, 1f);
        public Color menuBarSelectedTextColor = new Color(0f, 0.47f, 0.84f, 1f);

        [Header("Menus")]
        public Color menuBackground = new Color(0.98f, 0.98f, 0.98f, 1f);
        public Color itemTextColor = new Color(0.1f, 0.1f, 0.1f, 1f);
        public Color itemHoverBackground = new Color(0.8f, 0.9f, 1f, 1f);
        public Color itemDisabledTextColor = new Color(0.6f, 0.6f, 0.6f, 1f);
        public Color separatorColor = new Color(0.8f, 0.8f, 0.8f, 1f);
        public float menuWidth = 260f;
        public float itemHeight = 24f;
        public float separatorHeight = 7f;
        public float fontSize = 14f;
    }
}
