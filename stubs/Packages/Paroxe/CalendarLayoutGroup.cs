// Stand-in for Paroxe SuperCalendar's CalendarLayoutGroup, written from what its callers use (CalendarBottomContent,
// CalendarBottomTransform): lays a picker's cells out in a grid, row by row from the top left in sibling order, and
// reports each layout with the grid's total size.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Paroxe.SuperCalendar.Internal
{
    public class CalendarLayoutGroup : LayoutGroup
    {
        public int m_Columns = 7;
        public Vector2 m_CellSize = new Vector2(40f, 30f);
        public Vector2 m_Spacing = new Vector2(2f, 2f);

        /// <summary>The size of the laid-out grid.</summary>
        public Vector2 TotalSize { get; private set; }
        /// <summary>Raised after each layout, with this group.</summary>
        public event Action<object> LayoutChanged;

        public override void SetLayoutHorizontal()
        {
            int count = 0;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform rt) || !child.gameObject.activeSelf) continue;
                rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0f, 1f);
                rt.sizeDelta = m_CellSize;
                rt.anchoredPosition = new Vector2(padding.left + count % m_Columns * (m_CellSize.x + m_Spacing.x),
                                                  -padding.top - count / m_Columns * (m_CellSize.y + m_Spacing.y));
                count++;
            }
            int rows = (count + m_Columns - 1) / m_Columns, columns = Math.Min(count, m_Columns);
            TotalSize = new Vector2(columns * m_CellSize.x + Math.Max(0, columns - 1) * m_Spacing.x + padding.horizontal,
                                    rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y + padding.vertical);
            LayoutChanged?.Invoke(this);
        }
    }
}
