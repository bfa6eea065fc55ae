// Stand-in for Paroxe SuperCalendar's Calendar (the pack's other scripts are in src/Paroxe/SuperCalendar), written
// from what its callers use (the pickers, the needles, the bottom panels, CalendarEventExample): the date and time the
// calendar holds, the day, month and year pickers below it (each an ICalendarCellHandler) laid out for that date, and
// which of their panels is shown. A year chosen shows the months, a month chosen shows the days, a day chosen marks
// the date as selected. Each change of the date raises m_DateTimeChanged; SecondUpdate reports the date each second.
using System;
using System.Globalization;
using Paroxe.SuperCalendar.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar
{
    public class Calendar : UIBehaviour
    {
        /// <summary>The bottom panels by their index in m_Panels.</summary>
        public enum View { Months = 0, Days = 1, Years = 2 }
        public enum TransitionState { None, Showing, Hiding }

        /// <summary>The bottom panels: [0] the month picker, [1] the day picker (its grid sizes the bottom: CalendarBottomTransform), [2] the year picker.</summary>
        public CalendarBottomContent[] m_Panels;
        /// <summary>The panels animate when they switch (false: they switch at once).</summary>
        public bool AnimatedTransitions = true;
        /// <summary>0: the date is marked in the pickers once the user has chosen a day; any other value: always.</summary>
        public int SelectionMode;
        /// <summary>The first year the year picker shows (one year a cell).</summary>
        public int StartYear = 2016;
        /// <summary>Raised when the date changes.</summary>
        public UnityEvent m_DateTimeChanged = new UnityEvent();
        /// <summary>The switch of the bottom panels under way (data: the panels animate themselves).</summary>
        [NonSerialized] public TransitionState m_TransitionState;

        /// <summary>The date and time, reported once a second and when it changes.</summary>
        public event Action<DateTime> SecondUpdate;

        DateTime date = DateTime.Today;
        View view = View.Days;
        float secondTimer;

        /// <summary>The date and time the calendar holds.</summary>
        public DateTime SelectedDate
        {
            get => date;
            set
            {
                if (value == date) return;
                date = value;
                Refresh();
                SecondUpdate?.Invoke(date);
                m_DateTimeChanged.Invoke();
            }
        }
        /// <summary>The callers' other name of SelectedDate.</summary>
        public DateTime CurrentDateTime { get => SelectedDate; set => SelectedDate = value; }

        /// <summary>The user has chosen a day.</summary>
        public bool HasSelectedDate { get; private set; }

        public bool IsMonthPickerShown => view == View.Months;

        void Start()
        {
            foreach (var handler in GetComponentsInChildren<ICalendarCellHandler>(true)) handler.SetupCellsCulture(CultureInfo.CurrentCulture);
            Refresh();
            for (int i = 0; i < m_Panels.Length; i++)
                if (i == (int)view) m_Panels[i].ShowImmediate(); else m_Panels[i].HideImmediate();
        }

        void Update()
        {
            secondTimer += Time.deltaTime;
            if (secondTimer < 1f) return;
            secondTimer = 0f;
            SecondUpdate?.Invoke(date);
        }

        public void OnDaySelected()
        {
            HasSelectedDate = true;
            Refresh();
        }

        public void OnMonthSelected() => Show(View.Days);

        public void OnYearSelected() => Show(View.Months);

        void Show(View next)
        {
            if (next != view)
            {
                m_Panels[(int)view].Hide(false, 0f);
                m_Panels[(int)next].Show(false, 0f);
                view = next;
            }
            Refresh();
        }

        /// <summary>Every picker lays its cells out for the date.</summary>
        void Refresh()
        {
            foreach (var handler in GetComponentsInChildren<ICalendarCellHandler>(true)) handler.SetupCellsLayout(date);
        }
    }
}
