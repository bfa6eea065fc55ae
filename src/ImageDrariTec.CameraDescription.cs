/*
 * Releases the image texture from several lifecycle handlers and builds a comma-separated camera
 * description from JPEG metadata fields. The handlers all delegate to ReleaseImageTexture. The
 * description appends each non-empty field in a fixed order: make, model, lens, focal length,
 * exposure, f-number, ISO.
 */
using System;
using UnityEngine;

public partial class ImageDrariTec : MonoBehaviour
{
	public bool IsSpecialFormat()
	{
		// Regular_mono always yields false, even if DefaultFormatValue casts to it.
		if (imageFormat != ImageFormat.Regular_mono)
		{
			return imageFormat == (ImageFormat)DefaultFormatValue;
		}
		return false;
	}

	private void RefreshImageInfo()
	{
		ReleaseImageTexture();
	}

	public void ReleaseImage3()
	{
		// The field is cleared before Destroy, so it never points at a destroyed texture.
		Texture2D previousImage = image;
		image = null;
		if (ownsImageTexture && previousImage != null)
		{
			UnityEngine.Object.Destroy(previousImage);
		}
		// Ownership resets to false so the next assigned texture is treated as borrowed unless
		// changed.
		ownsImageTexture = false;
	}

	private void HandleDisable()
	{
		ReleaseImageTexture();
	}

	private void HandleDestroy()
	{
		ReleaseImageTexture();
	}

	private void HandleQuit()
	{
		ReleaseImageTexture();
	}

	private string BuildCameraDescription()
	{
		string text = string.Empty;
		// Make is skipped when the model already contains it, ignoring case; make "Canon" with
		// model "Canon EOS R" adds only the model.
		if (!string.IsNullOrEmpty(jpegCameraMake) && (string.IsNullOrEmpty(jpegCameraModel) || !jpegCameraModel.Contains(jpegCameraMake, StringComparison.InvariantCultureIgnoreCase)))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			text += jpegCameraMake;
		}
		if (!string.IsNullOrEmpty(jpegCameraModel))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			if (jpegCameraModel.Contains("QG7018"))
			{
				text += "QooCam EGO";
			}
			else
			{
				text += jpegCameraModel;
			}
			// This check is case-sensitive and covers the make too. The longer patterns run first,
			// so "insta360 one x" becomes "Insta360 ONE X" rather than "Insta360 one x".
			if (text.Contains("insta360"))
			{
				text = text.Replace("insta360 one x", "Insta360 ONE X");
				text = text.Replace("insta360 evo", "Insta360 EVO");
				text = text.Replace("insta360", "Insta360");
			}
		}
		if (!string.IsNullOrEmpty(jpegLensModel))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			text += jpegLensModel;
			// The removal runs on the whole accumulated text, not only the lens.
			text = text.Replace(" DUAL FISHEYE", "");
		}
		if (!string.IsNullOrEmpty(jpegFocalLength) && !jpegFocalLength.Equals("0 mm"))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			text += jpegFocalLength;
		}
		if (!string.IsNullOrEmpty(jpegExposureTime))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			// "500/1000000 sec" gives numerator 500, then 0.0005 s, then 2000, printed as "1/2000
			// sec". The int cast truncates any fraction.
			if (jpegExposureTime.Contains("/") && jpegExposureTime.Contains("1000000 sec", StringComparison.InvariantCultureIgnoreCase))
			{
				int slashIndex = jpegExposureTime.IndexOf("/");
				string numeratorText = jpegExposureTime.Substring(0, slashIndex);
				float numerator = 0f;
				Parsers.parseFloat(numeratorText, ref numerator, "composeStringWithOtherExifData jpegExposureTime");
				float exposureSeconds = numerator / 1E+06f;
				float denominator = 0f;
				if (exposureSeconds != 0f)
				{
					denominator = 1f / exposureSeconds;
				}
				text = text + "1/" + ((int)denominator) + " sec";
			}
			else
			{
				text += jpegExposureTime;
			}
		}
		if (!string.IsNullOrEmpty(jpegFNumber))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			text += jpegFNumber;
		}
		if (!string.IsNullOrEmpty(jpegISO))
		{
			if (text.Length > 0)
			{
				text += ", ";
			}
			text = text + "ISO " + jpegISO;
		}
		return text;
	}
}
