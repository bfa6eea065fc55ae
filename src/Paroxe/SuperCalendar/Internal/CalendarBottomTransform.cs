/*
 * Keeps this RectTransform's height in step with the content layout of the parent calendar's
 * second panel, resizing on each LayoutChanged event. The handler is attached in OnEnable and
 * detached in OnDisable, so it runs only while enabled.
 */
using Paroxe.SuperCalendar.Internal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Paroxe.SuperCalendar.Internal
{
    [UnityEngine.ExecuteInEditMode]
    public class CalendarBottomTransform : UIBehaviour
    {
        private Calendar m_Calendar;

        private void OnContentLayoutChanged (object obj) {
            if (m_Calendar.m_Panels[1].GetContentLayoutGroup() == null)
                return ;
            var rectTransform = transform as RectTransform;
            // Width stays; height is the layout's total height plus the panel's top padding minus
            // 3, e.g. 200 + 10 - 3 = 207.
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, m_Calendar.m_Panels[1].GetContentLayoutGroup()
           .TotalSize.y + m_Calendar.m_Panels[1].m_TopPadding - 3);
        }

        protected override void OnEnable()
        {
            m_Calendar = GetComponentInParent<Calendar>();
            if (m_Calendar.m_Panels[1].GetContentLayoutGroup() != null) {
            m_Calendar.m_Panels[1].GetContentLayoutGroup().LayoutChanged += OnContentLayoutChanged;
            }
        }

        protected override void OnDisable()
        {
            if (m_Calendar.m_Panels[1].GetContentLayoutGroup() != null) {
            m_Calendar.m_Panels[1].GetContentLayoutGroup().LayoutChanged -= OnContentLayoutChanged;
            }
        }
    }
}
