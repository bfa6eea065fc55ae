/*
 * Gives the day picker a public method that takes a culture for setting up its cells.
 */
namespace Paroxe.SuperCalendar.Internal
{
    using System.Globalization;
    using UnityEngine.EventSystems;

    public partial class CalendarDayPicker : UIBehaviour, IYearPickerView
    {
        public void SetupCellsCulture(CultureInfo cultureInfo)
        {
        }
    }
}
