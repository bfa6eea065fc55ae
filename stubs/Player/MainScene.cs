// The main scene, written as code (no Unity scene or prefab files): its objects and components, and the links
// that the scene loader's fill rule cannot know. Every other serialized field is filled by that rule.
using System.Linq;
using System.Reflection;
using Brabefen.UI.MenuStripUI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MainScene
{
    /// <summary>The menus next to File, named exactly as MenuHandler.GetMenuClickInfoFile's cases.</summary>
    const string ToolsMenu = "Android Debug Bridge (ADB)...\nimmerConverter for 3D Canon...";
    const string HelpMenu = "Report a bug...\nAbout immerGenerator...";

    /// <summary>Pop-ups, dialogs, messages and marks that the scene holds hidden until the program shows them.</summary>
    static readonly string[] hiddenAtStart = {
        "aboutScreen", "reportBugScreen", "dualFisheyeScreen", "fileNotFoundScreen", "importWarningScreen", "exportScreen",
        "sendGalleryDialogue", "newVersionPopUp", "saveBeforeClosingDialogue", "saveBeforeClosingProjectDialogue",
        "saveBeforeDragOpenOtherProjectDialogue", "saveBeforeNewProjectDialogue", "saveBeforeOpenLastProjectDialogue",
        "saveBeforeOpenOtherProjectDialogue", "secondScreen", "acceptTermsMessage", "emailErrorMessage", "errorMessage",
        "incompleteSubmissionMessage", "successMessage", "dropboxFolderWarning",
        "exportSummaryIcon", "exportToDropboxIcon", "exportToProjectIcon", "noteForSavingTheProject",
        "captureDateAscCheck", "captureDateDescCheck", "dateAscCheck", "dateDescCheck", "nameAscCheck", "nameDescCheck" };

    public static void Build(SceneBuilder scene)
    {
        foreach (var name in hiddenAtStart)
            scene.Add("UI/" + name).SetActive(false);
        scene.Add("Managers", typeof(Startup), typeof(GlobalConfig), typeof(WindowsManager), typeof(GlobalAudioSource));
        // The settings' user name is a field of its own, apart from the panel's item name of the same field name.
        scene.Get<GlobalConfig>().nameInputField = scene.Add("UI/Settings/userNameInputField", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        Menus(scene);
        Dialogs(scene);
        var debugLog = scene.Add("UI/DebugLog", typeof(TextMeshProUGUI), typeof(DebugLogToScreen));
        scene.Add("Support", typeof(Screenshotter), typeof(SupportEmailChecker)).GetComponent<Screenshotter>().debugTextGameObject = debugLog;

        // The timeline: its content holds the thumbnails and sorts them.
        var content = scene.Add("UI/timelineContent", typeof(ThumbnailSorter), typeof(HorizontalLayoutGroup), typeof(ContentSizeFitter));
        content.GetComponent<HorizontalLayoutGroup>().spacing = 10;
        content.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
        var timeline = scene.Add("UI/Timeline", typeof(ScrollRect)).GetComponent<ScrollRect>();
        timeline.content = (RectTransform)content.transform;
        timeline.horizontalScrollbar = scene.Add("UI/timelineScroll", typeof(Scrollbar)).GetComponent<Scrollbar>();
        // The arrows beside the timeline and the edges that scroll it while thumbnails are dragged.
        var arrows = scene.Add("UI/Timeline/Arrows", typeof(SliderArrowButton), typeof(ScrollableListController));
        arrows.GetComponent<SliderArrowButton>().slider = arrows.GetComponent<ScrollableListController>().slider = timeline.horizontalScrollbar;
        arrows.GetComponent<SliderArrowButton>().itemScrollRect = arrows.GetComponent<ScrollableListController>().scrollrect = timeline;
        OnClick(scene, "UI/Timeline/Arrows/Left", arrows.GetComponent<SliderArrowButton>().DecrementSlider);
        OnClick(scene, "UI/Timeline/Arrows/Right", arrows.GetComponent<SliderArrowButton>().IncrementSlider);
        var edges = arrows.GetComponent<ScrollableListController>();
        edges.incrementValue = 300; // pixels a second
        foreach (var (edge, x, move) in new (string, float, UnityAction)[] { ("LeftEdge", -20, edges.MoveLeft), ("RightEdge", 1220, edges.MoveRight) })
        {
            var area = scene.Add("UI/Timeline/" + edge, typeof(Image));
            (area.transform.position, ((RectTransform)area.transform).sizeDelta) = (new Vector3(x, 0), new Vector2(40, 120));
            Trigger(area, EventTriggerType.PointerEnter, _ => move());
            Trigger(area, EventTriggerType.PointerExit, _ => edges.StopMoving());
        }
        scene.Add("UI/ExportButton", typeof(Button), typeof(ExportButton));
        Thumbnail(scene);
        // The timeline's buttons: close inactive or all items, sort (ascending, descending; the checkmarks show the order), select all.
        var selection = scene.Get<SelectionManager>();
        OnClick(scene, "UI/closeInactiveImages", selection.CloseInactiveImages);
        OnClick(scene, "UI/closeAllImages", selection.CloseAllImages);
        var sorter = scene.Get<ThumbnailSorter>();
        foreach (var (name, sort) in new (string, UnityAction<bool>)[] { ("name", sorter.SortName), ("date", sorter.SortByDate), ("captureDate", sorter.SortByCaptureDate) })
        {
            OnClick(scene, "UI/" + name + "AscButton", () => sort(true));
            OnClick(scene, "UI/" + name + "DescButton", () => sort(false));
        }
        OnClick(scene, "UI/selectAllButton", sorter.SelectAllChildrenThumbnails);
        // The panel's Activate/Deactivate button (its label is ThumbnailButtons.activateAndDeactivateButton) acts on the current item.
        OnClick(scene, "UI/activateAndDeactivateButton", () =>
        {
            if (LocalGallery.currentImageDrariTec) LocalGallery.currentImageDrariTec.GetComponent<ThumbnailButtons>().ActivateAndDeactivateImage();
        });
        foreach (var path in new[] { "Resolution/Number", "Status/Text" })
            scene.Add("UI/hoverPanel/" + path, typeof(TextMeshProUGUI));
        foreach (var path in new[] { "Status/Light", "Effects/GPS/Icon", "Effects/Special effect/Icon", "Effects/Audio Background/Icon", "Effects/Audio Voiceover/Icon", "Effects/Time and date/Icon" })
            scene.Add("UI/hoverPanel/" + path, typeof(Image));

        // The property panel: the Dropbox export shows its status.
        scene.Add("UI/exportToDropboxStatus/Light", typeof(Image));
        scene.Add("UI/exportToDropboxStatus/Text", typeof(TextMeshProUGUI));

        // The parts of the scene kept in the other MainScene.*.cs files.
        Panel(scene);
        FieldHelpers(scene);
        Audio(scene);
        Exports(scene);
        Online(scene);
    }

    static partial void Panel(SceneBuilder scene);
    static partial void FieldHelpers(SceneBuilder scene);
    static partial void Audio(SceneBuilder scene);
    static partial void Exports(SceneBuilder scene);
    static partial void Online(SceneBuilder scene);

    /// <summary>
    /// The timeline thumbnail that LocalGallery clones: state images, the picture, the drop indicators at
    /// child indices 9 and 10 and the hover area at 11. A drag draws the selected thumbnails on top and holds the scroll
    /// rect (ScrollRectToggler on the thumbnail, among the siblings it walks). It waits inactive in the scene.
    /// </summary>
    static void Thumbnail(SceneBuilder scene)
    {
        var thumb = scene.Add("Templates/Thumbnail", typeof(Button), typeof(ImageDrariTec), typeof(ImageSelector), typeof(ThumbnailButtons), typeof(RightSideHoverButtons));
        foreach (var state in new[] { "Selected", "Normal", "Disabled", "Highlighted", "Light icon" })
            scene.Add("Templates/Thumbnail/" + state, typeof(Image)).GetComponent<Image>().enabled = state == "Normal" || state == "Light icon";
        scene.Add("Templates/Thumbnail/Image", typeof(RawImage));
        scene.Add("Templates/Thumbnail/Name", typeof(TextMeshProUGUI));
        var status = scene.Add("Templates/Thumbnail/Status", typeof(Button));
        scene.Add("Templates/Thumbnail/Close", typeof(Button)).GetComponent<Button>().onClick.AddListener(thumb.GetComponent<ThumbnailButtons>().CloseImage);
        scene.Add("Templates/Thumbnail/leftIndicator", typeof(RawImage)).GetComponent<RawImage>().enabled = false;
        scene.Add("Templates/Thumbnail/rightIndicator", typeof(RawImage)).GetComponent<RawImage>().enabled = false;
        scene.Add("Templates/Thumbnail/HoverArea", typeof(RectTransform));
        scene.Add("Templates/Thumbnail/ShowInExplorer", typeof(Button)).GetComponent<Button>().onClick.AddListener(thumb.GetComponent<ImageDrariTec>().ShowInExplorerOnClick);
        thumb.GetComponent<ThumbnailButtons>().statusButton = status.GetComponent<Button>();
        var toggler = thumb.AddComponent<ScrollRectToggler>();
        var begin = Trigger(thumb, EventTriggerType.BeginDrag).callback;
        begin.AddPersistentListener(toggler.BeginDragging);
        begin.AddPersistentListener(toggler.TurnOffScrollRect);
        var end = Trigger(thumb, EventTriggerType.EndDrag).callback;
        end.AddPersistentListener(toggler.EndDragging);
        end.AddPersistentListener(toggler.TurnOnScrollRect);
        scene.Get<LocalGallery>().timelinePrefab = thumb.GetComponent<Button>();
        thumb.SetActive(false);
    }

    /// <summary>
    /// The window's buttons; the About screen with its text; the save-first dialogs (Save, Don't save, Cancel hides the
    /// dialog; the New dialog's buttons are ProjectManager's fields); Open last project; the missing-file screen's buttons.
    /// </summary>
    static void Dialogs(SceneBuilder scene)
    {
        var window = scene.Get<WindowsManager>();
        OnClick(scene, "UI/windowButtons/toggleWindowModeButton", window.ToggleWindowMode);
        OnClick(scene, "UI/windowButtons/closeWindowButton", window.CloseWindow);
        var projects = scene.Get<ProjectManager>();
        projects.aboutImmerGeneratorText = scene.Add("UI/aboutScreen/aboutImmerGeneratorText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        foreach (var (dialog, save, dontSave) in new (string, UnityAction, UnityAction)[] {
            ("saveBeforeNewProjectDialogue", projects.SaveAndNewProject, projects.NewProject),
            ("saveBeforeOpenOtherProjectDialogue", projects.SaveAndOpenProject, projects.OpenProject),
            ("saveBeforeOpenLastProjectDialogue", projects.SaveAndOpenLastProject, projects.OpenLastProject),
            ("saveBeforeDragOpenOtherProjectDialogue", projects.SaveAndOpenDraggedProject, projects.OpenDraggedProject),
            ("saveBeforeClosingProjectDialogue", projects.SaveAndCloseProject, projects.CloseProject),
            ("saveBeforeClosingDialogue", projects.SaveAndClose, projects.CloseWithoutSaving) })
        {
            var go = Engine.FindByPath("UI/" + dialog);
            var buttons = new[] { OnClick(scene, "UI/" + dialog + "/Save", save), OnClick(scene, "UI/" + dialog + "/DontSave", dontSave),
                OnClick(scene, "UI/" + dialog + "/Cancel", () => go.SetActive(false)) }.Select(b => b.GetComponent<Button>()).ToArray();
            if (dialog == "saveBeforeNewProjectDialogue")
                (projects.saveBeforeNewProject, projects.dontSaveBeforeNewProject, projects.cancelNewProject) = (buttons[0], buttons[1], buttons[2]);
        }
        OnClick(scene, "UI/openLastProjectButton", projects.RequestOpenLastProject);
        var menu = scene.Get<MenuHandler>();
        foreach (var (name, action) in new (string, UnityAction)[] { ("Browse", menu.FileNotFoundBrowse), ("Ignore", menu.FileNotFoundIgnore),
            ("Remove", menu.FileNotFoundRemove), ("IgnoreAll", menu.FileNotFoundIgnoreAll), ("Cancel", menu.FileNotFoundCancel) })
            OnClick(scene, "UI/fileNotFoundScreen/" + name, action);
    }

    /// <summary>A button (made if missing) whose click calls the action, as a scene binds it.</summary>
    static GameObject OnClick(SceneBuilder scene, string path, UnityEngine.Events.UnityAction action)
    {
        var go = scene.Add(path, typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(action);
        return go;
    }

    /// <summary>An entry of the object's EventTrigger (added if missing) whose event calls the action, as a scene binds it.</summary>
    static EventTrigger.Entry Trigger(GameObject go, EventTriggerType id, UnityAction<BaseEventData> action = null)
    {
        var trigger = go.GetComponent<EventTrigger>() ? go.GetComponent<EventTrigger>() : go.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = id };
        if (action != null) entry.callback.AddListener(action);
        trigger.triggers.Add(entry);
        return entry;
    }

    /// <summary>Sets a serialized field, private ones included, as the scene file would.</summary>
    static void Link(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>The menu bar: File (from ProjectManager.GetFileMenu), Tools and Help, with the menu strip templates.</summary>
    static void Menus(SceneBuilder scene)
    {
        var theme = ScriptableObject.CreateInstance<MenuStripTheme>();
        var menuTemplate = scene.Asset(scene.Add("Templates/menuTemplate", typeof(RectTransform), typeof(MenuStripUI)));
        var menuItemTemplate = scene.Asset(scene.Add("Templates/menuItemTemplate", typeof(RectTransform)));
        var barItemTemplate = scene.Asset(scene.Add("Templates/menuBarItemTemplate", typeof(TextMeshProUGUI), typeof(MenuBarItemUI)));

        // The bar starts before ProjectManager, which rebuilds it when a project opens at start.
        var bar = scene.Add("UI/MenuBar", typeof(Image), typeof(MenuBarUI)).GetComponent<MenuBarUI>();
        var projectManager = scene.Get<ProjectManager>();
        var fileMenu = (string)typeof(ProjectManager).GetMethod("GetFileMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(projectManager, new object[] { true });
        bar.theme = theme;
        bar.menuTemplate = menuTemplate;
        bar.menuItemTemplate = menuItemTemplate;
        bar.menuBarItemTemplate = barItemTemplate;
        bar.background = bar.GetComponent<Image>();
        bar.content = (RectTransform)scene.Add("UI/header", typeof(RectTransform)).transform;
        bar.canvasTransform = (RectTransform)scene.Add("UI/menuBarContent", typeof(RectTransform)).transform;
        bar.menuBarData = new[] { Menu("File", fileMenu), Menu("Tools", ToolsMenu), Menu("Help", HelpMenu) };
        projectManager.uiStrip = bar;

        var events = scene.Add("MenuStripEventSystem", typeof(MenuStripEventSystem)).GetComponent<MenuStripEventSystem>();
        events.theme = theme;
        events.menuTemplate = menuTemplate;
        events.menuItemTemplate = menuItemTemplate;
        events.canvasTransform = bar.canvasTransform;
        events.MenuClick.AddListener(scene.Get<MenuHandler>().GetMenuClickInfoFile);
    }

    static MenuBarData Menu(string name, string items)
    {
        var data = new MenuBarData { name = name, key = name, itemText = items };
        data.itemData.Add(new MenuStripItemData { name = name });
        return data;
    }
}
