/*
 * Reads an image file's metadata with MetadataExtractor and copies selected camera, exposure,
 * size, GPS, date and panorama values into an ImageDrariTec object. LoadMetadataFromPath first
 * walks every directory by its name, then reads the properties of the first XMP directory, then
 * scans all XMP directories for a Samsung property, and finally converts the gathered GPS text and
 * passes the object to handleJpegDateAndTime. The rest are helpers: number and coordinate
 * formatters, four date parsers that set the same six capture-time fields, a chunked web download,
 * and two loaders that feed fetched bytes to ReloadMetadataFromStream before starting
 * LoadMetadataRoutine. The ImageDrariTec argument is the only state the parsing methods share, and
 * several fields count as unset while they hold 0, an empty string or the literal "empty".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using MetadataExtractor;
using MetadataExtractor.Formats.Xmp;
using MetadataExtractor.Util;
using TMPro;
using UnityEngine;
using XmpCore;
using XmpCore.Impl;
using Debug = UnityEngine.Debug;

public partial class MetadataInspector : MonoBehaviour
{
    /// <summary>
    /// Fills imageDrariTec from the metadata directories of the file at filenameAndPath. The EXIF
    /// values are read first, then the XMP values, which only fill fields still unset, except for
    /// the panorama fields and exif:DateTimeOriginal, which overwrite. Read and parse failures are
    /// caught and logged only when printOut is set. Fields filled before a failure keep their
    /// values.
    /// </summary>
    public void LoadMetadataFromPath(string filenameAndPath, ImageDrariTec imageDrariTec, bool printOut, TextMeshProUGUI debugText = null)
    {
        // The raw latitude and longitude text stays in locals, not on the object, and is used only
        // after the try block ends. Both stay empty unless the GPS directory is reached.
        string jpegGPSLatitude = string.Empty;
        string jpegGPSLongitude = string.Empty;

        // Unity's bool conversion on a UnityEngine.Object treats both a null and a destroyed text
        // component as false, so the debug text is touched only while the component is alive.
        if (debugText)
        {
            debugText.text += "LoadMetadataFromPath: STARTING\n";
        }
        if (printOut)
        {
            Debug.Log("LoadMetadataFromPath: STARTING");
        }

        try
        {
            List<MetadataExtractor.Directory> dictionary;
            // The using block closes the file as soon as the directories are read, before the tag
            // walk starts. ToList keeps the directories in memory because they are enumerated
            // three times below: by name, by the first XmpDirectory, and by every XmpDirectory for
            // the Samsung lookup.
            using (FileStream fileStream = FileHelper.OpenRead(filenameAndPath))
            {
                dictionary = ImageMetadataReader.ReadMetadata(fileStream).ToList();
            }

            if (debugText)
            {
                debugText.text += "Finished dictionary ReadMetadata\n";
            }
            if (printOut)
            {
                Debug.Log("Finished dictionary ReadMetadata");
            }

            // The file is read before this check, so read errors are still caught and logged for a
            // null target. Returning from inside the try also skips the GPS conversion and
            // handleJpegDateAndTime after the catch blocks. The message is written only when both
            // debugText and printOut are set.
            if (imageDrariTec == null)
            {
                if (debugText && printOut)
                {
                    debugText.text += "LoadMetadataFromPath: leaving as imageDrariTec is null\n";
                    Debug.Log("LoadMetadataFromPath: leaving as imageDrariTec is null");
                }
                return;
            }

            foreach (MetadataExtractor.Directory dicEntry in dictionary)
            {
                // Directory names are compared exactly and with case. Each directory enters at
                // most one branch, and the directories are handled in the list's order. So where a
                // field is assigned without an emptiness check, a later directory replaces an
                // earlier value.
                if (dicEntry.Name.Equals("JPEG"))
                {
                    foreach (Tag tag in dicEntry.Tags)
                    {
                        if (printOut)
                        {
                            Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                        }

                        // In this directory jpegWidth is always overwritten, but jpegOriginalWidth
                        // is set only while it is still 0. If ParseLeadingInt2 yields 4032 on a
                        // fresh object, both become 4032. If the same object is loaded again from
                        // a file that yields 1024, only jpegWidth changes to 1024.
                        if (tag.Name.Equals("Image Width"))
                        {
                            int width = ParseLeadingInt2(tag.Description, printOut);
                            if (width > 0)
                            {
                                imageDrariTec.jpegWidth = width;
                                if (imageDrariTec.jpegOriginalWidth == 0)
                                {
                                    imageDrariTec.jpegOriginalWidth = imageDrariTec.jpegWidth;
                                }
                            }
                        }
                        else if (tag.Name.Equals("Image Height"))
                        {
                            int height = ParseLeadingInt2(tag.Description, printOut);
                            if (height > 0)
                            {
                                imageDrariTec.jpegHeight = height;
                                if (imageDrariTec.jpegOriginalHeight == 0)
                                {
                                    imageDrariTec.jpegOriginalHeight = imageDrariTec.jpegHeight;
                                }
                            }
                        }
                        else if (tag.Name.Equals("Model"))
                        {
                            // This value is stored untrimmed. The Exif IFD0 branch stores Model
                            // trimmed, and whichever of the two directories comes later in the
                            // list wins.
                            imageDrariTec.jpegCameraModel = tag.Description;
                        }
                    }
                }
                else if (dicEntry.Name.Equals("GPS"))
                {
                    foreach (Tag tag in dicEntry.Tags)
                    {
                        if (printOut)
                        {
                            Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                            if ((bool)debugText)
                            {
                                debugText.text = debugText.text + "LoadMetadataFromPath: " + dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description + "\n";
                            }
                        }

                        // Each GPS field is taken from the first matching tag and ignored after
                        // that. Altitude uses 0f as its unset marker, so an altitude of exactly 0
                        // can still be replaced by a later altitude tag.
                        if (tag.Name.Equals("GPS Latitude Ref") && string.IsNullOrEmpty(imageDrariTec.jpegGPSLatitudeRef))
                        {
                            imageDrariTec.jpegGPSLatitudeRef = tag.Description;
                        }
                        else if (tag.Name.Equals("GPS Longitude Ref") && string.IsNullOrEmpty(imageDrariTec.jpegGPSLongitudeRef))
                        {
                            imageDrariTec.jpegGPSLongitudeRef = tag.Description;
                        }
                        else if (tag.Name.Equals("GPS Latitude") && string.IsNullOrEmpty(jpegGPSLatitude))
                        {
                            jpegGPSLatitude = tag.Description;
                        }
                        else if (tag.Name.Equals("GPS Longitude") && string.IsNullOrEmpty(jpegGPSLongitude))
                        {
                            jpegGPSLongitude = tag.Description;
                        }
                        else if (tag.Name.Equals("GPS Altitude") && imageDrariTec.jpegGPSAltitude == 0f)
                        {
                            imageDrariTec.jpegGPSAltitude = ParseAltitude(tag.Description);
                        }
                        else if (tag.Name.Equals("GPS Date Stamp") && string.IsNullOrEmpty(imageDrariTec.jpegGPSDate))
                        {
                            imageDrariTec.jpegGPSDate = tag.Description;
                        }
                        else if (tag.Name.Equals("GPS Time-Stamp") && string.IsNullOrEmpty(imageDrariTec.jpegGPSTime))
                        {
                            imageDrariTec.jpegGPSTime = tag.Description;
                        }
                    }
                }
                else if (dicEntry.Name.Equals("Exif IFD0"))
                {
                    foreach (Tag tag in dicEntry.Tags)
                    {
                        if (printOut)
                        {
                            Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                        }

                        // Each match ends in continue, so a tag sets at most one field. These four
                        // fields are overwritten without an emptiness check, and the values are
                        // trimmed.
                        if (tag.Name.Equals("Model"))
                        {
                            imageDrariTec.jpegCameraModel = tag.Description.Trim();
                            continue;
                        }
                        if (tag.Name.Equals("Make"))
                        {
                            imageDrariTec.jpegCameraMake = tag.Description.Trim();
                            continue;
                        }
                        if (tag.Name.Equals("Orientation"))
                        {
                            imageDrariTec.jpegOrientation = tag.Description.Trim();
                            continue;
                        }
                        if (tag.Name.Equals("Date/Time"))
                        {
                            imageDrariTec.jpegDateTime = tag.Description.Trim();
                            continue;
                        }
                    }
                }
                else if (dicEntry.Name.Equals("Exif SubIFD"))
                {
                    foreach (Tag tag in dicEntry.Tags)
                    {
                        // User Comment tags are skipped entirely, logging included, and the name
                        // is compared without regard to case.
                        if (!tag.Name.Equals("User Comment", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (printOut)
                            {
                                Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                            }
                            if (tag.Name.Equals("Lens Model"))
                            {
                                // The placeholder lens text is not stored, but continue is still
                                // taken. jpegLensModel keeps its earlier value, which may be
                                // empty, and an empty value lets the XMP lens properties fill it
                                // later.
                                if (tag.Description != "-- mm f/--")
                                {
                                    imageDrariTec.jpegLensModel = tag.Description;
                                }
                                continue;
                            }
                            if (tag.Name.Equals("Exposure Time"))
                            {
                                // Commas are turned into dots so that descriptions written with a
                                // decimal comma match the dot form. For example, "f/2,8" becomes
                                // "f/2.8". The same is done for F-Number, Focal Length and
                                // Date/Time Original.
                                imageDrariTec.jpegExposureTime = tag.Description.Replace(",", ".");
                                continue;
                            }
                            if (tag.Name.Equals("F-Number"))
                            {
                                imageDrariTec.jpegFNumber = tag.Description.Replace(",", ".");
                                continue;
                            }
                            if (tag.Name.Equals("ISO Speed Ratings"))
                            {
                                imageDrariTec.jpegISO = tag.Description;
                                continue;
                            }
                            if (tag.Name.Equals("Focal Length"))
                            {
                                imageDrariTec.jpegFocalLength = tag.Description.Replace(",", ".");
                                continue;
                            }
                            if (tag.Name.Equals("Date/Time Original"))
                            {
                                imageDrariTec.jpegDateTimeOriginal = tag.Description.Replace(",", ".");
                                continue;
                            }
                        }
                    }
                }
                else if (dicEntry.Name.Equals("PNG-IHDR"))
                {
                    foreach (Tag tag in dicEntry.Tags)
                    {
                        if (printOut)
                        {
                            Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                        }
                        // PNG sizes fill only when no width or height was set yet, and they set
                        // the current and the original size together. So a JPEG directory earlier
                        // in the list takes precedence.
                        if (tag.Name.Equals("Image Width") && imageDrariTec.jpegWidth == 0)
                        {
                            int width = ParseLeadingInt2(tag.Description, printOut);
                            if (width > 0)
                            {
                                imageDrariTec.jpegWidth = width;
                                imageDrariTec.jpegOriginalWidth = width;
                            }
                        }
                        else if (tag.Name.Equals("Image Height") && imageDrariTec.jpegHeight == 0)
                        {
                            int height = ParseLeadingInt2(tag.Description, printOut);
                            if (height > 0)
                            {
                                imageDrariTec.jpegHeight = height;
                                imageDrariTec.jpegOriginalHeight = height;
                            }
                        }
                    }
                }
                else if (dicEntry.Name.Equals("XMP"))
                {
                    // This branch only logs the tags and sets jpegFoundXMP. The XMP values
                    // themselves are read below through the typed XmpDirectory.
                    if (printOut)
                    {
                        foreach (Tag tag in dicEntry.Tags)
                        {
                            Debug.Log(dicEntry.Name + " - " + tag.Name + " = tag.Description: " + tag.Description);
                        }
                    }
                    imageDrariTec.jpegFoundXMP = true;
                    if (printOut)
                    {
                        Debug.Log("Found XMP!");
                    }
                }
            }

            // Only the first XmpDirectory is used for the property walk. The Samsung lookup
            // further down scans every one.
            XmpDirectory xmpDirectory = dictionary.OfType<XmpDirectory>().FirstOrDefault();

            if (xmpDirectory?.XmpMeta != null)
            {
                foreach (IXmpPropertyInfo property in xmpDirectory.XmpMeta.Properties)
                {
                    // Properties with an empty path or value are skipped. Each matched path below
                    // ends in continue, so one property sets at most one field, and paths are
                    // compared without regard to case.
                    if (!string.IsNullOrEmpty(property.Path) && !string.IsNullOrEmpty(property.Value))
                    {
                        // The GPano fields are assigned whenever a valid value appears. They
                        // replace any earlier value, unlike the fallback fields further down,
                        // which need the field to be unset.
                        if (@property.Path.Equals("GPano:StereoMode", StringComparison.OrdinalIgnoreCase))
                        {
                            imageDrariTec.jpegXmpStereoMode = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("GPano:ProjectionType", StringComparison.OrdinalIgnoreCase))
                        {
                            imageDrariTec.jpegXmpProjectionType = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("GPano:CroppedAreaImageWidthPixels", StringComparison.OrdinalIgnoreCase))
                        {
                            // The width starts at 0, so if Parsers.parseInt leaves it unchanged,
                            // or if it yields 0 or less, the stored field is left as it was.
                            int width = 0;
                            Parsers.parseInt(@property.Value, ref width, printOut);
                            if (width > 0)
                            {
                                imageDrariTec.jpegXmpCroppedAreaImageWidth = width;
                            }
                            continue;
                        }

                        if (@property.Path.Equals("GPano:CroppedAreaImageHeightPixels", StringComparison.OrdinalIgnoreCase))
                        {
                            int height = 0;
                            Parsers.parseInt(@property.Value, ref height, printOut);
                            if (height > 0)
                            {
                                imageDrariTec.jpegXmpCroppedAreaImageHeight = height;
                            }
                            continue;
                        }

                        if (@property.Path.Equals("GPano:FullPanoWidthPixels", StringComparison.OrdinalIgnoreCase))
                        {
                            int width = 0;
                            Parsers.parseInt(@property.Value, ref width, printOut);
                            if (width > 0)
                            {
                                imageDrariTec.jpegFullPanoWidth = width;
                            }
                            continue;
                        }

                        if (@property.Path.Equals("GPano:FullPanoHeightPixels", StringComparison.OrdinalIgnoreCase))
                        {
                            int height = 0;
                            Parsers.parseInt(@property.Value, ref height, printOut);
                            if (height > 0)
                            {
                                imageDrariTec.jpegFullPanoHeight = height;
                            }
                            continue;
                        }

                        if (@property.Path.Equals("GPano:InitialViewHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                        {
                            // NaN is the unset marker here. The has-flag is raised only if
                            // Parsers.parseFloat replaces the NaN: if it stores 90.5, the heading
                            // becomes 90.5 and hasJpegInitialViewHeadingDegrees becomes true. If
                            // it leaves the NaN, neither field changes.
                            float heading = float.NaN;
                            Parsers.parseFloat(@property.Value, ref heading, "MetadataInspector GPano:InitialViewHeadingDegrees");
                            if (!float.IsNaN(heading))
                            {
                                imageDrariTec.jpegInitialViewHeadingDegrees = heading;
                                imageDrariTec.hasJpegInitialViewHeadingDegrees = true;
                            }
                            continue;
                        }

                        if (@property.Path.Equals("GPano:PoseHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                        {
                            float poseHeading = float.NaN;
                            Parsers.parseFloat(@property.Value, ref poseHeading, "MetadataInspector GPano:PoseHeadingDegrees");
                            if (!float.IsNaN(poseHeading))
                            {
                                imageDrariTec.jpegPoseHeadingDegrees = poseHeading;
                                imageDrariTec.hasJpegPoseHeadingDegrees = true;
                            }
                            continue;
                        }

                        // From here on, most paths are fallbacks. They write a field only while
                        // EXIF left it empty, so EXIF values take precedence over XMP ones.
                        if (@property.Path.Equals("exif:ISOSpeedRatings[1]", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegISO))
                        {
                            imageDrariTec.jpegISO = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("exifEX:LensModel", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegLensModel))
                        {
                            // The same placeholder text rejected in the EXIF branch is rejected
                            // here. It is compared before trimming, so a padded placeholder
                            // passes.
                            if (@property.Value != "-- mm f/--")
                            {
                                imageDrariTec.jpegLensModel = @property.Value.Trim();
                            }
                            continue;
                        }

                        if (@property.Path.Equals("tiff:Make", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegCameraMake))
                        {
                            imageDrariTec.jpegCameraMake = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("tiff:Model", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegCameraModel))
                        {
                            imageDrariTec.jpegCameraModel = @property.Value.Trim();
                            continue;
                        }

                        // jpegDateTimeOriginal counts as unset only while it holds the literal
                        // "empty". Whichever of MetadataDate and CreateDate comes first in
                        // property order fills it, and the other is then ignored.
                        if (@property.Path.Equals("xmp:MetadataDate", StringComparison.OrdinalIgnoreCase) && imageDrariTec.jpegDateTimeOriginal == "empty")
                        {
                            imageDrariTec.jpegDateTimeOriginal = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("xmp:CreateDate", StringComparison.OrdinalIgnoreCase) && imageDrariTec.jpegDateTimeOriginal == "empty")
                        {
                            imageDrariTec.jpegDateTimeOriginal = @property.Value.Trim();
                            continue;
                        }

                        // exif:DateTimeOriginal has no guard. It replaces the value from the EXIF
                        // SubIFD, from either XMP date above, or from anything else set before it.
                        if (@property.Path.Equals("exif:DateTimeOriginal", StringComparison.OrdinalIgnoreCase))
                        {
                            imageDrariTec.jpegDateTimeOriginal = @property.Value.Trim();
                            continue;
                        }

                        // aux:Lens and exifEX:LensModel share jpegLensModel, and whichever appears
                        // first in property order blocks the other. aux:Lens is not checked
                        // against the placeholder text.
                        if (@property.Path.Equals("aux:Lens", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegLensModel))
                        {
                            imageDrariTec.jpegLensModel = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("exif:ExposureTime", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegExposureTime))
                        {
                            imageDrariTec.jpegExposureTime = @property.Value.Trim();
                            continue;
                        }

                        if (@property.Path.Equals("exif:FNumber", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegFNumber))
                        {
                            // The XMP f-number is usually a ratio. FormatFNumber turns "28/10"
                            // into "f/2.8", while the EXIF branch stores the library's description
                            // text instead.
                            imageDrariTec.jpegFNumber = FormatFNumber(@property.Value.Trim());
                            continue;
                        }

                        if (@property.Path.Equals("exif:FocalLength", StringComparison.OrdinalIgnoreCase) && string.IsNullOrEmpty(imageDrariTec.jpegFocalLength))
                        {
                            imageDrariTec.jpegFocalLength = FormatFocalLength(@property.Value.Trim());
                            continue;
                        }

                        // jpegExposureOffset is set only while it holds the literal "empty", and
                        // nothing in the EXIF walk sets it. XMP is therefore its only source in
                        // this method.
                        if (@property.Path.Equals("exif:ExposureBiasValue", StringComparison.OrdinalIgnoreCase) && imageDrariTec.jpegExposureOffset == "empty")
                        {
                            imageDrariTec.jpegExposureOffset = @property.Value.Trim();
                            continue;
                        }
                    }
                }
            }

            // The make is matched as a substring without regard to case. Every XmpDirectory is
            // tried in turn, and the loop stops at the first non-empty MainCameraView. The inner
            // try means a directory that throws is only logged and the scan moves on, instead of
            // reaching the outer catch.
            if (imageDrariTec.jpegCameraMake.IndexOf("Samsung", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                foreach (XmpDirectory xmpDir in dictionary.OfType<XmpDirectory>())
                {
                    if (xmpDir?.XmpMeta == null)
                    {
                        continue;
                    }

                    try
                    {
                        string samsungMainCameraView = xmpDir.XmpMeta.GetPropertyString(
                            "http://ns.samsung.com/stereo-image/1.0/",
                            "MainCameraView");
                        if (!string.IsNullOrEmpty(samsungMainCameraView))
                        {
                            imageDrariTec.heicMainCameraView = samsungMainCameraView.Trim();
                            if (printOut)
                            {
                                Debug.Log("Found Samsung MainCameraView: " + imageDrariTec.heicMainCameraView);
                            }
                            break;
                        }
                    }
                    catch (Exception inner)
                    {
                        if (printOut)
                        {
                            Debug.Log("Could not read Samsung MainCameraView from this XMP directory: " + inner.Message);
                        }
                    }
                }
            }
        }
        catch (IOException ex)
        {
            // IOException covers opening and reading the file, and ImageProcessingException covers
            // parse errors raised by MetadataExtractor. The general catch takes the rest,
            // including failures during the tag walk. Because it comes last, the two more specific
            // handlers are reached first.
            if (printOut)
            {
                Debug.Log("LoadMetadataFromPath. IOException for " + filenameAndPath + " " + ex.Message);
                if ((bool)debugText)
                {
                    debugText.text = debugText.text + "LoadMetadataFromPath. IOException for " + filenameAndPath + " " + ex.Message + "\n";
                }
            }
        }
        catch (ImageProcessingException ex2)
        {
            if (printOut)
            {
                Debug.Log("LoadMetadataFromPath. ImageProcessingException for " + filenameAndPath + " " + ex2.Message);
                if ((bool)debugText)
                {
                    debugText.text = debugText.text + "LoadMetadataFromPath. ImageProcessingException for " + filenameAndPath + " " + ex2.Message + "\n";
                }
            }
        }
        catch (Exception ex3)
        {
            if (printOut)
            {
                Debug.Log("LoadMetadataFromPath. Exception for " + filenameAndPath + " " + ex3.Message);
                if ((bool)debugText)
                {
                    debugText.text = debugText.text + "LoadMetadataFromPath. Exception for " + filenameAndPath + " " + ex3.Message + "\n";
                }
            }
        }
        // This code runs after the catch blocks, so the GPS conversion and the date handling below
        // still run after a failure in the tag walk, using whatever was gathered before it. Both
        // coordinates must be present, and the reference fields are passed as they stand, even
        // when they are empty.
        if (!string.IsNullOrEmpty(jpegGPSLatitude) && !string.IsNullOrEmpty(jpegGPSLongitude))
        {
            if (printOut)
            {
                Debug.Log("Now calling convertToGpsDecimal");
            }
            ConvertDmsToDecimal(jpegGPSLatitude, imageDrariTec.jpegGPSLatitudeRef, jpegGPSLongitude, imageDrariTec.jpegGPSLongitudeRef, ref imageDrariTec.jpegGPSLatitude, ref imageDrariTec.jpegGPSLongitude);
        }
        // handleJpegDateAndTime runs on every path except the early return for a null target.
        handleJpegDateAndTime(imageDrariTec);
    }
    /// <summary>
    /// Null or empty input is returned as is, and so is text that fits neither numeric branch.
    /// double.TryParse here uses the current culture.
    /// </summary>
    public static string FormatGpsCoordinate(string gps)
    {
        if (string.IsNullOrEmpty(gps))
        {
            return gps;
        }
        string[] numbers = gps.Split(new char[] { 'O' }, StringSplitOptions.RemoveEmptyEntries);
        if (numbers.Length == 5 && double.TryParse(numbers[0], out var degree) && double.TryParse(numbers[1], out var seconds) && seconds != 64.0)
        {
            double convGPS = degree / seconds;
            return string.Format("Parsed single coordinate.", convGPS);
        }
        if (double.TryParse(gps, out var parsed))
        {
            return string.Format("\n", parsed);
        }
        return gps;
    }

    /// <summary>
    /// Null input is treated as an empty string. parsed starts at 0 and every result of 0 or less
    /// comes back as 0, so callers can test for a positive value to decide whether a size was
    /// found.
    /// </summary>
    private static int ParseImageDimension(string tagDescription, bool printOut)
    {
        string cleaned = (tagDescription ?? string.Empty).Trim();
        int pixelsIndex = cleaned.IndexOf(unchecked((char)65353));
        string source = pixelsIndex > 1 ? cleaned.Substring(1, pixelsIndex) : cleaned;
        int parsed = 0;
        Parsers.parseInt(source, ref parsed, printOut);
        return parsed > 0 ? parsed : 0;
    }

    /// <summary>
    /// An exact-format parse is tried first, then a general DateTimeOffset.Parse with the invariant
    /// culture. All six fields are written only after one parse succeeds, so a FormatException
    /// leaves every field as it was. DateTimeOffset parts are the clock time as written and are not
    /// converted to UTC: a time of 10:30 with offset +02:00 yields Hour 10, not 8.
    /// </summary>
    private static void ApplyCaptureTimeFromSeconds(string rawValue, ImageDrariTec imageDrariTec)
    {
        try
        {
            if (DateTime.TryParseExact(rawValue, " seconds: ", CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite, out var parsed))
            {
                imageDrariTec.captureTimeYear = parsed.Year;
                imageDrariTec.captureTimeMonth = parsed.Month;
                imageDrariTec.captureTimeDay = parsed.Day;
                imageDrariTec.captureTimeHour = parsed.Hour;
                imageDrariTec.captureTimeMinute = parsed.Minute;
                imageDrariTec.captureTimeSecond = parsed.Second;
                return;
            }

            DateTimeOffset parsedWithOffset = DateTimeOffset.Parse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite);
            imageDrariTec.captureTimeYear = parsedWithOffset.Year;
            imageDrariTec.captureTimeMonth = parsedWithOffset.Month;
            imageDrariTec.captureTimeDay = parsedWithOffset.Day;
            imageDrariTec.captureTimeHour = parsedWithOffset.Hour;
            imageDrariTec.captureTimeMinute = parsedWithOffset.Minute;
            imageDrariTec.captureTimeSecond = parsedWithOffset.Second;
        }
        catch (FormatException)
        {
            Debug.Log("Open Project. Exception for " + rawValue);
        }
    }

    private void ReleaseResources()
    {
    }

    /// <summary>
    /// This method follows the same two-step parse and the same all-or-nothing write as
    /// ApplyCaptureTimeFromSeconds, but its fallback uses DateTimeStyles.None rather than
    /// AllowLeadingWhite.
    /// </summary>
    private static void ApplyCaptureTimeFromSlash(string rawValue, ImageDrariTec imageDrariTec)
    {
        try
        {
            if (DateTime.TryParseExact(rawValue, "thumbMedium/", CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite, out var parsed))
            {
                imageDrariTec.captureTimeYear = parsed.Year;
                imageDrariTec.captureTimeMonth = parsed.Month;
                imageDrariTec.captureTimeDay = parsed.Day;
                imageDrariTec.captureTimeHour = parsed.Hour;
                imageDrariTec.captureTimeMinute = parsed.Minute;
                imageDrariTec.captureTimeSecond = parsed.Second;
                return;
            }

            DateTimeOffset parsedWithOffset = DateTimeOffset.Parse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.None);
            imageDrariTec.captureTimeYear = parsedWithOffset.Year;
            imageDrariTec.captureTimeMonth = parsedWithOffset.Month;
            imageDrariTec.captureTimeDay = parsedWithOffset.Day;
            imageDrariTec.captureTimeHour = parsedWithOffset.Hour;
            imageDrariTec.captureTimeMinute = parsedWithOffset.Minute;
            imageDrariTec.captureTimeSecond = parsedWithOffset.Second;
        }
        catch (FormatException)
        {
            Debug.Log("https://download.blender.org/peach/bigbuckbunny_movies/big_buck_bunny_1080p_stereo.avi" + rawValue);
        }
    }

    /// <summary>
    /// The bytes are fetched outside the try, so exceptions from LoadExrBytes reach the caller.
    /// Anything thrown inside is swallowed silently. If ReloadMetadataFromStream throws,
    /// LoadMetadataRoutine is never started.
    /// </summary>
    public void LoadLastProjectFromData(string url)
    {
        byte[] inByteArray = LoadExrBytes(url);
        try
        {
            MemoryStream stream = new MemoryStream(inByteArray);
            ReloadMetadataFromStream(stream);
            stream.Close();
            Debug.Log("lastProjectFilenameAndPath");
            StartCoroutine(LoadMetadataRoutine(url));
        }
        catch (Exception)
        {
        }
    }

    private void ResetPendingLoad()
    {
    }

    /// <summary>
    /// This has the same flow as LoadLastProjectFromData, except that the bytes come from
    /// ReadPathBytes. Errors while fetching them propagate, and later errors are swallowed before
    /// the coroutine starts.
    /// </summary>
    public void LoadMetadataFromURL(string url)
    {
        byte[] inByteArray = ReadPathBytes(url);
        try
        {
            MemoryStream stream = new MemoryStream(inByteArray);
            ReloadMetadataFromStream(stream);
            stream.Close();
            Debug.Log("Coroutine is getting called");
            StartCoroutine(LoadMetadataRoutine(url));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The enumerator from LoadMetadataRoutine is passed straight through, so callers can hand it
    /// to StartCoroutine in the same way the loaders above do.
    /// </summary>
    private IEnumerator DownloadMetadataCoroutine(string url)
    {
        return LoadMetadataRoutine(url);
    }

    /// <summary>
    /// The request is synchronous and blocks the calling thread until the whole body has been read.
    /// finalURL comes from ResponseUri, which names the resource that actually answered and can
    /// differ from url after a redirect.
    /// </summary>
    private byte[] DownloadBytes(string url, out string finalURL)
    {
        byte[] bytes = new byte[0];
        try
        {
            WebResponse response = WebRequest.Create(url).GetResponse();
            Stream stream = response.GetResponseStream();
            finalURL = response.ResponseUri.ToString();
            byte[] buffer = new byte[1024];
            MemoryStream memoryStream = new MemoryStream();
            // Stream.Read may return fewer bytes than the buffer holds, so only bytesRead bytes
            // are copied each pass. A return of 0 marks the end of the body. For example, a
            // 2500-byte body arrives as chunks of at most 1024 bytes until Read returns 0.
            while (true)
            {
                int bytesRead = stream.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    break;
                }
                memoryStream.Write(buffer, 0, bytesRead);
            }

            bytes = memoryStream.ToArray();
            stream.Close();
            memoryStream.Close();
        }
        catch (Exception)
        {
            // An out parameter must be assigned on every return path. On any failure the caller
            // gets an empty array and an empty URL, even if finalURL had already been set before
            // the read failed.
            finalURL = string.Empty;
            return new byte[0];
        }
        return bytes;
    }

    /// <summary>
    /// This method uses the same two-step parse and the same all-or-nothing write as
    /// ApplyCaptureTimeFromSeconds. Here the exact step uses DateTimeStyles.None and the fallback
    /// allows leading whitespace.
    /// </summary>
    private static void ApplyCaptureTimeFromBackslash(string rawValue, ImageDrariTec imageDrariTec)
    {
        try
        {
            if (DateTime.TryParseExact(rawValue, "\\", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed))
            {
                imageDrariTec.captureTimeYear = parsed.Year;
                imageDrariTec.captureTimeMonth = parsed.Month;
                imageDrariTec.captureTimeDay = parsed.Day;
                imageDrariTec.captureTimeHour = parsed.Hour;
                imageDrariTec.captureTimeMinute = parsed.Minute;
                imageDrariTec.captureTimeSecond = parsed.Second;
                return;
            }

            DateTimeOffset parsedWithOffset = DateTimeOffset.Parse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite);
            imageDrariTec.captureTimeYear = parsedWithOffset.Year;
            imageDrariTec.captureTimeMonth = parsedWithOffset.Month;
            imageDrariTec.captureTimeDay = parsedWithOffset.Day;
            imageDrariTec.captureTimeHour = parsedWithOffset.Hour;
            imageDrariTec.captureTimeMinute = parsedWithOffset.Minute;
            imageDrariTec.captureTimeSecond = parsedWithOffset.Second;
        }
        catch (FormatException)
        {
            Debug.Log(".zip" + rawValue);
        }
    }

    /// <summary>
    /// This method has the same structure as the other capture-time parsers: an exact format first,
    /// then DateTimeOffset.Parse with DateTimeStyles.None, with only FormatException caught.
    /// </summary>
    private static void ApplyCaptureTimeFromPattern(string rawValue, ImageDrariTec imageDrariTec)
    {
        try
        {
            if (DateTime.TryParseExact(rawValue, "^[\\w-\\.]+@([\\w-]+\\.)+[\\w-]{2,4}$", CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite, out var parsed))
            {
                imageDrariTec.captureTimeYear = parsed.Year;
                imageDrariTec.captureTimeMonth = parsed.Month;
                imageDrariTec.captureTimeDay = parsed.Day;
                imageDrariTec.captureTimeHour = parsed.Hour;
                imageDrariTec.captureTimeMinute = parsed.Minute;
                imageDrariTec.captureTimeSecond = parsed.Second;
                return;
            }

            DateTimeOffset parsedWithOffset = DateTimeOffset.Parse(rawValue, CultureInfo.InvariantCulture, DateTimeStyles.None);
            imageDrariTec.captureTimeYear = parsedWithOffset.Year;
            imageDrariTec.captureTimeMonth = parsedWithOffset.Month;
            imageDrariTec.captureTimeDay = parsedWithOffset.Day;
            imageDrariTec.captureTimeHour = parsedWithOffset.Hour;
            imageDrariTec.captureTimeMinute = parsedWithOffset.Minute;
            imageDrariTec.captureTimeSecond = parsedWithOffset.Second;
        }
        catch (FormatException)
        {
            Debug.Log("Date/Time Original" + rawValue);
        }
    }

    /// <summary>
    /// A two-part ratio is divided and shown with one decimal: "28/10" gives 2.8 and "f/2.8", and
    /// "7/2" gives "f/3.5". A zero denominator falls through to the direct parse, which fails for
    /// "4/0", so "4/0" is returned unchanged. A plain number such as "4" becomes "f/4.0". Both the
    /// parsing and the F1 output follow the current culture.
    /// </summary>
    public static string FormatFNumber(string ratio)
    {
        if (string.IsNullOrEmpty(ratio))
        {
            return ratio;
        }
        string[] parts = ratio.Split(new char[] { '/' }, StringSplitOptions.None);
        if (parts.Length == 2 && double.TryParse(parts[0], out var numerator) && double.TryParse(parts[1], out var denominator) && denominator != 0.0)
        {
            double fNumber = numerator / denominator;
            return $"f/{fNumber:F1}";
        }
        if (double.TryParse(ratio, out var directValue))
        {
            return $"f/{directValue:F1}";
        }
        return ratio;
    }
}
