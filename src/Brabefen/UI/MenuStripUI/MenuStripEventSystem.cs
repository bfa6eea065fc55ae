/*
 * Builds one hidden drop-down menu for each configured MenuStripData entry at startup, then
 * positions, shows and closes those menus on request. On Awake it sets a static instance and, if
 * the data, theme, templates and canvas are all assigned, instantiates the menu template under the
 * canvas for each entry. Each copy is filled with items parsed from the entry's text, linked back
 * to the entry and deactivated. The ShowMenu overloads narrow a remembered or given RectTransform
 * down to a world position, then find the menu by key. MenuClick exposes a serializable event that
 * carries MenuStripItemData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Brabefen.UI.MenuStripUI
{
    public class MenuStripEventSystem : MonoBehaviour
    {
        [HideInInspector]
        public static MenuStripEventSystem instance;

        /// <summary>
        /// Filled in Awake with one element per menuData entry, in the same order; CloseAllMenu
        /// walks this list.
        /// </summary>
        [HideInInspector]
        public List<MenuStripUI> menuUIs = new List<MenuStripUI>();

        public RectTransform canvasTransform;

        [System.Serializable]
        public class MenuStripEvent : UnityEvent<MenuStripItemData> { }

        //--------------------------------------------------------//
        [Header("Make Menus")]
        public MenuStripTheme theme;
        public GameObject menuTemplate;
        public GameObject menuItemTemplate;

        public MenuStripData[] menuData;

        [SerializeField]
        private MenuStripEvent m_OnMenuClick = new MenuStripEvent();

        /// <summary>
        /// Anchor stored by SetMenuTransform for the one-argument ShowMenu; while it is null, that
        /// call does nothing.
        /// </summary>
        private RectTransform tempRectTransform;

        private void Awake()
        {
            // The singleton is assigned in Awake, before any Start, so the menu bar registers its
            // drop-downs whatever order the scripts start in.
            instance = this;

            MakeMenuStripUITest();
        }

        /// <summary>
        /// Returns without building anything if any required reference is missing or menuData is
        /// empty, which leaves menuUIs empty.
        /// </summary>
        private void MakeMenuStripUITest()
        {
            if (menuData == null)
            {
                return;
            }
            if (menuData.Length == 0)
            {
                return;
            }
            if (theme == null)
            {
                return;
            }
            if (menuTemplate == null)
            {
                return;
            }
            if (menuItemTemplate == null)
            {
                return;
            }
            if (canvasTransform == null)
            {
                return;
            }

            foreach (var item in menuData)
            {
                GameObject tempObj = Instantiate(menuTemplate, canvasTransform);
                MenuStripUI rightMenu = tempObj.GetComponent<MenuStripUI>();
                if (rightMenu != null)
                {
                    rightMenu.theme = theme;
                    rightMenu.menuTemplate = menuTemplate;
                    rightMenu.menuItemTemplate = menuItemTemplate;
                    rightMenu.canvasTransform = canvasTransform;
                    rightMenu.items = MenuStripParser.ParseMenuItemsFromCsvLines(item.itemText);
                }
                item.menuUI = rightMenu;
                // Every menu starts inactive and stays hidden until it is requested by key.
                tempObj.SetActive(false);
                menuUIs.Add(rightMenu);
            }
        }

        public void SetMenuTransform(RectTransform rt)
        {
            tempRectTransform = rt;
        }

        public void ShowMenu(string key)
        {
            ShowMenu(key, tempRectTransform);
        }

        public void ShowMenu(string key, RectTransform rt)
        {
            if (rt == null)
            {
                return;
            }

            Vector3 setPos = rt.position;
            // Drops the menu one anchor height below the anchor's position, e.g. y=500 with height
            // 30 gives y=470. Because rect.height is in local units, this offset matches world
            // units only at a scale of 1.
            setPos -= new Vector3(0, rt.rect.height, 0);

            ShowMenu(key, setPos);
        }

        public void ShowMenu(string key, Vector3 setPos)
        {
            // Only the first entry with a matching key is shown; an unknown key does nothing.
            foreach (var item in menuData)
            {
                if (item.key == key)
                {
                    item.menuUI.gameObject
                            .GetComponent<RectTransform>()
                            .position = setPos;

                    item.menuUI.ShowMenu();
                    return;
                }
            }
        }

        public void CloseAllMenu()
        {
            foreach (MenuStripUI item in menuUIs)
            {
                if (item.isClose == false)
                {
                    item.CloseMenu();
                }
            }
        }

        /// <summary>
        /// Listeners receive the clicked item's data; assigning through the setter replaces the
        /// whole event, including any listeners wired in the Inspector.
        /// </summary>
        public MenuStripEvent MenuClick
        {
            get { return m_OnMenuClick; }
            set { m_OnMenuClick = value; }
        }
    }
}
