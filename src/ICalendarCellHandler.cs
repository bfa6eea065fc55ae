/*
 * Contract for handling a selected calendar cell and laying out cells by date and culture.
 */
using Paroxe.SuperCalendar.Internal;
using System;
using System.Globalization;

public interface ICalendarCellHandler
{
    void OnCellSelected(CalendarCell cell);
    void SetupCellsLayout(DateTime date);
    void SetupCellsCulture(CultureInfo culture);
}
