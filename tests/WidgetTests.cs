/*
 * Checks the menu strip, the calendar pickers, the TMP examples and the EZThread demo in the
 * widgets scene. The constructor sets up a fresh data folder, settings and the scene for each
 * test, and Dispose resets the engine and removes the folder. Unlike the other test classes, these
 * tests send commands straight to PlayerConsole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brabefen.UI.MenuStripUI;
using DigitalRuby.Threading;
using Paroxe.SuperCalendar;
using Paroxe.SuperCalendar.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu strip, the calendar pickers, the TMP examples and the EZThread demo in the widgets scene.</summary>
public sealed class WidgetTests : IDisposable
{
    /// <summary>
    /// The Guid in "N" form gives each instance its own folder name made of hex digits only.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N"));
    readonly List<string> log = new List<string>();

    public WidgetTests()
    {
        Directory.CreateDirectory(data);
        // The data path is set before Program.Settings and the scene load run.
        Environment.SetEnvironmentVariable("PLAYER_DATA_PATH", data);
        Program.Settings();
        SceneLoader.Load(WidgetsScene.Build);
        // The hook is attached after Load returns, so anything logged during the load is not
        // collected.
        Application.logMessageReceived += (text, stack, type) => log.Add(type + " " + text);
        PlayerConsole.Run("wait 0.05");
    }

    public void Dispose()
    {
        Engine.Reset();
        // If the delete throws IOException, the folder is left behind and the test does not fail.
        try { Directory.Delete(data, true); } catch (IOException) { }
    }

    static T Ui<T>(string path) where T : Component => Engine.FindByPath(path).GetComponent<T>();
    /// <summary>
    /// Finds a child such as "Save/Shortcut" and returns its text component.
    /// </summary>
    static TMP_Text Part(string row, string part) => Engine.FindByPath(row + "/" + part).GetComponent<TMP_Text>();

    [Fact]
    public void MenuStripRowsNestOnHoverAndAClickRaisesTheEventAndClosesAll()
    {
        Assert.Equal(Ui<MenuBarUI>("UI/MenuBar").theme.menuBarBackground, Ui<Image>("UI/MenuBar").color);
        // Clicking the first menu bar item opens its menu of rows.
        PlayerConsole.Run("click menuBarItemTemplate(Clone)#1");
        // The rows are read from the parent of the first row, so separators are included, in their
        // order.
        var rows = Engine.FindByPath("New\t\tCtrl+N").transform.parent.Cast<Transform>().Select(t => t.name);
        Assert.Equal(new[] { "New\t\tCtrl+N", "Open...", "Separator", "Recent", "Save", "Print...", "Separator", "Exit" }, rows);
        Assert.Equal("Ctrl+S", Part("Save", "Shortcut").text);
        Assert.Equal(FontStyles.Bold, Part("Save", "Text").fontStyle);
        Assert.NotNull(Ui<Image>("Save/Icon").sprite);
        // Exit's text is drawn in a different colour from an ordinary row.
        Assert.NotEqual(Part("Exit", "Text").color, Part("Print...", "Text").color);

        // Hovering opens the nested submenus; the clicked item's name reaches the output text.
        PlayerConsole.Run("hover Recent", "hover Older", "click second.txt");
        Assert.Equal("second.txt", Ui<Text>("UI/outputText").text);
        // Every menu strip reports itself closed after the click.
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<MenuStripUI>(), m => !m.isClose);

        // A right-click on the output text opens a context menu with its own submenu.
        PlayerConsole.Run("click UI/outputText right", "hover Select", "click All");
        Assert.Equal("All", Ui<Text>("UI/outputText").text);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ChoosingAYearMonthAndDaySetsTheDateAndTheExampleLogsIt()
    {
        var calendar = UnityEngine.Object.FindObjectOfType<Calendar>();
        var today = DateTime.Today;
        PlayerConsole.Run("click Year7");
        // Picking year 2023 keeps today's month. The day is limited to that month's length, so 29
        // February becomes 28 February.
        Assert.Contains("Log " + new DateTime(2023, today.Month, Math.Min(today.Day, DateTime.DaysInMonth(2023, today.Month))), log);
        Assert.True(calendar.IsMonthPickerShown);
        PlayerConsole.Run("click Month7", "click Day19");
        // The example puts the date back to 2 May 2020 after each change it logs.
        Assert.Equal(new[] { new DateTime(2023, today.Month, Math.Min(today.Day, DateTime.DaysInMonth(2023, today.Month))), new DateTime(2020, 5, 2),
                             new DateTime(2020, 8, 2), new DateTime(2020, 5, 2), new DateTime(2020, 5, 15), new DateTime(2020, 5, 2) }.Select(d => "Log " + d), log);
        Assert.Equal(new DateTime(2020, 5, 2), calendar.SelectedDate);
        Assert.Equal(CalendarCell.CellState.Selected, Ui<CalendarCell>("Day6").State);
        Assert.Equal("2", Ui<TMP_Text>("Day6").text);
        // The expected height works out to 210.
        Assert.Equal(6 * 30 + 5 * 2 + 23 - 3, ((RectTransform)Engine.FindByPath("UI/Calendar/Bottom").transform).sizeDelta.y);

        var stored = new SerializableDateTime(new DateTime(2021, 3, 4, 5, 6, 7));
        stored.OnBeforeSerialize();
        stored.DateTime = default;
        // The stored copy brings back the full value, seconds included, after DateTime was
        // cleared.
        stored.OnAfterDeserialize();
        Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), stored.DateTime);
    }

    [Fact]
    public void TheTmpExamplesCountAndCycleAndTheThreadDemoHandlersRun()
    {
        var cycler = Ui<TMP_Text>("UI/VertexColorCycler");
        // The wait of 0.7 s gives the count and the colour cycler time to advance.
        PlayerConsole.Run("call EZThreadDemoScript.CalculateRandomNumberInBackground", "wait 0.7");
        var colours = cycler.canvasRenderer.GetMesh().colors32;
        // The count must have exactly two decimals and, after the wait, be above 0.3.
        var count = System.Text.RegularExpressions.Regex.Match(Ui<TMP_Text>("SimpleScript").text, @"^The <#0050FF>count is: </color>(\d+\.\d\d)$");
        Assert.True(count.Success && float.Parse(count.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) > 0.3f);
        // At least one vertex colour differs from the text's base colour in red or green.
        Assert.Contains(colours, c => c.r != ((Color32)cycler.color).r || c.g != ((Color32)cycler.color).g);
        Assert.StartsWith("Your random number was ", Ui<Text>("UI/BackgroundResultLabel").text);
        Assert.NotEqual(Vector3.one, Engine.FindByPath("UI/CircleSync").transform.localScale);
        Assert.NotEqual(Vector3.one, Engine.FindByPath("UI/CircleNonSync").transform.localScale);

        // The worker sleeps 38 ms and its result reaches the label.
        string before = Ui<Text>("UI/BackgroundResultLabel").text;
        PlayerConsole.Run("call EZThreadDemoScript.LaunchRandomTask07", "wait 0.3");
        // The task must run without logging an ArgumentOutOfRangeException.
        Assert.DoesNotContain(log, l => l.StartsWith("Exception ArgumentOutOfRangeException"));
        Assert.NotEqual(before, Ui<Text>("UI/BackgroundResultLabel").text);
    }
}
