using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    /// <summary>
    /// Moves a RectTransform with the pointer, keeping its offset from the grab point, and keeps it
    /// inside a drag area.
    /// </summary>
    public class WindowDragger : UIBehaviour, IBeginDragHandler, IDragHandler
    {
		[HeaderAttribute("Resources")]
		public RectTransform dragArea;
		public RectTransform dragObject;
		private Vector2 dragStartLocalPoint;
		private Vector3 dragStartPosition;
		[HeaderAttribute("Settings")]
		public bool topOnDrag = true;

		/// <summary>
		/// When dragArea is unset, falls back to the topmost RectTransform ancestor of this object.
		/// </summary>
		private RectTransform DragAreaInternal
		{
			get
			{
				if (this.dragArea == null)
				{
					RectTransform rectTransform = base.transform as RectTransform;
					while (rectTransform.parent is RectTransform)
					{
						rectTransform = (rectTransform.parent as RectTransform);
					}
					return rectTransform;
				}
				return this.dragArea;
			}
		}
		public void Start()
		{
			if (dragArea == null)
			{
				try
				{
					// With no Canvas in the scene, indexing the empty result throws, which the
					// catch turns into a logged error.
					Canvas canvas = ((UnityEngine.Object.FindObjectsOfType(typeof(Canvas)))[0] as Canvas);
					dragArea = canvas.GetComponent<RectTransform>();
				}
				catch
				{
					Debug.LogError("<b>[Movable Window]</b> Drag Area has not been assigned.");
				}
			}
		}

		private RectTransform DragObjectInternal
		{
			get
			{
				if (this.dragObject == null)
				{
					return base.transform as RectTransform;
				}
				return this.dragObject;
			}
		}
		public void OnBeginDrag(PointerEventData eventData)
		{
			this.dragStartPosition = this.DragObjectInternal.localPosition;
			// Records where the drag began in the drag area's local space, so OnDrag moves by the
			// offset rather than snapping the object to the pointer.
			RectTransformUtility.ScreenPointToLocalPointInRectangle((this.DragAreaInternal), eventData.position, eventData.pressEventCamera, out this.dragStartLocalPoint);
            base.gameObject.transform.SetAsLastSibling();
            if (topOnDrag == true)
            {
                this.DragObjectInternal.transform.SetAsLastSibling();
            }
		}

		public void OnDrag(PointerEventData eventData)
		{
			Vector2 a;
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle((DragAreaInternal), eventData.position, eventData.pressEventCamera, out a))
			{
				// E.g. start point (100,50) and current point (130,40) give offset (30,-10), added
				// to the starting position.
				Vector3 b = a - this.dragStartLocalPoint;
				this.DragObjectInternal.localPosition = this.dragStartPosition + b;
			}
			// Clamping runs even when the point conversion fails.
			ClampToArea();
		}

		private void ClampToArea()
		{
			Vector3 localPosition = this.DragObjectInternal.localPosition;
			// Limits put the object's rect edges onto the area's edges: area min x -400 and object
			// min x -50 give a lowest x of -350.
			Vector3 b = this.DragAreaInternal.rect.min - this.DragObjectInternal.rect.min;
			Vector3 a = this.DragAreaInternal.rect.max - this.DragObjectInternal.rect.max;
			localPosition.x = Mathf.Clamp(this.DragObjectInternal.localPosition.x, b.x, a.x);
			localPosition.y = Mathf.Clamp(this.DragObjectInternal.localPosition.y, b.y, a.y);
			this.DragObjectInternal.localPosition = localPosition;
		}
	}
}
