// The widgets scene's calendar (Paroxe SuperCalendar): the calendar with its month, day and year pickers (each a
// panel of cells in a grid; a cell shows its text on itself), the bottom that follows the day grid's height, the
// hour, minute and second needles, and CalendarEventExample bound to the calendar's change event.
using System;
using Paroxe.SuperCalendar;
using Paroxe.SuperCalendar.Internal;
using TMPro;
using UnityEngine;

public static partial class WidgetsScene
{
    static partial void Calendar(SceneBuilder scene)
    {
        var calendar = scene.Add("UI/Calendar", typeof(Calendar)).GetComponent<Calendar>();
        scene.Add("UI/Calendar/Bottom", typeof(CalendarBottomTransform));
        calendar.m_Panels = new[]
        {
            Picker(scene, "Month", typeof(CalendarMonthPicker), 12, 4),
            Picker(scene, "Day", typeof(CalendarDayPicker), 42, 7),
            Picker(scene, "Year", typeof(CalendarYearPicker), 12, 4),
        };
        foreach (CalendarNeedle.NeedleKind kind in Enum.GetValues(typeof(CalendarNeedle.NeedleKind)))
            scene.Add("UI/Calendar/Clock/" + kind, typeof(CalendarNeedle)).GetComponent<CalendarNeedle>().m_NeedleType = kind;
        calendar.m_DateTimeChanged.AddListener(scene.Add("CalendarEventExample", typeof(CalendarEventExample)).GetComponent<CalendarEventExample>().OnCalendarDateTimeChanged);
    }

    /// <summary>A picker's panel (UI/Calendar/Bottom/Days) and its grid of cells (…/Days/Grid/Day0 …).</summary>
    static CalendarBottomContent Picker(SceneBuilder scene, string cell, Type picker, int cells, int columns)
    {
        string path = "UI/Calendar/Bottom/" + cell + "s";
        var panel = scene.Add(path, typeof(CanvasGroup), typeof(CalendarBottomContent)).GetComponent<CalendarBottomContent>();
        var grid = scene.Add(path + "/Grid", typeof(CalendarLayoutGroup), picker).GetComponent<CalendarLayoutGroup>();
        grid.m_Columns = columns;
        panel.m_CalendarLayoutGroup = grid;
        for (int i = 0; i < cells; i++)
        {
            var go = scene.Add(path + "/Grid/" + cell + i, typeof(TextMeshProUGUI), typeof(CalendarCell));
            go.GetComponent<CalendarCell>().m_DayNumber = go.GetComponent<TextMeshProUGUI>();
        }
        return panel;
    }
}
