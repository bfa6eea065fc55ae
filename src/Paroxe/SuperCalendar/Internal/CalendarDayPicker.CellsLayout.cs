/*
 * Fills the day picker's grid of child cells for the month of a given date, in a grid whose
 * columns start on Sunday. Leading cells show the previous month's last days, then the month's own
 * days, then the next month's first days, and each cell is marked Other, Current or Selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    public partial class CalendarDayPicker : UIBehaviour, IYearPickerView
    {
        public void SetupCellsLayout(System.DateTime date)
        {
            // The cells are looked up once and cached; the grid must hold at least offset plus
            // days-in-month cells, up to 37.
            if (cells == null)
                cells = GetComponentsInChildren<CalendarCell>();

            // Sunday casts to 0, so a month starting on Wednesday gives offset 3.
            int firstDayOffset = (int)new System.DateTime(date.Year, date.Month, 1).DayOfWeek;
            int daysInMonth = System.DateTime.DaysInMonth(date.Year, date.Month);

            GetViewComponents();

            //First fill any child cell belonging to another month
            if (firstDayOffset != 0)
            {
                int daysInPreviousMonth = 0;

                // January wraps to December of the previous year.
                if (date.Month == 1)
                {
                    daysInPreviousMonth = System.DateTime.DaysInMonth(date.Year - 1, 12);
                }
                else
                {
                    daysInPreviousMonth = System.DateTime.DaysInMonth(date.Year, date.Month - 1);
                }

                for (int i = 0; i < firstDayOffset; ++i)
                {
                    // With offset 3 and 30 previous days, cells 0 to 2 read 28, 29, 30.
                    cells[i].m_DayNumber.text = (daysInPreviousMonth - firstDayOffset + i + 1).ToString();
                    cells[i].SetState(CalendarCell.CellState.Other);
                }
            }

            //Now fill all child cells that belongs to the specified month
            for (int i = 0; i < daysInMonth; ++i)
            {
                cells[i + firstDayOffset].m_DayNumber.text = (i + 1).ToString();
                cells[i + firstDayOffset].SetState(CalendarCell.CellState.Current);

                //manage selected day cell
                if (i + 1 == date.Day)
                {
                    if ((int)m_Calendar.SelectionMode > 4 || m_Calendar.HasSelectedDate)
                    {
                        cells[i + firstDayOffset].SetState(CalendarCell.CellState.Selected);
                    }
                }
            }

            // Trailing cells restart numbering at 1 for the next month.
            for (int i = daysInMonth + firstDayOffset; i < cells.Length; ++i)
            {
                cells[i].m_DayNumber.text = (i - daysInMonth - firstDayOffset + 1).ToString();
                cells[i].SetState(CalendarCell.CellState.Other);
            }
        }
    }
}
