/*
 * Shows a generated color gradient over two channels and tracks where the user has placed a
 * draggable indicator on it, as a position clamped to 0–1 on each axis. Pointer-down and drag turn
 * the screen point into that position, raise onValueChanged, then call Refresh. Refresh moves the
 * indicator and redraws every texture pixel for the current mode, with pickBarValue fixing the
 * third channel. Initialize sets up the rect and texture before anything else runs; Awake,
 * OnEnable and Refresh all call it, and a null check on areaRect makes it run only once. The
 * component owns the texture and destroys it with itself.
 */
namespace ColorPickerUtil {

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Area in which the user picks two channels of the color
/// </summary>
public class PickArea: Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement {
	/// <summary>
	/// Placed with anchoredPosition as a fraction of the area size, so its anchor must sit at the
	/// area's bottom-left corner for the origin to match normalizedPosition.
	/// </summary>
	[SerializeField]
	RectTransform indicator;
	[SerializeField]
	Image indicatorImage;
	/// <summary>
	/// Invoked when the picked position changes
	/// </summary>
	public ColorPickerVector2Event onValueChanged;
	[HideInInspector]
	public ColorPicker.ColorMode mode;
	/// <summary>
	/// Fixed value of the third channel in 0–1, scaled per mode: times 360 for hue, times 100 for
	/// Lab lightness, or mapped to -128..127 for Lab a and b.
	/// </summary>
	[HideInInspector]
	public float pickBarValue;
	[HideInInspector]
	public float lValue;

	//Runtime Values
	/// <summary>
	/// Coordinates of the indicator with origin at bottom left corner
	/// </summary>
	Vector2 normalizedPosition;
	//Values used to update the indicator
	/// <summary>
	/// RectTransform of gameObject
	/// </summary>
	RectTransform areaRect;
	/// <summary>
	/// Texture Generated to draw gradient
	/// </summary>
	Texture2D pickTexture;
	//Pointerdown
	Vector2 pointerOffset;

