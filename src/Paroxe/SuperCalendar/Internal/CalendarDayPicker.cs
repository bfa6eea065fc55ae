/*
 * Turns a click on one cell of a month grid into a date and stores it as the calendar's selected
 * date, keeping its time of day and Kind. Cells before the month's first weekday map to the
 * previous month, and cells past its last day map to the next. OnEnable calls GetViewComponents
 * after the base enable. The culture hooks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using System.Globalization;

namespace Paroxe.SuperCalendar.Internal {
    public partial class CalendarDayPicker : UIBehaviour, IYearPickerView {
        public Calendar m_Calendar;

        private CalendarCell[] cells;

        protected override void OnEnable() {
            base.OnEnable();
            GetViewComponents();
        }

        public void OnCellSelected(CalendarCell _CalendarCell) {
            // The cell's sibling order is its grid index. Index 0 matches DayOfWeek.Sunday, which
            // is 0.
            int dayIndex = _CalendarCell.transform.GetSiblingIndex();
            int firstDayIndex, numDays, lastMonthNumDays;

            // The weekday number of the 1st is how many leading cells belong to the previous
            // month.
            firstDayIndex = (int) new DateTime(m_Calendar.SelectedDate.Year, m_Calendar.SelectedDate.Month, 1).DayOfWeek;
            numDays = DateTime.DaysInMonth(m_Calendar.SelectedDate.Year, m_Calendar.SelectedDate.Month);

            lastMonthNumDays = 0;
            // January's previous month is December of the prior year.
            if (m_Calendar.SelectedDate.Month == 1) {
                lastMonthNumDays = DateTime.DaysInMonth(m_Calendar.SelectedDate.Year - 1, 12);
            } else {
                lastMonthNumDays = DateTime.DaysInMonth(m_Calendar.SelectedDate.Year, m_Calendar.SelectedDate.Month - 1);
            }


            // Example: the month starts Wednesday (3) and the previous month has 30 days, so index
            // 1 gives day 30 - 3 + 1 + 1 = 29.
            if (dayIndex < firstDayIndex) {
                m_Calendar.SelectedDate = new DateTime(m_Calendar.SelectedDate.AddMonths(-1).Year, m_Calendar.SelectedDate.AddMonths(-1).Month, lastMonthNumDays - firstDayIndex + dayIndex + 1, m_Calendar.SelectedDate.AddMonths(-1).Hour, m_Calendar.SelectedDate.AddMonths(-1).Minute, m_Calendar.SelectedDate.AddMonths(-1).Second, m_Calendar.SelectedDate.AddMonths(-1).Millisecond, m_Calendar.SelectedDate.AddMonths(-1).Kind);
            } else if (dayIndex > firstDayIndex + numDays - 1) {
                // Example: firstDayIndex 3 and 31 days put the last in-month cell at index 33, so
                // index 35 gives day 35 - 31 - 3 + 1 = 2 of the next month.
                m_Calendar.SelectedDate = new DateTime(m_Calendar.SelectedDate.AddMonths(1).Year, m_Calendar.SelectedDate.AddMonths(1).Month, dayIndex - numDays - firstDayIndex + 1, m_Calendar.SelectedDate.AddMonths(1).Hour, m_Calendar.SelectedDate.AddMonths(1).Minute, m_Calendar.SelectedDate.AddMonths(1).Second, m_Calendar.SelectedDate.AddMonths(1).Millisecond, m_Calendar.SelectedDate.AddMonths(1).Kind);
            } else {
                // Example: index 3 with firstDayIndex 3 gives day 1.
                m_Calendar.SelectedDate = new DateTime(m_Calendar.SelectedDate.Year, m_Calendar.SelectedDate.Month, dayIndex - firstDayIndex + 1, m_Calendar.SelectedDate.Hour, m_Calendar.SelectedDate.Minute, m_Calendar.SelectedDate.Second, m_Calendar.SelectedDate.Millisecond, m_Calendar.SelectedDate.Kind);
            }

            // The calendar is notified only after SelectedDate has been set.
            m_Calendar.OnDaySelected();
        }

        public void OnCultureChanged(CultureInfo _CultureInfo) {
        }

        public void OnCultureSet(CultureInfo _CultureInfo) {
        }

        public void OnCultureUpdated(CultureInfo _CultureInfo) {
        }

        public void OnCultureApplied(CultureInfo _CultureInfo) {
        }
    }
}
