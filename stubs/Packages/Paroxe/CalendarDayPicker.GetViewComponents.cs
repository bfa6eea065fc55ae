// Stand-in piece of Paroxe SuperCalendar's CalendarDayPicker (its other pieces are in src/Paroxe/SuperCalendar),
// written from its callers (OnEnable, SetupCellsLayout): GetViewComponents finds the picker's cells, once, as the
// month and year pickers do in their OnEnable (an empty result is looked up again next time).
namespace Paroxe.SuperCalendar.Internal
{
    public partial class CalendarDayPicker
    {
        void GetViewComponents()
        {
            if (cells == null || cells.Length == 0)
                cells = GetComponentsInChildren<CalendarCell>();
        }
    }
}
