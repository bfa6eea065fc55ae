// Stand-in for Paroxe SuperCalendar's CalendarCell, written from what its callers use (the day, month and year
// pickers): one cell of a picker's grid, its text (m_DayNumber) and its state (another month's day, one of the shown
// month or year, the selected one). A click on the cell hands it to the picker above it (its ICalendarCellHandler).
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    public class CalendarCell : UIBehaviour, IPointerClickHandler
    {
        public enum CellState { Other, Current, Selected }

        public TextMeshProUGUI m_DayNumber;

        public CellState State { get; private set; } = CellState.Current;

        /// <summary>The state, shown by the text: grey for another month, bold for the selected cell.</summary>
        public void SetState(CellState state)
        {
            State = state;
            m_DayNumber.color = state == CellState.Other ? new Color(0.6f, 0.6f, 0.6f, 1f) : state == CellState.Selected ? new Color(0f, 0.47f, 0.84f, 1f) : new Color(0.1f, 0.1f, 0.1f, 1f);
            m_DayNumber.fontStyle = state == CellState.Selected ? FontStyles.Bold : FontStyles.Normal;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            GetComponentInParent<ICalendarCellHandler>()?.OnCellSelected(this);
        }
    }
}
