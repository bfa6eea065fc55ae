/*
 * Lists consecutive years in the child cells, starting at the calendar's StartYear, and highlights
 * the year of the selected date. Clicking a cell moves the calendar's selected date to that year
 * and then reports the choice to the calendar.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    public class CalendarYearPicker : UIBehaviour, IYearPickerView
    {
        public Calendar m_Calendar;

        /// <summary>
        /// Cached child cells, gathered on enable or first layout and fetched again only while null
        /// or empty.
        /// </summary>
        private CalendarCell[] m_Cells;

        protected override void OnEnable()
        {
            base.OnEnable();
            EnsureCells();
        }

        public void SetupCellsLayout(DateTime selectedDate)
        {
            EnsureCells();
            int firstYear = m_Calendar.StartYear;
            for (int i = 0; i < m_Cells.Length; i++)
            {
                m_Cells[i].m_DayNumber.text = (firstYear + i).ToString();
            }
            for (int i = 0; i < m_Cells.Length; i++)
            {
                // Cells are matched by their displayed text, so the cell's label must stay the
                // plain year number.
                if (m_Calendar.SelectionMode != 0 || m_Calendar.HasSelectedDate)
                {
                    if (m_Cells[i].m_DayNumber.text == selectedDate.Year.ToString())
                    {
                        m_Cells[i].SetState(CalendarCell.CellState.Selected);
                        continue;
                    }
                }
                m_Cells[i].SetState(CalendarCell.CellState.Current);
            }
        }

        public void SetupCellsCulture(System.Globalization.CultureInfo culture)
        {
        }

        public void OnCellSelected(CalendarCell cell)
        {
            int year = int.Parse(cell.m_DayNumber.text);
            DateTime current = m_Calendar.SelectedDate;
            // Keeps month, time and Kind, clamping the day: February 29 2024 moved to 2023 becomes
            // February 28.
            m_Calendar.SelectedDate = new DateTime(
                year,
                current.Month,
                Mathf.Clamp(current.Day, 1, DateTime.DaysInMonth(year, current.Month)),
                current.Hour,
                current.Minute,
                current.Second,
                current.Millisecond,
                current.Kind);
            // Runs after SelectedDate is assigned, so the calendar sees the new year.
            m_Calendar.OnYearSelected();
        }

        private void EnsureCells()
        {
            if (m_Cells == null || m_Cells.Length == 0)
            {
                m_Cells = GetComponentsInChildren<CalendarCell>();
            }
        }
    }
}
