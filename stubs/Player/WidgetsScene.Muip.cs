// The Michsky MUIP widgets of the widgets scene: one of each, with the links the fill rule cannot know (a widget's
// own components, children, prefabs, list data). Assets the widgets load themselves come from src/Resources.
using System.Reflection;
using Michsky.MUIP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class WidgetsScene
{
    static partial void Muip(SceneBuilder scene)
    {
        T Add<T>(string path, params System.Type[] more) where T : Component =>
            scene.Add(path, more.Length == 0 ? new[] { typeof(T) } : more).GetComponent<T>();
        void Size(Component c, float width, float height) => ((RectTransform)c.transform).sizeDelta = new Vector2(width, height);
        var launch = Add<LaunchURL>("LaunchURL");

        // Context menu: a sub-menu row; hovering it builds its items (from the content's entry 0) from the presets.
        var menu = Add<ContextMenuManager>("UI/Context Menu", typeof(ContextMenuManager), typeof(ContextMenuContent));
        var button = scene.Add("Templates/Context Button", typeof(Image), typeof(Button));
        scene.Add("Templates/Context Button/Icon", typeof(Image));
        scene.Add("Templates/Context Button/Text", typeof(TextMeshProUGUI));
        menu.contextButton = scene.Asset(button);
        menu.contextSeparator = scene.Asset(scene.Add("Templates/Context Separator", typeof(Image)));
        var website = new ContextMenuContent.SubMenuItem { itemText = "Open website" };
        website.onClick.AddListener(() => launch.GoToURL("https://example.com/"));
        var hello = new ContextMenuContent.SubMenuItem { itemText = "Say hello" };
        hello.onClick.AddListener(() => Debug.Log("Hello from the sub-menu"));
        menu.GetComponent<ContextMenuContent>().contexItems.Add(new ContextMenuContent.ContextItem
        {
            subMenuItems = { website, new ContextMenuContent.SubMenuItem { contextItemType = ContextMenuContent.ContextItemType.Separator }, hello }
        });
        Add<ContextMenuSubMenu>("UI/Context Menu/Sub Menu", typeof(Image), typeof(ContextMenuSubMenu)).itemParent = scene.Add("UI/Context Menu/Sub Menu/List/Items").transform;

        // Input fields: the field and the animator are the widget's own; the first one submits with Return.
        foreach (var path in new[] { "UI/InputField", "UI/SliderInput" })
        {
            var field = Add<CustomInputField>(path, path == "UI/SliderInput" ? typeof(SliderInput) : typeof(CustomInputField));
            field.inputText = field.GetComponent<TMP_InputField>();
            field.inputFieldAnimator = field.GetComponent<Animator>();
            if (path != "UI/InputField") continue;
            field.processSubmit = true;
            (field.onSubmit = new UnityEngine.Events.UnityEvent()).AddListener(() => Debug.Log("Submitted: " + field.inputText.text));
        }
        var slider = Add<Slider>("UI/Slider", typeof(Slider), typeof(SliderManager));
        slider.GetComponent<SliderManager>().mainSlider = slider;
        slider.maxValue = 100;

        // Pie chart: three slices, each with its indicator (a colour and a label).
        var chart = Add<PieChart>("UI/Pie Chart", typeof(PieChart), typeof(UIManagerPieChart));
        Size(chart, 200, 200);
        chart.indicatorParent = scene.Add("UI/Pie Chart/Indicators", typeof(VerticalLayoutGroup)).transform;
        var slices = new[] { ("Photos", 10f, new Color32(244, 67, 54, 255)), ("Videos", 30f, new Color32(76, 175, 80, 255)), ("Audio", 60f, new Color32(33, 150, 243, 255)) };
        for (int i = 0; i < slices.Length; i++)
        {
            var indicator = "UI/Pie Chart/Indicators/Item " + i + " Indicator";
            chart.chartData.Add(new PieChart.PieChartDataNode
            {
                name = slices[i].Item1, value = slices[i].Item2, color = slices[i].Item3,
                indicatorImage = Add<Image>(indicator + "/Color"),
                indicatorText = Add<TextMeshProUGUI>(indicator + "/Label"),
            });
        }

        // Radial layout: five children placed on an arc.
        scene.Add("UI/Radial Layout", typeof(RadialLayoutGroup));
        for (int i = 1; i <= 5; i++) scene.Add("UI/Radial Layout/Item " + i, typeof(Image));

        // Range slider: the two handles find each other by name; each shows its value in its label.
        scene.Add("UI/Range Slider");
        var min = Add<RangeMinSlider>("UI/Range Slider/Min Slider");
        var max = Add<RangeMaxSlider>("UI/Range Slider/Max Slider");
        min.label = Add<TextMeshProUGUI>("UI/Range Slider/Min Label");
        max.label = Add<TextMeshProUGUI>("UI/Range Slider/Max Label");
        min.maxValue = max.maxValue = 100;
        min.wholeNumbers = max.wholeNumbers = true;

        // Tooltip: it follows the pointer over the scene's canvas.
        var tooltip = Add<TooltipManager>("UI/Tooltip");
        tooltip.mainCanvas = scene.UI.GetComponent<Canvas>();
        tooltip.tooltipObject = scene.Add("UI/Tooltip/Tooltip Object");
        tooltip.tooltipContent = scene.Add("UI/Tooltip/Tooltip Object/Content", typeof(Image));
        Add<TextMeshProUGUI>("UI/Tooltip/Tooltip Object/Content/Text").text = "A tooltip";
        tooltip.allowUpdating = true;

        // Window dragger: the title bar drags its window inside the drag area.
        var area = scene.Add("UI/Drag Area");
        Size(area.transform, 1280, 720);
        var window = Add<Image>("UI/Drag Area/Window");
        Size(window, 400, 300);
        var dragger = Add<WindowDragger>("UI/Drag Area/Window/Title Bar", typeof(Image), typeof(WindowDragger));
        dragger.dragArea = (RectTransform)area.transform;
        dragger.dragObject = (RectTransform)window.transform;

        // Icons: the icon manager takes its sprite from the icon library in Resources; the animated icon plays on hover.
        var icon = Add<IconManager>("UI/Icon");
        icon.selectedIconID = "Heart";
        icon.spriteSize = 1;
        var animated = Add<AnimatedIconHandler>("UI/Animated Icon", typeof(Image), typeof(AnimatedIconHandler));
        animated.iconAnimator = animated.GetComponent<Animator>();
        animated.playType = AnimatedIconHandler.InteractionTrigger.Hover;

        // Notifications: three queued in the stacking, shown one after another from the start.
        var stacking = Add<NotificationStacking>("UI/Notifications");
        for (int i = 1; i <= 3; i++)
        {
            var notification = Add<NotificationManager>("UI/Notifications/Notification " + i, typeof(Animator), typeof(NotificationManager));
            notification.notificationAnimator = notification.GetComponent<Animator>();
            notification.timer = 1;
            Add<TextMeshProUGUI>("UI/Notifications/Notification " + i + "/Title").text = "Notification " + i;
            notification.gameObject.SetActive(false);
            stacking.notifications.Add(notification);
        }
        stacking.enableUpdating = true;

        // Radial progress bar: its label is the filled bar's min label.
        var bar = Add<ProgressBar>("UI/Progress Bar", typeof(ProgressBar), typeof(Animator), typeof(PBFilled));
        bar.loadingBar = Add<Image>("UI/Progress Bar/Fill");
        var filled = bar.GetComponent<PBFilled>();
        filled.minLabel = bar.textPercent = Add<TextMeshProUGUI>("UI/Progress Bar/Label");
        filled.maxLabel = Add<TextMeshProUGUI>("UI/Progress Bar/Filled Label");

        // Horizontal selector themed by the UI manager asset.
        var selector = Add<UIManagerHSelector>("UI/Horizontal Selector");
        void Link(string field, params GameObject[] objects) =>
            typeof(UIManagerHSelector).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(selector, new System.Collections.Generic.List<GameObject>(objects));
        Link("images", scene.Add("UI/Horizontal Selector/Background", typeof(Image)));
        Link("imagesHighlighted", scene.Add("UI/Horizontal Selector/Indicator", typeof(Image)));
        Link("texts", scene.Add("UI/Horizontal Selector/Label", typeof(TextMeshProUGUI)));

        // Demo list: each child sways; the parent selects, dissolves and highlights them.
        scene.Add("UI/Sway Parent", typeof(DemoElementSwayParent));
        foreach (var name in new[] { "Buttons", "Inputs", "Sliders" }) scene.Add("UI/Sway Parent/" + name, typeof(DemoElementSway));
    }
}
