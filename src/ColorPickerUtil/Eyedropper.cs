/*
 * Lets the user pick a color from the screen. StartSampling shows a full-screen blocker and starts
 * a coroutine. Each frame, the coroutine copies the screen pixels around the cursor into a small
 * texture, takes the center pixel as the new color, raises onValueChanged and tints the target
 * graphic. Update ends sampling: Escape restores the starting color, while a left click or a
 * single touch keeps the sampled one, and onEndSampling is raised either way.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ColorPickerUtil
{
	public class Eyedropper : MonoBehaviour
	{
		[SerializeField]
		private RectTransform blocker;
		public Image targetGraphic;
		public EyedropperPreview preview;
		public ColorPickerColorEvent onValueChanged;
		public ColorPickerColorEvent onEndSampling;
		[Tooltip("Keep/Discard preview image when sampling ends")]
		public bool keepPreview = true;
		[HideInInspector]
		public Color currentColor;
		[HideInInspector]
		public Color newColor;
		private Texture2D previewImage;
		/// <summary>
		/// Number of pixels read on each side of the cursor; it stays zero without a preview, so
		/// each sample is a single pixel.
		/// </summary>
		private int previewImageExtraBorder;
		private bool isSampling;
		private IEnumerator SampleLoop()
		{
			// ReadPixels copies from the rendered screen, so each read waits for the frame to
			// finish.
			yield return new WaitForEndOfFrame();
			while (this.isSampling)
			{
				// Skips frames where the square around the cursor would extend past the screen
				// edge; newColor then keeps its last value.
				if (Input.mousePosition.x > (float)this.previewImageExtraBorder && Input.mousePosition.y > (float)this.previewImageExtraBorder && Input.mousePosition.x < (float)Screen.width - (float)this.previewImageExtraBorder - 1f && Input.mousePosition.y < (float)Screen.height - (float)this.previewImageExtraBorder - 1f)
				{
					Rect source = new Rect(Input.mousePosition.x - (float)this.previewImageExtraBorder, Input.mousePosition.y - (float)this.previewImageExtraBorder, (float)(this.previewImageExtraBorder * 2 + 1), (float)(this.previewImageExtraBorder * 2 + 1));
					this.previewImage.ReadPixels(source, 0, 0, false);
					this.previewImage.Apply();
					// The cursor pixel sits at the texture center: with resolution 4 the texture
					// is 9x9 and the center is (4,4).
					this.newColor = this.previewImage.GetPixel(this.previewImageExtraBorder, this.previewImageExtraBorder);
					this.onValueChanged.Invoke(this.newColor);
					if (this.targetGraphic != null)
					{
						this.targetGraphic.color = this.newColor;
					}
				}
				yield return new WaitForEndOfFrame();
			}
		}
		private void OnDestroy()
		{
			if (this.previewImage != null)
			{
				UnityEngine.Object.Destroy(this.previewImage);
			}
		}
		private void Awake()
		{
			this.CreatePreviewTexture();
		}
		/// <summary>
		/// Sizes the texture to the square that SampleLoop reads; point filtering keeps the
		/// enlarged preview pixels sharp.
		/// </summary>
		private void CreatePreviewTexture()
		{
			if (this.preview == null)
			{
				this.previewImage = new Texture2D(1, 1, TextureFormat.RGB24, false);
				return;
			}
			this.previewImageExtraBorder = this.preview.resolution;
			int num = this.previewImageExtraBorder * 2 + 1;
			this.previewImage = new Texture2D(num, num, TextureFormat.RGB24, false);
			this.previewImage.filterMode = FilterMode.Point;
			this.preview.image.texture = this.previewImage;
		}
		public void StartSampling()
		{
			if (this.blocker == null)
			{
				return;
			}
			// Reparented to the root and stretched to its full size, the blocker covers the whole
			// UI while sampling.
			this.blocker.SetParent(base.transform.root, false);
			this.blocker.gameObject.SetActive(true);
			this.blocker.anchorMin = Vector2.zero;
			this.blocker.anchorMax = Vector2.one;
			this.blocker.anchoredPosition = Vector2.zero;
			this.blocker.sizeDelta = Vector2.zero;
			if (this.targetGraphic != null)
			{
				this.currentColor = this.targetGraphic.color;
			}
			if (this.preview != null)
			{
				this.preview.image.texture = this.previewImage;
			}
			// StopSampling clears this flag, which ends SampleLoop after its next yield.
			this.isSampling = true;
			base.StartCoroutine(this.SampleLoop());
		}
		public void StopSampling(bool cancel = false)
		{
			if (this.blocker == null)
			{
				return;
			}
			this.blocker.SetParent(base.transform, false);
			this.blocker.gameObject.SetActive(false);
			if (cancel)
			{
				// Cancelling restores the color that StartSampling saved from the target graphic.
				this.newColor = this.currentColor;
			}
			if (this.targetGraphic != null)
			{
				this.targetGraphic.color = this.newColor;
			}
			if (this.preview != null && !this.keepPreview)
			{
				this.preview.image.texture = null;
			}
			this.onEndSampling.Invoke(this.newColor);
			this.isSampling = false;
		}
		private void Update()
		{
			if (!this.isSampling)
			{
				return;
			}
			if (Input.GetKey(KeyCode.Escape))
			{
				this.StopSampling(true);
				return;
			}
			// A click or tap confirms the last sampled color.
			if (Input.GetMouseButton(0) || Input.touchCount == 1)
			{
				this.StopSampling(false);
				return;
			}
		}
	}
}
