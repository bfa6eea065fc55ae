/*
 * Builds a capture date-time string from separate year-to-second fields, where -1 marks a missing
 * part, and reports whether the current image format is one of ten listed mono layouts.
 */
using System.IO.Compression;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine.Networking;
using MetadataExtractor;
using SD = MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Xmp;
using MetadataExtractor.Formats.Exif.Makernotes;
using MetadataExtractor.Formats.Jpeg;
using ExifLibrary;

public partial class ImageDrariTec : MonoBehaviour
{
	public string getDateString()
	{
		string empty = string.Empty;
		// Minutes and seconds are ignored here, so with year, month, day and hour all -1 the
		// result is empty.
		if (captureTimeYear == -1 && captureTimeMonth == -1 && captureTimeDay == -1 && captureTimeHour == -1) { return empty; }
		// && binds tighter than ||, so this rejects a month with no year and no day, or a day with
		// no month.
		if (captureTimeYear == -1 && captureTimeMonth != -1 && captureTimeDay == -1 || captureTimeMonth == -1 && captureTimeDay != -1) { return empty; }
		if (captureTimeYear != -1)
		{
			empty += captureTimeYear;
			if (captureTimeMonth != -1) { empty += "-"; }
		}
		if (captureTimeMonth != -1)
		{
			empty += captureTimeMonth.ToString("D2");
			if (captureTimeDay != -1) { empty += "-"; }
			else { empty += " "; }
		}
		if (captureTimeDay != -1)
		{
			empty += captureTimeDay.ToString("D2");
			empty += " ";
		}
		// Year 2021, month 3, day 7, hour 9, minute 5, second -1 traces to "2021-03-07 09:05".
		if (captureTimeHour != -1)
		{
			empty += captureTimeHour.ToString("D2");
			if (captureTimeMinute != -1)
			{
				empty = empty + ":" + captureTimeMinute.ToString("D2");
				if (captureTimeSecond != -1) { empty = empty + ":" + captureTimeSecond.ToString("D2"); }
			}
			else { empty += ":00"; }
		}
		// Without an hour the text keeps a trailing space, such as "2021-03-07 ".
		return empty;
	}

	public bool isMonoFormat()
	{
		if (imageFormat == ImageFormat.VR_360_mono) { return true; }
		if (imageFormat == ImageFormat.VR_360_mono_cubemap) { return true; }
		if (imageFormat == ImageFormat.VR_180_mono) { return true; }
		if (imageFormat == ImageFormat.VR_180_mono_fisheye) { return true; }
		if (imageFormat == ImageFormat.VR_360_mono_fisheye_left_right) { return true; }
		if (imageFormat == ImageFormat.VR_360_mono_fisheye_top_down) { return true; }
		if (imageFormat == ImageFormat.VR_360_mono_INSP_left_right) { return true; }
		if (imageFormat == ImageFormat.VR_360_mono_fisheye_two_files) { return true; }
		if (imageFormat == ImageFormat.Regular_mono) { return true; }
		if (imageFormat == ImageFormat.Cylinder_mono) { return true; }
		return false;
	}
}
