/*
 * Seeds a shared colour picker with an image's colour, then applies the picked colour or passes a
 * cancel on through its own events.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
public class ColorPickingButton : MonoBehaviour
{

	public Image targetGraphic;
	public ColorPicker colorPicker;

	public ColorPickerColorEvent onEndPick;
	public UnityEngine.Events.UnityEvent onCancel;

	public void OnColorPickerOpen()
	{
		if (targetGraphic != null)
		{
			colorPicker.Color = targetGraphic.color;
		}
		// These subscriptions last for one pick only, because SetColor and CancelColorPicker each
		// remove both, so later picks made for other owners don't reach this button.
		colorPicker.onEndPick.AddListener(SetColor);
		colorPicker.onCancel.AddListener(CancelColorPicker);
		
	}

	void SetColor(Color color)
	{
		if (targetGraphic != null)
		{
			targetGraphic.color = color;
		}
		onEndPick.Invoke(color);
		colorPicker.onEndPick.RemoveListener(SetColor);
		colorPicker.onCancel.RemoveListener(CancelColorPicker);
	}
	
	void CancelColorPicker()
	{
		onCancel.Invoke();
		colorPicker.onEndPick.RemoveListener(SetColor);
		colorPicker.onCancel.RemoveListener(CancelColorPicker);
	}
}
}
