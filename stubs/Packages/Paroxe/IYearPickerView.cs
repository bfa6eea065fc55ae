// Stand-in for Paroxe SuperCalendar's IYearPickerView, written from its callers (the day, month and year pickers):
// a picker of the calendar. Its members are exactly those of the global ICalendarCellHandler (src), so it is that
// interface under the pack's name.
namespace Paroxe.SuperCalendar.Internal
{
    public interface IYearPickerView : ICalendarCellHandler { }
}
