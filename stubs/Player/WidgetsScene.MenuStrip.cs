// The widgets scene's menu strip (Brabefen MenuStripUI): a menu bar with File and Edit drop-downs (nested rows,
// separators, bold and disabled rows, shortcuts, icons from src/Resources/Icons) and a Help entry without one, a
// pop-up menu that RightPopMenu opens on a right-button hold, and GetMenuInfo showing the clicked row.
using Brabefen.UI.MenuStripUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class WidgetsScene
{
    /// <summary>
    /// Builds the menu strip from text: the bar and the event system share one theme and the same
    /// menu and item templates, and the pop-up's rows are registered on the event system under the
    /// key "context", which RightPopMenu's menuName repeats.
    /// </summary>
    const string FileMenu = "New\t\tCtrl+N,Icons/New_16x16\nOpen...,Ctrl+O,Icons/Open_20x20,split\nRecent\n\tfirst.txt\n\tOlder\n\t\tsecond.txt\n" +
                            "Save,Ctrl+S,Icons/icon_disk,bold\nPrint...,disable,split\nExit";
    const string EditMenu = "Undo,Ctrl+Z\nRedo,Ctrl+Shift+Z,split\nFind...,Ctrl+Alt+F\nUpload...,Icons/upload";
    const string PopMenu = "Cut,Ctrl+X\nCopy,Ctrl+C\nPaste,Ctrl+V,disable,split\nSelect\n\tAll,Ctrl+A\n\tNone";

    static partial void MenuStrip(SceneBuilder scene)
    {
        var theme = ScriptableObject.CreateInstance<MenuStripTheme>();
        var menuTemplate = scene.Asset(scene.Add("Templates/menuTemplate", typeof(RectTransform), typeof(MenuStripUI)));
        var menuItemTemplate = scene.Asset(scene.Add("Templates/menuItemTemplate", typeof(RectTransform)));

        var bar = scene.Add("UI/MenuBar", typeof(Image), typeof(MenuBarUI)).GetComponent<MenuBarUI>();
        bar.theme = theme;
        bar.menuTemplate = menuTemplate;
        bar.menuItemTemplate = menuItemTemplate;
        bar.background = bar.GetComponent<Image>();
        bar.menuBarItemTemplate = scene.Asset(scene.Add("Templates/menuBarItemTemplate", typeof(TextMeshProUGUI), typeof(MenuBarItemUI)));
        bar.menuBarData = new[]
        {
            new MenuBarData { name = "File", key = "File", itemText = FileMenu, itemData = { new MenuStripItemData { name = "File" } } },
            new MenuBarData { name = "Edit", key = "Edit", itemText = EditMenu, itemData = { new MenuStripItemData { name = "Edit" } } },
            new MenuBarData { name = "Help", key = "Help", itemText = "" },
        };

        var events = scene.Add("MenuStripEventSystem", typeof(MenuStripEventSystem), typeof(GetMenuInfo));
        var system = events.GetComponent<MenuStripEventSystem>();
        system.theme = theme;
        system.menuTemplate = menuTemplate;
        system.menuItemTemplate = menuItemTemplate;
        system.menuData = new[] { new MenuStripData { key = "context", itemText = PopMenu } };
        system.MenuClick.AddListener(events.GetComponent<GetMenuInfo>().GetMenuClickInfo);
        scene.Add("UI/RightPopMenu", typeof(RightPopMenu)).GetComponent<RightPopMenu>().menuName = "context";
    }
}
