/*
 * Top-level menu bar entry that opens its dropdown on press and, once a click has switched the bar
 * into an open mode, opens each entry's dropdown on hover alone. Two static flags shared by every
 * entry hold that mode and whether the pointer is over any entry, and Update uses them to close
 * all dropdowns on a click.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brabefen.UI.MenuStripUI
{
    public class MenuBarItemUI : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public MenuBarData menuBarData;
        public MenuStripTheme theme;
        public MenuBarUI menuBarUI;

        RectTransform rectTransform;
        TextMeshProUGUI textMeshProUGUI;
        public static bool clickedMenuActive;
        public static bool hoveringOnMenu;

        void Start()
        {
            // Both components must be on this same GameObject.
            rectTransform = GetComponent<RectTransform>();
            textMeshProUGUI = GetComponent<TextMeshProUGUI>();
        }

        void Update()
        {
            if (Input.GetMouseButtonDown(0) && clickedMenuActive)
            {
                // The mode ends only when the click lands off every entry.
                if (!hoveringOnMenu)
                {
                    clickedMenuActive = false;
                }
                MenuStripEventSystem.instance.CloseAllMenu();
            }
        }

        //for menu strip
        private void ShowMenuStrip()
        {
            if (menuBarData != null && menuBarData.menuStripUI != null)
            {
                // Places the dropdown one entry-height below this entry, e.g. 30 tall at y=500
                // gives y=470.
                menuBarData.menuStripUI.GetComponent<RectTransform>().position = rectTransform.position - new Vector3(0, rectTransform.rect.height, 0);
                menuBarData.menuStripUI.ShowMenu();
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (MenuStripEventSystem.instance != null)
            {
                MenuStripEventSystem.instance.CloseAllMenu();
            }
            if (menuBarUI != null)
            {
                menuBarUI.CloseAllMenu();
            }
            // Hover opens the dropdown only while the open mode is on.
            if (clickedMenuActive)
            {
                ShowMenuStrip();
            }
            textMeshProUGUI.color = theme.menuBarSelectedTextColor;
            hoveringOnMenu = true;
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            ShowMenuStrip();
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // The first click turns the mode on, since the press already showed the strip; a
            // second click turns it off and closes all menus.
            clickedMenuActive = !clickedMenuActive;
            if (!clickedMenuActive)
            {
                MenuStripEventSystem.instance.CloseAllMenu();
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            textMeshProUGUI.color = theme.menuBarTextColor;
            hoveringOnMenu = false;
        }
    }
}
