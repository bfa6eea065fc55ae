using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRect))]
public class ScrollRectToggler : MonoBehaviour {

	/// <summary>
	/// Static, so a drag on one toggler also blocks TurnOnScrollRect on every other instance.
	/// </summary>
	static bool lazyScrolling = false;	//While true (during a drag), TurnOnScrollRect won't turn the scroll rect back on.

	public Material onTopMaterial;

	/// <summary>
	/// Runs as a coroutine from BeginDragging or EndDragging. It walks every sibling of this
	/// object, including itself, so a parent must always exist.
	/// </summary>
	public IEnumerator ChangeThumbnailRenderOrder(bool beginDrag)
	{
		// Waits until the frame has finished rendering before swapping materials, so the change is
		// applied to the following frame.
		yield return new WaitForEndOfFrame();

		if (beginDrag)
		{
			for (int i = 0; i < this.transform.parent.childCount; i++)
			{
				ImageDrariTec img = this.transform.parent.GetChild(i).GetComponent<ImageDrariTec>();
				if (img != null)
				{
					// Only siblings that carry ImageDrariTec are touched on begin. Selected ones
					// are drawn with onTopMaterial and are not clipped by the mask. The rest are
					// reset.
					if (ImageSelector.currentlySelected.Contains(img))
					{
						foreach (RawImage rawImg in this.transform.parent.GetChild(i).GetComponentsInChildren<RawImage>())
						{
							rawImg.material = onTopMaterial;
							rawImg.maskable = false;
						}
						foreach (Image unityImg in this.transform.parent.GetChild(i).GetComponentsInChildren<Image>())
						{
							unityImg.material = onTopMaterial;
							unityImg.maskable = false;
						}
					}
					else
					{
						foreach (RawImage rawImg in this.transform.parent.GetChild(i).GetComponentsInChildren<RawImage>())
						{
							rawImg.material = null;
							rawImg.maskable = true;
						}
						foreach (Image unityImg in this.transform.parent.GetChild(i).GetComponentsInChildren<Image>())
						{
							unityImg.material = null;
							unityImg.maskable = true;
						}
					}
				}
			}
		}
		else
		{
			// On end, every sibling's images are reset, whether or not it has ImageDrariTec.
			for (int i = 0; i < this.transform.parent.childCount; i++)
			{
				foreach (RawImage rawImg in this.transform.parent.GetChild(i).GetComponentsInChildren<RawImage>())
				{
					rawImg.material = null;
					rawImg.maskable = true;
				}
				foreach (Image unityImg in this.transform.parent.GetChild(i).GetComponentsInChildren<Image>())
				{
					unityImg.material = null;
					unityImg.maskable = true;
				}
			}
		}
	}

	public void BeginDragging()			{lazyScrolling = true; StartCoroutine(ChangeThumbnailRenderOrder(true));}
	public void EndDragging()			{lazyScrolling = false; StartCoroutine(ChangeThumbnailRenderOrder(false));}

	public void TurnOffScrollRect()		{GetComponent<ScrollRect>().enabled = false;}
	public void TurnOnScrollRect()		{if (lazyScrolling == false) GetComponent<ScrollRect>().enabled = true;}
}
