/*
 * Drives the widgets scene through PlayerConsole commands such as hover, click, type, key, set,
 * drag, call and wait, then reads Unity components found by their hierarchy path. The constructor
 * points PLAYER_DATA_PATH at a fresh temp folder, applies Program.Settings, loads the scene and
 * records each log message's text in log. Dispose resets the engine and removes the folder.
 * Assertions check Animator state names, texts, colours, mesh colours and local positions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Michsky.MUIP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Michsky MUIP widgets, each doing its job in the widgets scene.</summary>
public sealed class MuipTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<string> log = new List<string>();

    public MuipTests()
    {
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", data);
        Program.Settings();
        SceneLoader.Load(WidgetsScene.Build);
        // The handler is added after the scene loads, so messages logged while loading are not in
        // log. The 0.05 s wait lets start-up code run before a test reads state.
        Application.logMessageReceived += (text, stack, type) => log.Add(text);
        Run("wait 0.05");
    }

    public void Dispose()
    {
        Engine.Reset();
        // An IOException while deleting the folder is ignored so cleanup cannot fail the test.
        try { Directory.Delete(data, true); } catch (IOException) { }
    }

    static void Run(params string[] commands) => PlayerConsole.Run(commands);
    static T Ui<T>(string path) where T : Component => Engine.FindByPath(path).GetComponent<T>();
    /// <summary>
    /// Only layer 0 of the Animator is checked.
    /// </summary>
    static bool Playing(string path, string state) => Ui<Animator>(path).GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>An object's local position, to two decimals.</summary>
    static string At(string path) => Engine.FindByPath(path).transform.localPosition.ToString();

    [Fact]
    public void SubMenuOpensOnHoverAndRunsItsItem()
    {
        Run("hover \"UI/Context Menu/Sub Menu\"", "wait 0.1");
        var items = Engine.FindByPath("UI/Context Menu/Sub Menu/List/Items").transform.Cast<Transform>().ToList();
        // The list holds button, separator, button, so items[2] is the second button.
        Assert.Equal(new[] { "Context Button(Clone)", "Context Separator(Clone)", "Context Button(Clone)" }, items.Select(t => t.name));
        Assert.Equal("Say hello", items[2].GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.True(Playing("UI/subMenuAnimator", "Menu In"));

        // The #2 suffix picks the second clone of that name, the one labelled Say hello; the last
        // check clicks the first one, which opens a URL.
        Run("click \"Context Button(Clone)#2\"");
        Assert.Contains("Hello from the sub-menu", log);
        Assert.True(Playing("UI/contextAnimator", "Menu Out"));
        Assert.False(Engine.FindByPath("UI/trigger").activeSelf);
        Assert.Contains("OpenURL: https://example.com/", PlayerRun.Printed("hover \"UI/Context Menu/Sub Menu\"", "wait 0.1", "click \"Context Button(Clone)\""));
    }

    [Fact]
    public void InputFieldAnimatesItsLabelAndSubmitsOnlyText()
    {
        Assert.True(Playing("UI/InputField", "Instant Out"));
        Run("type UI/InputField hello");
        Assert.True(Playing("UI/InputField", "In"));
        Run("click UI/InputField", "key Return");
        Assert.Contains("Submitted: hello", log);
        Assert.Equal("", Ui<TMP_InputField>("UI/InputField").text);
        Assert.True(Playing("UI/InputField", "Out"));
        Run("click UI/InputField", "key Return", "wait 0.6");
        // The second Return on the now empty field adds no Submitted line, and 0.6 s later the
        // field's Animator is disabled.
        Assert.Single(log, l => l.StartsWith("Submitted"));
        Assert.False(Ui<Animator>("UI/InputField").enabled);
    }

    [Fact]
    public void PieChartBuildsItsSlices()
    {
        Assert.Equal("Videos(30)", Ui<TextMeshProUGUI>("UI/Pie Chart/Indicators/Item 1 Indicator/Label").text);
        Assert.Equal(new Color32(76, 175, 80, 255), (Color32)Ui<Image>("UI/Pie Chart/Indicators/Item 1 Indicator/Color").color);
        // Each quad has four vertices of one colour, so counting colours and dividing by 4 gives
        // the quads of each slice, in the order their colours first appear.
        int[] Quads() => Ui<CanvasRenderer>("UI/Pie Chart").GetMesh().colors32.GroupBy(c => c).Select(g => g.Count() / 4).ToArray();
        Assert.Equal(new[] { 73, 216, 432 }, Quads());
        Run("call PieChart.ChangeValue 0 50");
        // Both splits sum to 721 quads; the change only moves quads between slices.
        Assert.Equal(new[] { 258, 154, 309 }, Quads());
    }

    [Fact]
    public void RadialLayoutPlacesChildrenOnAnArc()
    {
        Assert.Equal("(200.00, 0.00, 0.00)", At("UI/Radial Layout/Item 1"));
        // Item 2 sits 50° below Item 1 on the 200 radius: 200·cos 50° = 128.56 and 200·sin 50° =
        // 153.21.
        Assert.Equal("(128.56, -153.21, 0.00)", At("UI/Radial Layout/Item 2"));
        Run("call RadialLayoutGroup.SetLayoutDirection Bidirectional");
        Assert.Equal("(-34.73, -196.96, 0.00)", At("UI/Radial Layout/Item 1"));
        // Bidirectional moves Item 3 to 0° and Item 1 to 100° below it: 200·cos 100° = −34.73.
        Assert.Equal("(200.00, 0.00, 0.00)", At("UI/Radial Layout/Item 3"));
    }

    [Fact]
    public void RangeSlidersKeepMinBelowMax()
    {
        Run("set \"UI/Range Slider/Min Slider\" 30", "set \"UI/Range Slider/Max Slider\" 20");
        Assert.Equal("30", Ui<TextMeshProUGUI>("UI/Range Slider/Min Label").text);
        // A max of 20 under the min of 30 is not taken, so the max label still reads 80.
        Assert.Equal("80", Ui<TextMeshProUGUI>("UI/Range Slider/Max Label").text);
        Run("set \"UI/Range Slider/Min Slider\" 90", "set \"UI/Range Slider/Max Slider\" 75");
        Assert.Equal(30, Ui<RangeMinSlider>("UI/Range Slider/Min Slider").value);
        // A min of 90 above the max is refused; after both sets min reads 30 and the max's
        // realValue 80.
        Assert.Equal(80, Ui<RangeMaxSlider>("UI/Range Slider/Max Slider").realValue);
    }

    [Fact]
    public void SliderInputFollowsTheSliderAndSetsIt()
    {
        Run("set UI/Slider 42");
        var field = Ui<TMP_InputField>("UI/SliderInput");
        // The box mirrors the slider value with one decimal.
        Assert.Equal("42.0", field.text);
        // The user types into the box and, still in it, presses Return.
        Run("type UI/SliderInput \"250\" focused", "key Return");
        // 250 is above the slider's range and lands on 100, and the box is rewritten to match.
        Assert.Equal(100, Ui<Slider>("UI/Slider").value);
        Assert.Equal("100.0", field.text);
    }

    [Fact]
    public void TooltipFollowsThePointer()
    {
        Run("hover \"UI/Radial Layout/Item 2\"", "wait 0.5");
        Assert.Equal("(128.56, -153.21, 0.00)", At("UI/Tooltip/Tooltip Object"));
        // The content eases to its offset from the pointer (15 left, 20 up).
        Assert.True((Engine.FindByPath("UI/Tooltip/Tooltip Object/Content").transform.position - new Vector3(113.56f, -133.21f, 0)).magnitude < 0.5f);
    }

    [Fact]
    public void WindowDraggerMovesItsWindowInsideTheArea()
    {
        Run("drag \"UI/Drag Area/Window/Title Bar\" 100 50");
        Assert.Equal("(100.00, 50.00, 0.00)", At("UI/Drag Area/Window"));
        Run("drag \"UI/Drag Area/Window/Title Bar\" 1000 -1000");
        // A drag of 1000, −1000 stops at 440, −210, the edge the area allows.
        Assert.Equal("(440.00, -210.00, 0.00)", At("UI/Drag Area/Window"));
    }

    [Fact]
    public void IconsTakeTheirSpritesAndPlayTheirAnimations()
    {
        Assert.Equal("Heart 64", Ui<Image>("UI/Icon").sprite.name);
        Run("call IconManager.ChangeIcon Star 3");
        Assert.Equal("Star 256", Ui<Image>("UI/Icon").sprite.name);
        Run("hover \"UI/Animated Icon\"");
        Assert.True(Playing("UI/Animated Icon", "In"));
        Run("leave \"UI/Animated Icon\"");
        Assert.True(Playing("UI/Animated Icon", "Out"));
    }

    [Fact]
    public void NotificationsOpenOneAfterAnother()
    {
        Assert.True(Playing("UI/Notifications/Notification 1", "In"));
        Assert.False(Engine.FindByPath("UI/Notifications/Notification 2").activeSelf);
        Run("wait 2.2");
        // After 2.2 s the first notification is destroyed, so FindByPath returns null, and the
        // second one starts its In animation.
        Assert.Null(Engine.FindByPath("UI/Notifications/Notification 1"));
        Assert.True(Playing("UI/Notifications/Notification 2", "In"));
    }

    [Fact]
    public void ProgressBarFillsAndTurnsFilled()
    {
        Assert.True(Playing("UI/Progress Bar", "Radial PB Empty"));
        Run("call ProgressBar.ChangeValue 75");
        Assert.True(Playing("UI/Progress Bar", "Radial PB Filled"));
        // 75 gives a fill of 0.75 and the 75% label.
        Assert.Equal(0.75f, Ui<Image>("UI/Progress Bar/Fill").fillAmount);
        Assert.Equal("75%", Ui<TextMeshProUGUI>("UI/Progress Bar/Filled Label").text);
    }

    [Fact]
    public void HorizontalSelectorTakesTheThemeOfTheManagerAsset()
    {
        Assert.Equal("#4FC3F7", "#" + ColorUtility.ToHtmlStringRGB(Ui<Image>("UI/Horizontal Selector/Background").color));
        Assert.Equal("#0288D1", "#" + ColorUtility.ToHtmlStringRGB(Ui<Image>("UI/Horizontal Selector/Indicator").color));
        // Colours and font come from the manager asset the selector uses, not from the selector
        // itself.
        Assert.Equal("Selector Font", Ui<TextMeshProUGUI>("UI/Horizontal Selector/Label").font.name);
    }

    [Fact]
    public void LaunchUrlOpensTheAddress()
    {
        Assert.Contains("OpenURL: https://example.com/docs", PlayerRun.Printed("call LaunchURL.GoToURL https://example.com/docs"));
    }

    [Fact]
    public void SwayParentSelectsDissolvesAndHighlights()
    {
        Run("call DemoElementSwayParent.SetWindowManagerButton 1", "call DemoElementSwayParent.SetWindowManagerButton 2");
        // After selecting 1 then 2, elementTitle shows the latest section and elementTitleHelper
        // the one before, whose element then plays Deselect.
        Assert.Equal("Sliders", Ui<TextMeshProUGUI>("UI/elementTitle").text);
        Assert.Equal("Inputs", Ui<TextMeshProUGUI>("UI/elementTitleHelper").text);
        Assert.True(Playing("UI/Sway Parent/Inputs", "Deselect"));
        Run("call DemoElementSwayParent.DissolveAll \"UI/Sway Parent/Buttons\"");
        // DissolveAll keeps the named element Active and dissolves the others.
        Assert.True(Playing("UI/Sway Parent/Buttons", "Active"));
        Assert.True(Playing("UI/Sway Parent/Sliders", "Dissolve"));
    }
}
