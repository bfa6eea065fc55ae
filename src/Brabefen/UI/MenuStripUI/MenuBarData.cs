/*
 * Serializable record for one menu bar, holding inspector-edited text, object references hidden
 * from the inspector, and a list of item data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Brabefen.UI.MenuStripUI
{
    [System.Serializable]
    public class MenuBarData
    {
        public string name;
        public string key;
        [Multiline(20)]
        public string itemText;
        /// <summary>
        /// Public, so Unity still serializes these references, but they are hidden from the
        /// inspector.
        /// </summary>
        [HideInInspector]
        public MenuStripUI menuStripUI;
        [HideInInspector]
        public GameObject menuBarUI;
        public List<MenuStripItemData> itemData = new List<MenuStripItemData>();
    }
}
