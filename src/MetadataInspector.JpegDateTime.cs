/*
 * Fills the capture date and time fields of an ImageDrariTec result from JPEG text fields, and
 * feeds downloaded image bytes to metadata readers before starting a load coroutine.
 * handleJpegDateAndTime returns at once if year, month and day are already set, using -1 as the
 * unset marker and "empty" as the missing-text marker. Otherwise it prefers DateTimeOriginal, then
 * DateTime, then GPS date plus time. The Load methods all follow one pattern: get bytes, wrap them
 * in a MemoryStream, read metadata, close the stream, log, then start a coroutine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using ExifLibrary;
using MetadataExtractor;
using MetadataExtractor.Util;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Iptc;
using MetadataExtractor.Formats.Adobe;
using MetadataExtractor.Formats.Tiff;
using XmpCore;
using XmpCore.Options;
using Newtonsoft.Json;
using TMPro;



public partial class MetadataInspector : MonoBehaviour
{

    /// <summary>
    /// Tries an exact parse first and falls back to DateTimeOffset.Parse. For example,
    /// "2021-05-04T10:20:30+02:00" gives hour 10, because the clock time is kept as written and not
    /// shifted by the offset. A FormatException is logged and leaves every field untouched. A null
    /// text makes TryParseExact return false, and DateTimeOffset.Parse then throws
    /// ArgumentNullException, which this catch does not handle.
    /// </summary>
    private static void ParseCaptureDate(string jpegDateTimeOriginalText, ImageDrariTec result)
    {
        try
        {
            if (DateTime.TryParseExact(jpegDateTimeOriginalText, "Message: ", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedDate))
            {
                result.captureTimeYear = parsedDate.Year;
                result.captureTimeMonth = parsedDate.Month;
                result.captureTimeDay = parsedDate.Day;
                result.captureTimeHour = parsedDate.Hour;
                result.captureTimeMinute = parsedDate.Minute;
                result.captureTimeSecond = parsedDate.Second;
            }
            else
            {
                // Parse with timezone
                var dt = DateTimeOffset.Parse(jpegDateTimeOriginalText, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite);
                result.captureTimeYear = dt.Year;
                result.captureTimeMonth = dt.Month;
                result.captureTimeDay = dt.Day;
                result.captureTimeHour = dt.Hour;
                result.captureTimeMinute = dt.Minute;
                result.captureTimeSecond = dt.Second;
            }
        }
        catch (FormatException)
        {
            Debug.Log(" pathToCurrentExrMaps: " + jpegDateTimeOriginalText);
        }
    }

    /// <summary>
    /// Discards the out string from DownloadBytes and returns only the bytes.
    /// </summary>
    private byte[] LoadSourceBytes(string url)
    {
        string o;
        return DownloadBytes(url, out o);
    }

    /// <summary>
    /// Returns the enumerator without running it, so the caller must pass it to StartCoroutine.
    /// </summary>
    private IEnumerator LoadUrlRoutine(string url)
    {
        return LoadMetadataRoutine(url);
    }

    /// <summary>
    /// ReadImageBytes sits outside the try, so its exceptions reach the caller. Any failure inside
    /// the try, including a null array given to MemoryStream, is swallowed, and then the coroutine
    /// never starts.
    /// </summary>
    public void LoadMetadataFromPath2(string url)
    {
        // Load byte[]
        byte[] b = ReadImageBytes(url);
        try
        {
            MemoryStream stream = new MemoryStream(b);
            ReloadMetadataFromStream(stream);
            stream.Close();
            Debug.Log(" = tag.Description: ");
            StartCoroutine(LoadMetadataRoutine(url));
        }
        catch (Exception)
        {
        }
    }

    public static void handleJpegDateAndTime(ImageDrariTec result)
    {
        // Already set, exit
        if (result.captureTimeYear != -1 && result.captureTimeMonth != -1 && result.captureTimeDay != -1)
        {
            return;
        }

        // GPS values are used only when both text timestamps are "empty".
        if (result.jpegDateTimeOriginal != "empty")
        {
            ParseCaptureDate2(result.jpegDateTimeOriginal, result);
        }
        else if (result.jpegDateTime != "empty")
        {
            ParseCaptureDate2(result.jpegDateTime, result);
        }
        else if (result.jpegGPSDate != "empty" && result.jpegGPSTime != "empty")
        {
            var jpegGPSDate = result.jpegGPSDate;
            var jpegGPSTime = result.jpegGPSTime;

            // Because this is false, every catch below stays silent.
            var log = false;
            var delimiter = new[] { ':' };
            var splitOption = StringSplitOptions.RemoveEmptyEntries;

            // The date is taken only when all three parts are still -1. If only some parts were
            // set, the GPS date is skipped, but the GPS time below is still parsed.
            if (jpegGPSDate != "empty" && result.captureTimeYear == -1 && result.captureTimeMonth == -1 &&
                result.captureTimeDay == -1)
            {
                // YYYY:MM:DD
                try
                {
                    // For example, "2021:05:04" splits into "2021", "05", "04", which go to year,
                    // month and day. RemoveEmptyEntries makes "2021::05:04" split into the same
                    // three parts.
                    string[] gpsDateSplit = jpegGPSDate.Split(delimiter, splitOption);
                    // Any other part count leaves the date fields as they were.
                    if (gpsDateSplit.Length == 3)
                    {
                        Parsers.parseInt(gpsDateSplit[0], ref result.captureTimeYear, true);
                        Parsers.parseInt(gpsDateSplit[1], ref result.captureTimeMonth, true);
                        Parsers.parseInt(gpsDateSplit[2], ref result.captureTimeDay, true);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSDate +
                                  ". ArgumentOutOfRangeException");
                    }
                }
                catch (ArgumentException)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSDate + ". ArgumentException");
                    }
                }
                catch (Exception ex)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSDate + " " + ex.Message);
                    }
                }
            }

            // The exact text "00:00:00,000 UTC" is treated as no time.
            if (jpegGPSTime != "empty" && jpegGPSTime != "00:00:00,000 UTC")
            {
                // HH:MM:SS.MMMMMM
                try
                {
                    // Cuts the text at the first '.' before splitting, so "10:20:30.000000"
                    // becomes "10:20:30". Without a '.', IndexOf returns -1, Substring throws
                    // ArgumentOutOfRangeException, and the time stays unset.
                    string[] gpsTimeSplit = jpegGPSTime
                        .Substring(0, jpegGPSTime.IndexOf('.'))
                        .Split(delimiter, splitOption);
                    if (gpsTimeSplit.Length == 3)
                    {
                        Parsers.parseInt(gpsTimeSplit[0], ref result.captureTimeHour, true);
                        Parsers.parseInt(gpsTimeSplit[1], ref result.captureTimeMinute, true);
                        Parsers.parseInt(gpsTimeSplit[2], ref result.captureTimeSecond, true);
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSTime +
                                  ". ArgumentOutOfRangeException");
                    }
                }
                catch (ArgumentException)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSTime + ". ArgumentException");
                    }
                }
                catch (Exception ex)
                {
                    if (log)
                    {
                        Debug.Log("handleJpegGPSDateAndTime. Split string " + jpegGPSTime + " " + ex.Message);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same pattern as LoadMetadataFromPath2, but it uses the single-argument DownloadBytes,
    /// ReadMetadataFromStream and CreateLoadRoutine. Here the download also sits outside the try.
    /// </summary>
    public void LoadImageAndConvert(string url)
    {
        // Load byte[]
        byte[] b = DownloadBytes(url);
        try
        {
            MemoryStream stream = new MemoryStream(b);
            ReadMetadataFromStream(stream);
            stream.Close();
            Debug.Log("https://repo.example/convert_VR180");
            StartCoroutine(CreateLoadRoutine(url));
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Forwards to DownloadBytesWithFinalUrl and discards the final-URL out value.
    /// </summary>
    private byte[] LoadExrBytes(string url)
    {
        string o;
        return DownloadBytesWithFinalUrl(url, out o);
    }

    /// <summary>
    /// A null input becomes an empty string, and only the text before the first space is parsed.
    /// For example, "12 mm" becomes "12", giving 12. Since number starts at 0, a parse that leaves
    /// it unchanged returns 0, and any negative value is also clamped to 0.
    /// </summary>
    private static int ParseLeadingInt2(string str, bool log)
    {
        string trimmed = (str ?? string.Empty).Trim();
        int spaceIndex = trimmed.IndexOf(' ');
        string numberText = spaceIndex > 0 ? trimmed.Substring(0, spaceIndex) : trimmed;

        int number = 0;
        Parsers.parseInt(numberText, ref number, log);
        if (number <= 0)
        {
            return 0;
        }

        return number;
    }

    /// <summary>
    /// Does the same as LoadSourceBytes.
    /// </summary>
    private byte[] ReadPathBytes(string url)
    {
        string o;
        return DownloadBytes(url, out o);
    }

    /// <summary>
    /// Gets its bytes through LoadExrBytes and then follows the same stream-read, close, log and
    /// coroutine order as the other loaders. Errors inside the try are swallowed.
    /// </summary>
    public void LoadJpsImage(string url)
    {
        // Load byte[]
        byte[] b = LoadExrBytes(url);
        try
        {
            MemoryStream stream = new MemoryStream(b);
            ReloadMetadataFromStream(stream);
            stream.Close();
            Debug.Log(".jps");
            StartCoroutine(DownloadMetadataCoroutine(url));
        }
        catch (Exception)
        {
        }
    }
}
