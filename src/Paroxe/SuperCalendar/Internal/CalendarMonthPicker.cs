/*
 * Shows a grid of month cells for the calendar, labels each with a culture's abbreviated month
 * name, and marks the cell for a given date's month as selected. The cells are found among the
 * children on first need and cached, so each public method fetches them before use. Choosing a
 * cell writes that month into the calendar's selected date and then tells the calendar a month was
 * chosen.
 */
namespace Paroxe.SuperCalendar.Internal
{
    using System;
    using System.Globalization;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class CalendarMonthPicker : UIBehaviour, IYearPickerView
    {
        public SuperCalendar.Calendar m_Calendar;

        private CalendarCell[] _calendarCells;

        protected override void OnEnable()
        {
            base.OnEnable();
            GetViewComponents();
        }

        /// <summary>
        /// The cell's sibling index plus one gives the month. The day is clamped to that month's
        /// length: choosing February (index 1) from 31 March 2023 gives 28 February, since a day of
        /// 31 would make DateTime throw. Year and time of day are kept.
        /// </summary>
        public void OnCellSelected(CalendarCell calendarCell)
        {
            // Set selected month
            m_Calendar.SelectedDate = new DateTime(
                year: m_Calendar.SelectedDate.Year,
                month: calendarCell.transform.GetSiblingIndex() + 1,
                day: Mathf.Clamp(m_Calendar.SelectedDate.Day, min: 1,
                    max: DateTime.DaysInMonth(m_Calendar.SelectedDate.Year,
                        calendarCell.transform.GetSiblingIndex() + 1)),
                hour: m_Calendar.SelectedDate.Hour,
                minute: m_Calendar.SelectedDate.Minute,
                second: m_Calendar.SelectedDate.Second,
                millisecond: m_Calendar.SelectedDate.Millisecond,
                kind: m_Calendar.SelectedDate.Kind);
            // Runs after SelectedDate is set, so the calendar already holds the new month when
            // notified.
            m_Calendar.OnMonthSelected();
        }

        public void SetupCellsCulture(CultureInfo culture)
        {
            GetViewComponents();

            for (int i = 0; i < _calendarCells.Length; i++)
            {
                // GetAbbreviatedMonthName counts months from 1, so array position 0 shows month 1.
                _calendarCells[i].m_DayNumber.text = culture.DateTimeFormat.GetAbbreviatedMonthName(i + 1);
            }
        }

        public void SetupCellsLayout(DateTime date)
        {
            GetViewComponents();

            // Only while the transition state value is above 2 or the month picker is shown is the
            // matching month marked Selected; otherwise every cell is set to Current.
            for (int i = 0; i < _calendarCells.Length; i++)
            {
                // If currently within the month picker view
                if ((int)m_Calendar.m_TransitionState > 2 || m_Calendar.IsMonthPickerShown)
                {
                    // If month is in the current month
                    if (_calendarCells[i].transform.GetSiblingIndex() + 1 == date.Month)
                    {
                        _calendarCells[i].SetState(CalendarCell.CellState.Selected);
                    }
                    else
                    {
                        _calendarCells[i].SetState(CalendarCell.CellState.Current);
                    }
                }
                else
                {
                    _calendarCells[i].SetState(CalendarCell.CellState.Current);
                }
            }
        }

        private void GetViewComponents()
        {
            // An empty result is also looked up again, so a later call can still find cells added
            // afterwards.
            if (_calendarCells == null || _calendarCells.Length == 0)
            {
                _calendarCells = GetComponentsInChildren<CalendarCell>();
            }
        }
    }
}
