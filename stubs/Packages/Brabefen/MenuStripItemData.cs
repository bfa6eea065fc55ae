// Stand-in for the Brabefen MenuStripUI pack's MenuStripItemData (the pack's other scripts are in
// src/Brabefen/UI/MenuStripUI), written from what its callers use: one menu row as MenuStripParser makes it from a
// line of menu text (name, tab depth, separator/bold/disabled flags, shortcut, icon, nested rows).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brabefen.UI.MenuStripUI
{
    [Serializable]
    public class MenuStripItemData
    {
        /// <summary>The modifier part of a row's shortcut ("Ctrl+Alt+X" = Ctrl_Alt with letter "X").</summary>
        public enum ShortcutModifier { None, Ctrl, Alt, Shift, Ctrl_Alt, Ctrl_Shift }

        /// <summary>The row text (also the name of the row's GameObject and what the click event hands on).</summary>
        public string name = "";
        /// <summary>Depth in the menu tree (leading tabs of the line).</summary>
        public int level;
        /// <summary>A separator line follows this row.</summary>
        public bool isSplit;
        public bool isBold;
        /// <summary>Shown greyed out; it neither opens nor raises the click event.</summary>
        public bool isDisable;
        public ShortcutModifier shortcutKey;
        public string shortcutLetter = "";
        public Sprite icon;
        /// <summary>The rows of the menu that opens beside this one.</summary>
        public List<MenuStripItemData> childItems = new List<MenuStripItemData>();

        /// <summary>The shortcut as shown at the right of the row ("Ctrl+Shift+S"), "" when there is none.</summary>
        public string ShortcutText
        {
            get
            {
                if (shortcutKey == ShortcutModifier.None || string.IsNullOrEmpty(shortcutLetter)) return "";
                return shortcutKey.ToString().Replace("_", "+") + "+" + shortcutLetter;
            }
        }

        public override string ToString() => name;
    }
}