	public void OnInitializePotentialDrag(PointerEventData eventData) {
		// With no drag threshold, drag events begin on the first movement, so the indicator
		// follows the pointer at once.
		eventData.useDragThreshold = false;
	}
	protected override void OnEnable() {
		base.OnEnable();
		Initialize();
		// The texture is a quarter of the rect size, capped at 512 per side; an 800x300 rect gives
		// 200x75. Resizing leaves the pixels to be filled by the next Refresh.
		int width = (int)Mathf.Clamp(areaRect.rect.width*.25f,0,512);
		int height = (int)Mathf.Clamp(areaRect.rect.height*.25f,0,512);
		if (pickTexture.width!=width || pickTexture.height!=height) {
			pickTexture.Resize(width,height);
		}
    }
	public void OnDrag(PointerEventData eventData) {
		if (eventData.button!=PointerEventData.InputButton.Left) return;
		SetPositionFromPointer(eventData,eventData.pressEventCamera);
	}
	public void Initialize() {
		// areaRect doubles as the "already initialized" flag, so repeated calls return at once.
		if (areaRect!=null) return;
		areaRect = GetComponent<RectTransform>();
		int width = (int)Mathf.Clamp(areaRect.rect.width*.25f,0,512);
		int height = (int)Mathf.Clamp(areaRect.rect.height*.25f,0,512);
		pickTexture = new Texture2D(width,height);
		// Clamp wrapping keeps the edges of the stretched texture from sampling the opposite side.
		pickTexture.wrapMode = TextureWrapMode.Clamp;
		// Needs a RawImage on the same object to display the gradient.
		GetComponent<RawImage>().texture = pickTexture;
		transition = Transition.None;
	}
	protected override void Awake() {
		base.Awake();
		Initialize();
	}
	/// <summary>
	/// Manually set the value of the pick area
	/// </summary>
    public Vector2 NormalizedPosition {
    	get {return normalizedPosition;}
    	set {
	    	// Unlike pointer input, this setter redraws but does not invoke onValueChanged.
	    	normalizedPosition.x = Mathf.Clamp01(value.x);
	    	normalizedPosition.y = Mathf.Clamp01(value.y);
	    	Refresh();
    	}
	}
	public void LayoutComplete() {
	}
	public void Refresh() {
		Initialize();
		Vector2 indicatorPosition = new Vector2();
		// For example, (0.5, 0.25) on a 400x200 rect places the indicator at (200, 50).
		indicatorPosition.x = normalizedPosition.x*areaRect.rect.width;
		indicatorPosition.y = normalizedPosition.y*areaRect.rect.height;
		indicator.anchoredPosition = indicatorPosition;
		// Each case writes width times height pixels. x and y select the two free channels, so
		// x/width runs from 0 up to (width-1)/width and never reaches exactly 1.
		switch (mode) {
			case ColorPicker.ColorMode.HSV_H:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
				    	HsvColor hsv = new HsvColor();
				    	hsv.Hue = pickBarValue*360;
				    	hsv.Saturation = (float)x/(float)pickTexture.width;
				    	hsv.Value = (float)y/(float)pickTexture.height;
				    	hsv.Alpha = 1f;
						pickTexture.SetPixel(x,y,hsv.ToRgb());
					}
				}
			break;
			case ColorPicker.ColorMode.HSV_S:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
				    	HsvColor hsv = new HsvColor();
				    	hsv.Hue = (float)x/(float)pickTexture.width*360;
				    	hsv.Saturation = pickBarValue;
				    	hsv.Value = (float)y/(float)pickTexture.height;
				    	hsv.Alpha = 1f;
						pickTexture.SetPixel(x,y,hsv.ToRgb());
					}
				}
			break;
			case ColorPicker.ColorMode.HSV_V:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
				    	HsvColor hsv = new HsvColor();
				    	hsv.Hue = (float)x/(float)pickTexture.width*360;
				    	hsv.Saturation = (float)y/(float)pickTexture.height;
				    	hsv.Value = pickBarValue;
				    	hsv.Alpha = 1f;
						pickTexture.SetPixel(x,y,hsv.ToRgb());
					}
				}
			break;
			case ColorPicker.ColorMode.RGB_R:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						Color color = new Color();
						color.r = pickBarValue;
						color.g = (float)y/(float)pickTexture.height;
						color.b = (float)x/(float)pickTexture.width;
						color.a = 1f;
						pickTexture.SetPixel(x,y,color);
					}
				}
			break;
			case ColorPicker.ColorMode.RGB_G:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						Color color = new Color();
						color.r = (float)y/(float)pickTexture.height;
						color.g = pickBarValue;
						color.b = (float)x/(float)pickTexture.width;
						color.a = 1f;
						pickTexture.SetPixel(x,y,color);
					}
				}
			break;
			case ColorPicker.ColorMode.RGB_B:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						Color color = new Color();
						color.r = (float)x/(float)pickTexture.width;
						color.g = (float)y/(float)pickTexture.height;
						color.b = pickBarValue;
						color.a = 1f;
						pickTexture.SetPixel(x,y,color);
					}
				}
			break;
			case ColorPicker.ColorMode.Lab_L:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						LabColor lab = new LabColor();
						lab.Lightness = pickBarValue*100;
						// a and b map to -128 at x=0 and approach 127 at the far edge.
						lab.GreenRed = (float)x/(float)pickTexture.width*255-128;
						lab.BlueYellow = (float)y/(float)pickTexture.height*255-128;
						lab.Alpha = 1f;
						pickTexture.SetPixel(x,y,lab.ToRgb());
					}
				}
			break;
			case ColorPicker.ColorMode.Lab_a:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						LabColor lab = new LabColor();
						lab.Lightness = (float)y/(float)pickTexture.height*100;
						lab.GreenRed = pickBarValue*255-128;
						lab.BlueYellow = (float)x/(float)pickTexture.width*255-128;
						lab.Alpha = 1f;
						pickTexture.SetPixel(x,y,lab.ToRgb());
					}
				}
			break;
			case ColorPicker.ColorMode.Lab_b:
				for(int y=0;y<pickTexture.height;y+=1) {
					for(int x=0;x<pickTexture.width;x+=1) {
						LabColor lab = new LabColor();
						lab.Lightness = (float)y/(float)pickTexture.height*100;
						lab.GreenRed = (float)x/(float)pickTexture.width*255-128;
						lab.BlueYellow = pickBarValue*255-128;
						lab.Alpha = 1f;
						pickTexture.SetPixel(x,y,lab.ToRgb());
					}
				}
			break;
		}
		// Apply uploads the SetPixel changes; without it the drawn texture stays unchanged on
		// screen.
		pickTexture.Apply();
		// Indicator is black when lValue exceeds 62 and white otherwise.
		if (lValue>62f)
			indicatorImage.color = Color.black;
		else
			indicatorImage.color = Color.white;
    }
	void SetPositionFromPointer(PointerEventData eventData, Camera cam) {
		Vector2 localPoint;
		// A point that cannot be mapped into the rect leaves the position unchanged.
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(areaRect, eventData.position, cam, out localPoint)) return;
		// rect.position is the lower-left corner relative to the pivot. With a centered 400x200
		// rect it is (-200, -100), so local (0, 0) becomes (200, 100), giving (0.5, 0.5).
		localPoint -= areaRect.rect.position;
		// Subtracting pointerOffset keeps the indicator from jumping when it is grabbed off its
		// anchor point.
		normalizedPosition.x = Mathf.Clamp01((localPoint.x - pointerOffset.x) / areaRect.rect.width);
		normalizedPosition.y = Mathf.Clamp01((localPoint.y - pointerOffset.y) / areaRect.rect.height);
		// Listeners are notified before the redraw.
		onValueChanged.Invoke(normalizedPosition);
		Refresh();
	}
	public override void OnPointerDown(PointerEventData eventData) {
		if (eventData.button!=PointerEventData.InputButton.Left) return;
		base.OnPointerDown(eventData);
		// A press on the indicator stores the grab point inside it for later drags. A press
		// elsewhere moves the indicator there immediately with zero offset.
		pointerOffset = Vector2.zero;
		if (RectTransformUtility.RectangleContainsScreenPoint(indicator, eventData.position, eventData.enterEventCamera)) {
			Vector2 localPoint;
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(indicator, eventData.position, eventData.pressEventCamera, out localPoint))
				pointerOffset = localPoint;
		} else {
			SetPositionFromPointer(eventData,eventData.pressEventCamera);
		}
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		// Frees the texture created in Initialize.
		DestroyImmediate(pickTexture);
	}
	/// <summary>
	/// Empty members required by ICanvasElement.
	/// </summary>
	public void Rebuild(CanvasUpdate executing) {
	}
	public void GraphicUpdateComplete() {
	}
}
}
