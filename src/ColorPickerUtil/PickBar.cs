/*
 * A vertical slider for one color channel: it paints a one-pixel-wide gradient texture into its
 * RawImage and moves an indicator along the rect's height to show a value from 0 to 1. Pointer
 * presses and drags turn the pointer's local y into that value, raise onValueChanged and redraw.
 * Refresh reads mode to pick which channel varies along the height, and fills the other channels
 * from pickAreaValue, so set both before calling it. Initialize runs lazily from Awake, OnEnable
 * and Refresh, and OnDestroy destroys the texture it creates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ColorPickerUtil
{
	public class PickBar : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
	{
		[SerializeField]
		private RectTransform indicator = null;
		/// <summary>
		/// Raised only from pointer input; setting Value redraws without invoking it.
		/// </summary>
		public ColorPickerFloatEvent onValueChanged = null;

		[HideInInspector]
		public ColorPicker.ColorMode mode;
		[HideInInspector]
		public Vector2 pickAreaValue = new Vector2();

		RectTransform container;

		Texture2D texture;

		/// <summary>
		/// Pointer position local to the indicator, captured when a press lands on it and
		/// subtracted during drags so the indicator keeps its grab point instead of jumping; zero
		/// otherwise.
		/// </summary>
		Vector2 _offset = Vector2.zero;

		/// <summary>
		/// Fraction of the container height, kept within 0..1.
		/// </summary>
		float _value;

		public void Initialize()
		{
			// A non-null container marks initialization as done, so repeated calls from Awake,
			// OnEnable and Refresh reuse one texture.
			if (container != null) return;

			container = GetComponent<RectTransform>();

			// One texture row per four units of rect height, capped at 512: height 400 gives 100
			// rows, height 3000 gives 512; the single column is stretched across the width.
			int pixels = (int)Mathf.Clamp(container.rect.height * 0.25f, 0, 512);
            texture = new Texture2D(1, pixels);
			texture.wrapMode = TextureWrapMode.Clamp;
			GetComponent<RawImage>().texture = texture;

            // Disables Selectable's color or sprite transition so pressing does not tint the bar.
            transition = Transition.None;
		}

		protected override void Awake()
		{
			base.Awake();
			Initialize();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Initialize();

			// Same sizing rule as Initialize; if the rect height changed while disabled, the
			// texture is resized and repainted.
			int pixelSize = (int)Mathf.Clamp(container.rect.height * 0.25f, 0, 512);
			if(texture.height != pixelSize)
			{
				texture.Resize(1, pixelSize);
				Refresh();
			}
		}

		private void UpdateValueFromPointer(PointerEventData eventData, Camera cam)
		{
            Vector2 position;
            // Leaves the value untouched when the screen point cannot be mapped into the
            // container's plane.
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, cam, out position))
            {
                return;
            }

			// rect.position is the bottom-left corner, so after this y counts from the bottom
			// edge: with height 200 and a centered pivot, local y 50 becomes 150, giving 0.75 with
			// zero offset.
			position -= container.rect.position;
			_value = Mathf.Clamp01((position.y - _offset.y) / container.rect.height);

			onValueChanged.Invoke(_value);

			Refresh();
		}

        #region IDragHandler implementation
        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            UpdateValueFromPointer(eventData, eventData.pressEventCamera);
        }
        #endregion

        #region OnPointerDown implementation
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            base.OnPointerDown(eventData);

            // Reset on every press so an offset from an earlier grab of the indicator does not
            // carry over.
            _offset = Vector2.zero;
            // A press on the indicator only records the grab offset and leaves the value as is; a
            // press elsewhere jumps the value to the pointer at once.
            if (RectTransformUtility.RectangleContainsScreenPoint(indicator, eventData.position, eventData.enterEventCamera))
            {
                Vector2 localMousePos;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(indicator, eventData.position, eventData.pressEventCamera, out localMousePos))
                {
                    _offset = localMousePos;
                }
            }
            else
            {
                UpdateValueFromPointer(eventData, eventData.pressEventCamera);
            }
        }
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();

			// The texture was made with new in Initialize, so it has to be destroyed explicitly
			// along with the component.
			Object.DestroyImmediate(texture);
        }

        public float Value
        {
            get
            {
                return _value;
            }
            // Clamps and redraws only; onValueChanged is not raised here.
            set
            {
                _value = Mathf.Clamp01(value);
                Refresh();
            }
        }

        #region IInitializePotentialDragHandler implementation

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // Turning off the drag threshold makes OnDrag fire from the first pixel of movement.
            eventData.useDragThreshold = false;
        }
        #endregion
        #region ICanvasElement implementation

        /// <summary>
        /// These ICanvasElement members do nothing; redraws happen through Refresh.
        /// </summary>
        public void Rebuild(CanvasUpdate update)
        {
        }

        public void LayoutComplete()
        {

        }

        public void GraphicUpdateComplete()
        {

        }
        UnityEngine.Transform UnityEngine.UI.ICanvasElement.transform => transform;


        #endregion

        public void Refresh()
        {
            Initialize();

            // The indicator's anchored y is value times height, e.g. 0.5 on a 200-high rect gives
            // 100.
            indicator.anchoredPosition = new Vector2(0, ((_value) * container.rect.height));

            // Row i maps to i / height, so with 100 rows the top row reaches 0.99 and never
            // exactly 1.
            switch (mode)
            {
                case ColorPicker.ColorMode.HSV_H:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            HsvColor col = new HsvColor();
                            // Hue spans 0..360 up the bar, with saturation and value at full.
                            col.Hue = ((float)i / (float) texture.height) * 360;
                            col.Saturation = 1;
                            col.Value = 1;
                            col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
                case ColorPicker.ColorMode.HSV_S:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            HsvColor col = new HsvColor();
                            // Hue comes from x and value from y, so the bar shows saturation for
                            // the area's current point.
                            col.Hue = pickAreaValue.x * 360;
                            col.Saturation = ((float) i / (float) texture.height);
                            col.Value = pickAreaValue.y;
                            col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
                case ColorPicker.ColorMode.HSV_V:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            HsvColor col = new HsvColor();
                            col.Hue = pickAreaValue.x * 360;
                            col.Saturation = pickAreaValue.y;
                            col.Value = ((float) i / (float) texture.height);
                            col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
                // R varies with the row, while green comes from y and blue from x.
                case ColorPicker.ColorMode.RGB_R:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            Color col = new Color();
							col.r = ((float)i / (float) texture.height);
							col.g = pickAreaValue.y;
                            col.b = pickAreaValue.x;
							col.a = 1;
                            texture.SetPixel(j, i, col);
                        }
                    }
                    break;
                // G varies with the row, while red comes from y and blue from x.
                case ColorPicker.ColorMode.RGB_G:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {

                            Color col = new Color();
                            col.r = pickAreaValue.y;
                            col.g = ((float)i / (float) texture.height);
                            col.b = pickAreaValue.x;
                            col.a = 1;
                            texture.SetPixel(j, i, col);
                        }
                    }
                    break;
                // B varies with the row, while red comes from x and green from y.
                case ColorPicker.ColorMode.RGB_B:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {

                            Color col = new Color();
							col.r = pickAreaValue.x;
							col.g = pickAreaValue.y;
							col.b = ((float)i / (float) texture.height);
							col.a = 1;
							texture.SetPixel(j, i, col);
                        }
                    }
                    break;
                // Lightness spans 0..100; the a and b axes map 0..1 onto -128..127, so 0.5 gives
                // -0.5.
                case ColorPicker.ColorMode.Lab_L:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            LabColor col = new LabColor();
                            col.Lightness = ((float) i / (float) texture.height) * 100;
							col.GreenRed = (pickAreaValue.x * 255 - 128);
							col.BlueYellow = (pickAreaValue.y * 255 - 128);
							col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
                case ColorPicker.ColorMode.Lab_a:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
                            LabColor col = new LabColor();
							// L comes from y and b from x, while a varies with the row.
							col.Lightness = (pickAreaValue.y * 100);
							col.GreenRed = (((float)i / (float)texture.height) * 255 - 128);
							col.BlueYellow = (pickAreaValue.x * 255 - 128);
							col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
                case ColorPicker.ColorMode.Lab_b:
                    for (var i = 0; i < texture.height; i++)
                    {
                        for (var j = 0; j < texture.width; j++)
                        {
							LabColor col = new LabColor();
							// L comes from y and a from x, while b varies with the row.
							col.Lightness = (pickAreaValue.y * 100);
							col.GreenRed = (pickAreaValue.x * 255 - 128);
							col.BlueYellow = (((float)i / (float)texture.height) * 255 - 128);
							col.Alpha = 1;

                            texture.SetPixel(j, i, col.ToRgb());
                        }
                    }
                    break;
            }

            // Uploads the SetPixel changes to the GPU; without it the RawImage keeps showing the
            // old gradient.
            texture.Apply();

        }
    }
}
