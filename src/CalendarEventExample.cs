/*
 * Logs the calendar's selected date when the change handler runs, then sets the selection to a
 * fixed date.
 */
using Paroxe.SuperCalendar;

public class CalendarEventExample : UnityEngine.MonoBehaviour {
	[UnityEngine.SerializeField]
	private Paroxe.SuperCalendar.Calendar m_Calendar;

	public void OnCalendarDateTimeChanged() {
		UnityEngine.Debug.Log(m_Calendar.SelectedDate);
		m_Calendar.SelectedDate = new System.DateTime(2020, 5, 2);
	}
}
