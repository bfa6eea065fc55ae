// Stand-in for the Brabefen MenuStripUI pack's MenuStripData, written from what its callers use
// (MenuStripEventSystem): one pop-up menu of the scene: the key it is opened by, its menu text (parsed by
// MenuStripParser) and the menu built from it.
using System;
using UnityEngine;

namespace Brabefen.UI.MenuStripUI
{
    [Serializable]
    public class MenuStripData
    {
        /// <summary>The name MenuStripEventSystem.ShowMenu(key, …) and RightPopMenu.menuName open this menu by.</summary>
        public string key = "";
        /// <summary>One row a line: leading tabs nest, then comma-separated flags (split, bold, disable), a shortcut or an icon path.</summary>
        [Multiline(20)]
        public string itemText = "";
        /// <summary>The menu built from itemText (set at runtime).</summary>
        [HideInInspector]
        public MenuStripUI menuUI;
    }
}
