/*
 * Handles image metadata for the inspector. It rebuilds the tag-name-to-description table from an
 * image stream, splits EXIF-style capture timestamps into separate year-to-second fields on an
 * ImageDrariTec, reads the leading number from an altitude string, and makes sure the texture and
 * file record exist at start. ReloadMetadataFromStream clears the shared metadata table and file
 * path before filling them, so anything read earlier is discarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MetadataExtractor;
using UnityEngine;
using UnityEngine.Networking;

public partial class MetadataInspector : MonoBehaviour
{
    private static void ParseCaptureDate2(string jpegDateTime, ImageDrariTec imageSource)
    {
        DateTime parsedDateTime;
        // string: Exif.Image.DateTime "2008:09:05 13:51:16" or "2008-09-05T13:51:16"
        try
        {
            // The EXIF colon form is tried first. Anything else, such as the ISO form
            // 2008-09-05T13:51:16, goes to DateTimeOffset.Parse. If that throws a FormatException,
            // the error is logged and none of the capture fields are changed.
            if (DateTime.TryParseExact(jpegDateTime, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDateTime))
            {
                imageSource.captureTimeYear = parsedDateTime.Year;
                imageSource.captureTimeMonth = parsedDateTime.Month;
                imageSource.captureTimeDay = parsedDateTime.Day;
                imageSource.captureTimeHour = parsedDateTime.Hour;
                imageSource.captureTimeMinute = parsedDateTime.Minute;
                imageSource.captureTimeSecond = parsedDateTime.Second;
            }
            else
            {
                var dateTimeOffset = System.DateTimeOffset.Parse(jpegDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None);
                imageSource.captureTimeYear = dateTimeOffset.Year;
                imageSource.captureTimeMonth = dateTimeOffset.Month;
                imageSource.captureTimeDay = dateTimeOffset.Day;
                imageSource.captureTimeHour = dateTimeOffset.Hour;
                imageSource.captureTimeMinute = dateTimeOffset.Minute;
                imageSource.captureTimeSecond = dateTimeOffset.Second;
            }
        }
        catch (FormatException)
        {
            Debug.Log("Invalid date format. Input was: " + jpegDateTime);
        }
    }

    IEnumerator FetchMetadataPreviewCoroutine(string url)
    {
        return LoadMetadataRoutine(url);
    }

    void ReloadMetadataFromStream(Stream stream)
    {
        metadata.Clear();
        fileData.filePath = "";
        // Tags are gathered from every directory. When two directories share a tag name, the first
        // one seen is kept and the later ones are skipped.
        foreach (var directory in MetadataExtractor.ImageMetadataReader.ReadMetadata(stream))
            foreach (var tag in directory.Tags)
                if (!metadata.ContainsKey(tag.Name))
                {
                    // A failing Add is logged as a warning, so one bad tag does not stop the
                    // remaining tags from loading.
                    try
                    {
                        metadata.Add(tag.Name, tag.Description);
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogWarning(ex);
                    }
                }
    }

    void Start()
    {
        if (image == null)
        {
            // A 2x2 placeholder texture is created only when none was assigned in advance.
            image = new Texture2D(2, 2);
        }
        if (fileData == null)
        {
            fileData = new FileData();
        }
    }

    private float ParseAltitude(string altitudeString)
    {
        if (string.IsNullOrEmpty(altitudeString))
        {
            return 0f;
        }
        var split_characters = new char[] { ' ' };
        StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries;
        float returnFloat = 0f;
        try
        {
            // Only the first space-separated token is parsed, so for "123.4 m" just "123.4"
            // reaches Parsers.parseFloat. A null or empty input has already returned 0.
            var split_segments = altitudeString.Split(split_characters, options);
            if (split_segments.Length >= 1)
            {
                Parsers.parseFloat(split_segments[0], ref returnFloat, string.Empty);
            }
        }
        catch (System.ArgumentOutOfRangeException)
        {
            Debug.Log("getFloatFromAltitude. Split string " + altitudeString + ". ArgumentOutOfRangeException");
        }
        catch (System.ArgumentException)
        {
            Debug.Log("getFloatFromAltitude. Split string " + altitudeString + ". ArgumentException");
        }
        catch (System.Exception ex)
        {
            Debug.Log("getFloatFromAltitude. Split string " + altitudeString + " " + ex.Message);
        }
        // Every exception is logged rather than rethrown, and the method still returns
        // returnFloat, which is 0 unless parsing set it.
        return returnFloat;
    }
}
