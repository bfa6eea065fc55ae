/*
 * Builds a menu bar at startup and lays out its entries once their sizes are known. Start applies
 * the theme background and creates, for each MenuBarData entry, a bar item linked back to this
 * bar. Entries with item data also get a hidden MenuStripUI dropdown, filled by parsing the
 * entry's itemText and registered with the shared event system. Update then retries the layout
 * each frame until it succeeds once. CloseAllMenu closes every dropdown that was created.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Brabefen.UI.MenuStripUI
{
    
    public class MenuBarUI : MonoBehaviour
    {
        public RectTransform canvasTransform; //父节点，Canvas
        public MenuStripTheme theme;    //用于创建菜单的静态风格资源

        [Header("Template")]
        public GameObject menuTemplate;
        public GameObject menuItemTemplate;
        public GameObject menuBarItemTemplate;

        [Header("Binding")]
        public Image background;
        public RectTransform content;

        public MenuBarData[] menuBarData;
        public float textSpace = 12;
        public bool isOrderBarItem;

        RectTransform rect;

        /// <summary>
        /// Retried every frame because newly instantiated items can report zero width at first;
        /// once isOrderBarItem is true this does nothing.
        /// </summary>
        private void Update()
        {
            arrangeBarItem();
        }

        public void Start()
        {
            rect = GetComponent<RectTransform>();
            background.color = theme.menuBarBackground;
            initMenuBarData();
        }

        public void CloseAllMenu()                      //全部关闭
        {
            foreach (MenuBarData mbd in menuBarData)
            {
                if (mbd.menuStripUI != null)
                {
                    mbd.menuStripUI.CloseMenu();
                }
            }
        }

        /// <summary>
        /// Places items left to right, x starting at minus half the bar width, with textSpace
        /// before each. Example: textSpace 12, widths 40 and 60 give offsets 12 and 12+40+12=64.
        /// </summary>
        private void arrangeBarItem()                   //默认浮动
        {
            if (isOrderBarItem) return;

            float itemsumWidth = textSpace;
            for (int i = 0; menuBarData.Length > i; i++)
            {
                RectTransform mbUIRect = menuBarData[i].menuBarUI.GetComponent<RectTransform>();
                // Any zero-width item ends the pass without setting the flag, so layout runs again
                // next frame.
                if (mbUIRect.rect.width <= 0)
                {
                    return;
                }
                menuBarData[i].menuBarUI.transform.localPosition = new Vector3(rect.rect.width / -2f + itemsumWidth, rect.rect.height - mbUIRect.rect.height / 2f, 0f);
                itemsumWidth += mbUIRect.rect.width + textSpace;
            }
            isOrderBarItem = true;
        }

        private void initMenuBarData()
        {
            foreach (MenuBarData mbd in menuBarData)
            {
                GameObject go = Instantiate(menuBarItemTemplate, content);
                TextMeshProUGUI mbText = go.GetComponent<TextMeshProUGUI>();
                MenuBarItemUI mbUI = go.GetComponent<MenuBarItemUI>();

                mbUI.menuBarData = mbd;
                mbUI.theme = theme;
                mbUI.menuBarUI = this;
                // arrangeBarItem reads this object, so it must be set in Start before the first
                // Update.
                mbd.menuBarUI = go;

                if (mbText != null)
                {
                    mbText.text = mbd.name;
                    mbText.color = theme.menuBarTextColor;
                }

                if (mbd.itemData != null && mbd.itemData.Count > 0)
                {
                    GameObject menuStrip = Instantiate(menuTemplate, canvasTransform);
                    MenuStripUI manager = menuStrip.GetComponent<MenuStripUI>();

                    if (manager != null)
                    {
                        manager.theme = theme;
                        manager.menuTemplate = menuTemplate;
                        manager.menuItemTemplate = menuItemTemplate;
                        manager.canvasTransform = canvasTransform;
                        manager.items = MenuStripParser.ParseMenuItemsFromCsvLines(mbd.itemText);
                    }

                    // Stays null for entries without item data; CloseAllMenu skips those.
                    mbd.menuStripUI = manager;

                    menuStrip.SetActive(false);
                    if (MenuStripEventSystem.instance != null)
                    {
                        MenuStripEventSystem.instance.menuUIs.Add(manager);
                    }
                }
            }
        }
    }
}
