// Stand-in for the Brabefen MenuStripUI pack's MenuStripUI (the pack's other scripts are in
// src/Brabefen/UI/MenuStripUI), written from what its callers use (MenuBarUI, MenuBarItemUI, MenuStripEventSystem):
// one drop-down or pop-up menu. ShowMenu builds a row for each of `items` from menuItemTemplate — a GameObject named
// by the row text, with the text, the shortcut, the icon and an arrow for nested rows, a separator after a "split"
// row, bold and disabled rows styled from the theme — and shows the menu; CloseMenu closes it with its open nested
// menus and drops the rows. Hovering a row opens its nested menu beside it (built from menuTemplate); clicking a row
// without nested rows closes every menu and raises MenuStripEventSystem's MenuClick with the row's data.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brabefen.UI.MenuStripUI
{
    public class MenuStripUI : MonoBehaviour
    {
        public MenuStripTheme theme;
        /// <summary>The menu object nested menus are made from (it carries a MenuStripUI).</summary>
        public GameObject menuTemplate;
        /// <summary>The row object rows are made from (missing parts are added).</summary>
        public GameObject menuItemTemplate;
        /// <summary>Where nested menus are placed (drawn over everything else).</summary>
        public RectTransform canvasTransform;
        public List<MenuStripItemData> items = new List<MenuStripItemData>();
        /// <summary>True while the menu is hidden.</summary>
        [HideInInspector]
        public bool isClose = true;

        /// <summary>The menu this one opened from (null for a top menu).</summary>
        [System.NonSerialized] public MenuStripUI parentMenu;

        readonly List<GameObject> rows = new List<GameObject>();
        List<MenuStripItemData> builtItems;
        MenuStripUI openSubMenu;
        MenuStripItemUI openSubMenuRow;
        MenuStripTheme defaultTheme;

        internal MenuStripTheme Theme
        {
            get
            {
                if (theme != null) return theme;
                if (defaultTheme == null) defaultTheme = ScriptableObject.CreateInstance<MenuStripTheme>();
                return defaultTheme;
            }
        }

        /// <summary>Shows the menu at its current position, building its rows when they are not built for `items`.</summary>
        public void ShowMenu()
        {
            if (!isClose && builtItems == items && rows.Count > 0)
            {
                transform.SetAsLastSibling();
                return;
            }
            BuildRows();
            gameObject.SetActive(true);
            transform.SetAsLastSibling();
            isClose = false;
        }

        /// <summary>Hides the menu and its open nested menus; the rows go with it.</summary>
        public void CloseMenu()
        {
            CloseSubMenu();
            ClearRows();
            isClose = true;
            gameObject.SetActive(false);
        }

        void ClearRows()
        {
            foreach (var row in rows)
                if (row != null) { row.SetActive(false); Destroy(row); }
            rows.Clear();
            builtItems = null;
        }

        void BuildRows()
        {
            CloseSubMenu();
            ClearRows();
            var t = Theme;
            var rect = GetComponent<RectTransform>();
            if (rect != null) { rect.pivot = new Vector2(0f, 1f); }
            var background = GetComponent<Image>();
            if (background != null) background.color = t.menuBackground;

            float y = 0f;
            if (items != null)
                foreach (var item in items)
                {
                    if (item == null) continue;
                    GameObject row = menuItemTemplate != null ? Instantiate(menuItemTemplate, transform) : new GameObject("", typeof(RectTransform));
                    if (menuItemTemplate == null) row.transform.SetParent(transform, false);
                    row.name = item.name;
                    row.SetActive(true);
                    Place(row, y, t.menuWidth, t.itemHeight);
                    y += t.itemHeight;
                    var ui = row.GetComponent<MenuStripItemUI>() ?? row.AddComponent<MenuStripItemUI>();
                    ui.Setup(this, item);
                    rows.Add(row);

                    if (item.isSplit)
                    {
                        var line = new GameObject("Separator", typeof(RectTransform), typeof(Image));
                        line.transform.SetParent(transform, false);
                        Place(line, y, t.menuWidth, t.separatorHeight);
                        line.GetComponent<Image>().color = t.separatorColor;
                        line.GetComponent<Image>().raycastTarget = false;
                        y += t.separatorHeight;
                        rows.Add(line);
                    }
                }
            if (rect != null) rect.sizeDelta = new Vector2(t.menuWidth, y);
            builtItems = items;
        }

        static void Place(GameObject go, float top, float width, float height)
        {
            var rt = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            rt.anchorMin = rt.anchorMax = new Vector2(0f, 1f);
            rt.pivot = new Vector2(0f, 1f);
            rt.sizeDelta = new Vector2(width, height);
            rt.localPosition = new Vector3(0f, -top, 0f);
        }

        // ---- rows ----

        /// <summary>The pointer entered a row: other nested menus close, the row's own opens.</summary>
        internal void RowEntered(MenuStripItemUI row)
        {
            if (openSubMenuRow != row) CloseSubMenu();
            if (!row.data.isDisable && row.data.childItems != null && row.data.childItems.Count > 0) OpenSubMenu(row);
        }

        /// <summary>A left press on a row: a row with nested rows opens them; any other row closes every menu and raises the click event.</summary>
        internal void RowClicked(MenuStripItemUI row)
        {
            var item = row.data;
            if (item.isDisable) return;
            if (item.childItems != null && item.childItems.Count > 0) { OpenSubMenu(row); return; }

            var root = this;
            while (root.parentMenu != null) root = root.parentMenu;
            var events = MenuStripEventSystem.instance;
            if (events != null) events.CloseAllMenu();
            if (!root.isClose) root.CloseMenu();
            MenuBarItemUI.clickedMenuActive = false;
            if (events != null) events.MenuClick.Invoke(item);
            else Debug.LogWarning("MenuStripUI: no MenuStripEventSystem in the scene for the click on " + item.name);
        }

        internal bool IsSubMenuOpenFor(MenuStripItemUI row) => openSubMenuRow == row && openSubMenu != null && !openSubMenu.isClose;

        void OpenSubMenu(MenuStripItemUI row)
        {
            if (IsSubMenuOpenFor(row)) return;
            CloseSubMenu();
            GameObject go = menuTemplate != null ? Instantiate(menuTemplate, canvasTransform != null ? (Transform)canvasTransform : transform.parent)
                                                 : new GameObject("Menu", typeof(RectTransform), typeof(Image));
            if (menuTemplate == null) go.transform.SetParent(canvasTransform != null ? (Transform)canvasTransform : transform.parent, false);
            var sub = go.GetComponent<MenuStripUI>() ?? go.AddComponent<MenuStripUI>();
            sub.theme = theme;
            sub.menuTemplate = menuTemplate;
            sub.menuItemTemplate = menuItemTemplate;
            sub.canvasTransform = canvasTransform;
            sub.items = row.data.childItems;
            sub.parentMenu = this;
            sub.isClose = true;
            go.name = row.data.name + " menu";
            var rowRect = row.GetComponent<RectTransform>();
            float width = rowRect != null ? rowRect.sizeDelta.x : Theme.menuWidth;
            go.transform.position = row.transform.position + new Vector3(width, 0f, 0f);
            openSubMenu = sub;
            openSubMenuRow = row;
            sub.ShowMenu();
            row.Highlight(true);
        }

        void CloseSubMenu()
        {
            if (openSubMenu != null)
            {
                openSubMenu.CloseMenu();
                Destroy(openSubMenu.gameObject);
            }
            var row = openSubMenuRow;
            openSubMenu = null;
            openSubMenuRow = null;
            if (row != null) row.Highlight(false);
        }

        void OnDestroy()
        {
            if (openSubMenu != null) Destroy(openSubMenu.gameObject);
        }
    }

    /// <summary>
    /// One row of a MenuStripUI (the pack's row behaviour): shows the item and hands the pointer's enter, leave and
    /// click on to its menu.
    /// </summary>
    public class MenuStripItemUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        [System.NonSerialized] public MenuStripItemData data;
        [System.NonSerialized] public MenuStripUI menu;

        Image background;
        TMP_Text label;
        TMP_Text shortcut;
        TMP_Text arrow;
        Image icon;

        internal void Setup(MenuStripUI owner, MenuStripItemData item)
        {
            menu = owner;
            data = item;
            var t = owner.Theme;

            background = GetComponent<Image>();
            if (background == null && GetComponent<Graphic>() == null) background = gameObject.AddComponent<Image>();
            // The label: a "Text" child, else a text on the row itself, else a "Text" child made here.
            label = transform.Find("Text")?.GetComponent<TMP_Text>() ?? GetComponent<TMP_Text>() ?? Part<TextMeshProUGUI>("Text");
            shortcut = Part<TextMeshProUGUI>("Shortcut");
            arrow = Part<TextMeshProUGUI>("Arrow");
            icon = Part<Image>("Icon");

            label.text = item.name;
            label.fontSize = t.fontSize;
            label.fontStyle = item.isBold ? FontStyles.Bold : FontStyles.Normal;
            label.color = item.isDisable ? t.itemDisabledTextColor : t.itemTextColor;

            shortcut.text = item.ShortcutText;
            shortcut.fontSize = t.fontSize;
            shortcut.alignment = TextAlignmentOptions.Right;
            shortcut.color = label.color;
            shortcut.gameObject.SetActive(shortcut.text.Length > 0);

            bool nested = item.childItems != null && item.childItems.Count > 0;
            arrow.text = ">";
            arrow.color = label.color;
            arrow.alignment = TextAlignmentOptions.Right;
            arrow.gameObject.SetActive(nested);

            icon.sprite = item.icon;
            icon.color = item.isDisable ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
            icon.gameObject.SetActive(item.icon != null);

            Highlight(false);
        }

        /// <summary>The child of that name with that component, made when the template lacks it.</summary>
        T Part<T>(string childName) where T : Component
        {
            var child = transform.Find(childName);
            if (child == null)
            {
                var go = new GameObject(childName, typeof(RectTransform));
                go.transform.SetParent(transform, false);
                child = go.transform;
            }
            return child.GetComponent<T>() ?? child.gameObject.AddComponent<T>();
        }

        internal void Highlight(bool on)
        {
            if (background == null || menu == null) return;
            var t = menu.Theme;
            background.color = on && !data.isDisable ? t.itemHoverBackground : new Color(t.menuBackground.r, t.menuBackground.g, t.menuBackground.b, 0f);
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (menu == null) return;
            Highlight(true);
            menu.RowEntered(this);
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (menu == null) return;
            // A row whose nested menu is open stays marked while the pointer moves into that menu.
            if (!menu.IsSubMenuOpenFor(this)) Highlight(false);
        }

        // A row acts on the press: MenuBarItemUI closes every open menu on a mouse press, before the release
        // that would make it a click.
        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (menu == null || eventData.button != PointerEventData.InputButton.Left) return;
            menu.RowClicked(this);
        }
    }
}
