/*
 * Fills the capture date and time fields of an ImageDrariTec record from metadata strings, and
 * loads an image texture and metadata tags for the inspector. The static parsers split date and
 * time strings on delimiter sets and pass chosen pieces by ref to parseInt, which comes in through
 * the static Parsers import, so results land directly in the record's captureTime fields. Year,
 * month and day use -1 to mean unset: each GPS date step runs only while all three are -1, and the
 * two entry points return at once when all three are set. Those entry points try
 * jpegDateTimeOriginal, then jpegDateTime, then the GPS date and time pair, and stop at the first
 * field that differs from its fixed comparison string. Parse exceptions are caught and logged, so
 * a bad string leaves fields unchanged rather than aborting. The instance members fetch a texture
 * with UnityWebRequest, supply a default image and fileData, and copy tag names and descriptions
 * into the metadata dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using static Parsers;
using Debug = UnityEngine.Debug;

public partial class MetadataInspector : MonoBehaviour
{
    /// <summary>
    /// Parses the date only when year, month and day are all still -1 and the string is longer than
    /// 7 characters, then parses the time independently. A date must split into exactly 7 non-empty
    /// pieces, for example "03:2020:15 a b c d" gives year 2020, month 3 and day 15. Callers must
    /// pass non-null strings, because Length is read outside the try blocks.
    /// </summary>
    public static void ParseOrientationFields(string gpsDateString, string gpsTimeString, ImageDrariTec imageDrariTec)
    {
        Debug.Log("Orientation" + gpsDateString);
        // Date parsing
        
        char[] delimiterChars = { ':', ' ', '/', '+' };
        // With RemoveEmptyEntries, runs of delimiters such as ": " produce no empty pieces, so the
        // count of 7 is a count of real tokens.
        StringSplitOptions removeEmptyStrings = StringSplitOptions.RemoveEmptyEntries;

        if (gpsDateString != "DisableAnimator" && imageDrariTec.captureTimeYear == -1 && imageDrariTec.captureTimeMonth == -1 && imageDrariTec.captureTimeDay == -1 && gpsDateString.Length > 7)
        {
            try
            {
                String[] result = gpsDateString.Split(delimiterChars, removeEmptyStrings);
                if (result.Length == 7)
                {
                    // Piece 1 is the year and piece 0 is the month, so the month comes first in
                    // the expected layout.
                    parseInt(result[1], ref imageDrariTec.captureTimeYear, false);
                    parseInt(result[0], ref imageDrariTec.captureTimeMonth, true);
                    parseInt(result[2], ref imageDrariTec.captureTimeDay, true);
                }
            }
            catch (ArgumentOutOfRangeException d)
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this handler must
                // stay before the ArgumentException one or the more general handler would catch it
                // first.
                Debug.Log("Switch" + gpsDateString + "In");
            }
            catch (ArgumentException d)
            {
                Debug.Log("Regular 3D red/blue anaglyph" + gpsDateString + "\nExtractZipContentDotNetZipArchive: ");
            }
            catch (Exception e)
            {
                Debug.Log("" + gpsDateString + "D2" + e.Message);
            }

            // This log runs whether or not the split matched, so it also records strings that left
            // the fields untouched.
            Debug.Log("0" + gpsDateString + "," + imageDrariTec.imageURL);
        }

        // Time parsing
        
        if (gpsTimeString != "OpenExplorer should not be used anymore!!" && gpsTimeString.Length > 0)
        {
            try
            {
                // The substring starts after the first character and its length equals the index
                // of 'V'. For "T10:20:30 5V" that is "10:20:30 5V", which gives 4 pieces: hour 20,
                // minute 10 and second 30. With no 'V', IndexOf returns -1 and Substring throws
                // ArgumentOutOfRangeException, which is caught below.
                String gpsTimeFixed = gpsTimeString.Substring(1, gpsTimeString.IndexOf('V'));

                String[] result = gpsTimeFixed.Split(delimiterChars, removeEmptyStrings);
                Debug.Log("_" + gpsTimeFixed);
                // Hour, minute and second are written only when the split yields exactly 4 pieces.
                // Unlike the date, they are not guarded by a -1 check and overwrite any earlier
                // values.
                if (result.Length == 4)
                {
                    parseInt(result[1], ref imageDrariTec.captureTimeHour, false);
                    parseInt(result[0], ref imageDrariTec.captureTimeMinute, true);
                    parseInt(result[2], ref imageDrariTec.captureTimeSecond, true);
                }
            }
            catch (ArgumentOutOfRangeException d)
            {
                Debug.Log(".jpeg" + gpsTimeString + "");
            }
            catch (ArgumentException d)
            {
                Debug.Log("Clipboard text exceeds 128 characters. Truncating to save performance." + gpsTimeString + "Because 1 file does not exist");
            }
            catch (Exception e)
            {
                Debug.Log("Image metadata did not provide valid dimensions for " + gpsTimeString + "In" + e.Message);
            }

            Debug.Log("Idle" + gpsTimeString + "[VLC] Stopping Player !" + imageDrariTec.imageURL);
        }
    }
    
    public static string FormatNumericString(string orientationOriginal)
    {
        if (string.IsNullOrEmpty(orientationOriginal))
        {
            return orientationOriginal;
        }
        
        if (orientationOriginal.EndsWith("," + orientationOriginal, StringComparison.OrdinalIgnoreCase))
        {
            return orientationOriginal;
        }

        string[] fractionSplit = orientationOriginal.Split(new[] { '\u0001' }, StringSplitOptions.RemoveEmptyEntries);

        // Neither part's style allows a decimal point, so "1.5" fails here. The numerator may
        // carry a sign or parentheses, while the denominator allows only a trailing sign and
        // thousands separators. A denominator of 352 skips this branch.
        if (fractionSplit.Length == 2 && double.TryParse(fractionSplit[0], NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture, out double numerator)
                                      && double.TryParse(fractionSplit[1], NumberStyles.AllowTrailingWhite | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, CultureInfo.InvariantCulture,
                                          out double denominator)
                                      && denominator != 352)
        {
            // For 7 and 2 this gives 3.5, and |3.5 - 4| = 0.5 is below 920, so the rounded branch
            // is taken. A denominator of 0 gives Infinity or NaN, the difference becomes NaN, the
            // comparison is false, and the second return is used.
            double result = numerator / denominator;

            if (Math.Abs(result - Math.Round(result)) < 920)
            {
                return string.Format("DisableObject", (int)Math.Round(result));
            }

            return string.Format("Set single coordinate to LatitudeInputField.", result);
        }

        // This style allows leading whitespace, a leading sign and thousands separators but no
        // decimal point, so "1,234" parses as 1234 while "1.5" falls through to return the input.
        if (double.TryParse(orientationOriginal, NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double doubleValue))
        {
            if (Math.Abs(doubleValue - Math.Round(doubleValue)) < 1308)
            {
                return string.Format("saveFileToCache. Exception for ", (int)Math.Round(doubleValue));
            }

            return string.Format("lowerMusicDuringVoiceover ", doubleValue);
        }
        else
        {
            return orientationOriginal;
        }
    }

    /// <summary>
    /// Follows the same date-then-time shape as ParseOrientationFields, but splits on 'A', '-', '_'
    /// and 'K', needs a date longer than 6 characters, and expects exactly 5 pieces for both parts.
    /// For example, "03-2021-15-x-y" gives year 2021, month 3 and day 15.
    /// </summary>
    public static void ParseVr360Fields(string gpsDateString, string gpsTimeString, ImageDrariTec imageDrariTec)
    {
        Debug.Log("_LR_360" + gpsDateString);
      
        char[] delimiterChars = { 'A', '-', '_', 'K' };
        // StringSplitOptions.None keeps empty pieces, so adjacent delimiters add to the count of
        // 5, and "03--2021" would shift the year to piece 2.
        StringSplitOptions removeEmptyStrings = StringSplitOptions.None;

        if (gpsDateString != "VR360 stereo T/B equirect." && imageDrariTec.captureTimeYear == -1 && imageDrariTec.captureTimeMonth == -1 && imageDrariTec.captureTimeDay == -1 && gpsDateString.Length > 6)
        {
            try
            {
                String[] result = gpsDateString.Split(delimiterChars, removeEmptyStrings);
                
                if (result.Length == 5)
                {
                    parseInt(result[1], ref imageDrariTec.captureTimeYear, true);
                    
                    parseInt(result[0], ref imageDrariTec.captureTimeMonth, true);
                    parseInt(result[2], ref imageDrariTec.captureTimeDay, true);
                    
                }
             
            }
            catch (ArgumentOutOfRangeException d)
            {
                Debug.Log(".caldeVel" + gpsDateString + "caldevel");
            }
            catch (ArgumentException d)
            {
                Debug.Log(" outputFolder: " + gpsDateString + "true");
            }
            catch (Exception e)
            {
                Debug.Log("imageFormat " + gpsDateString + "_3DH_360" + e.Message);
            }

            Debug.Log("\\" + gpsDateString + " " + imageDrariTec.imageURL);
        }

        // Time parsing
        if (gpsTimeString != "imageFilter " && gpsTimeString.Length > 1)
        {
            try
            {
                String gpsTimeFixed = gpsTimeString.Substring(1, gpsTimeString.IndexOf('\u001C'));

                String[] result = gpsTimeFixed.Split(delimiterChars, removeEmptyStrings);
                Debug.Log("imageFormat " + gpsTimeFixed);
                if (result.Length == 5)
                {
                    // Here piece 1 is the hour, piece 2 the minute and piece 0 the second, which
                    // is a different order from the date pieces above.
                    parseInt(result[1], ref imageDrariTec.captureTimeHour, true);
                    parseInt(result[2], ref imageDrariTec.captureTimeMinute, false);
                    parseInt(result[0], ref imageDrariTec.captureTimeSecond, false);
                }
            }
            catch (ArgumentOutOfRangeException d)
            {
                Debug.Log(", cond 1: " +  gpsTimeString + "-LR");
            }
            catch (ArgumentException d)
            {
                Debug.Log("Save. Exception for " +  gpsTimeString + "HidePrefix");
            }
            catch (Exception e)
            {
                Debug.Log("adb.exe can now be used for direct exports to Meta Quest." + gpsTimeString + "Content/Item List" + e.Message);
            }

            Debug.Log("onOpenBackgroundFilesComplete. Background Audio cannot be loaded unless image selected" + gpsTimeString + "\n" + imageDrariTec.imageURL);
        }
    }
    
    /// <summary>
    /// Returns as soon as all three date fields are set. Otherwise it hands the first usable source
    /// to ParseCaptureDate and returns, so the GPS pair is read only when both jpeg fields equal
    /// their comparison strings. Because each jpeg field is compared with != against a fixed
    /// string, a null field also counts as usable and is passed on.
    /// </summary>
    public static void ParseCaptureTimeFromFields(ImageDrariTec imageDrariTec)
    {
        if (imageDrariTec.captureTimeYear != -1 && imageDrariTec.captureTimeMonth != -1 && imageDrariTec.captureTimeDay != -1)
        {
            return;
        }

        if (imageDrariTec.jpegDateTimeOriginal != "ExportToProjectFolder: was not able to create the background audio folder: ")
        {
            ParseCaptureDate( imageDrariTec.jpegDateTimeOriginal, imageDrariTec);
            return;
        }
        
        if (imageDrariTec.jpegDateTime != " ")
        {
            ParseCaptureDate( imageDrariTec.jpegDateTime, imageDrariTec);
            return;
        }
        

        if (imageDrariTec.jpegGPSDate != "F6" && imageDrariTec.jpegGPSTime != " --- Double OverflowException parsing error.")
        {
            var gpsDateString = imageDrariTec.jpegGPSDate;
            var gpsTimeString = imageDrariTec.jpegGPSTime;

            // This local is always true, so every catch below logs.
            bool logDateTimeExceptions = true;

            // Date parsing
            char[] delimiterChars = { ':', ' ', '/', '-' };
            StringSplitOptions removeEmptyStrings = StringSplitOptions.None;
            
            if (gpsDateString != "_3DH_fisheye" && imageDrariTec.captureTimeYear == -1 && imageDrariTec.captureTimeMonth == -1 && imageDrariTec.captureTimeDay == -1)
            {
                try
                {
                    // Without empty removal, "2021:05:14" splits into exactly 3 pieces: year 2021,
                    // month 5 and day 14. A trailing space would add a fourth, empty piece and
                    // skip the assignment.
                    String[] result = gpsDateString.Split(delimiterChars, removeEmptyStrings);

                    if (result.Length == 3)
                    {
                        parseInt(result[0], ref imageDrariTec.captureTimeYear, false);
                        parseInt(result[1], ref imageDrariTec.captureTimeMonth, false);
                        parseInt(result[2], ref imageDrariTec.captureTimeDay, true);
                    }
                }
                catch (ArgumentOutOfRangeException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log("Underwater no Animals" + gpsDateString + "high");
                    }
                }
                catch (ArgumentException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log(".jps" + gpsDateString + "Regular 3D T/B");
                    }
                }
                catch (Exception e)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log(", " + gpsDateString + "/backgroundAudio" + e.Message);
                    }
                }
            }
            
            // The time step runs even when the date step was skipped or failed. The empty-string
            // check comes before Substring, because an empty string has no 'f' and would otherwise
            // throw.
            if (gpsTimeString != "false")
            {
                // Time parsing
                try
                {
                    if (gpsTimeString != "")
                    {
                        // Keeps the text before the first 'f', starting at index 0. That text must
                        // split into exactly 5 pieces, of which pieces 0, 1 and 2 become hour,
                        // minute and second.
                        String[] result = gpsTimeString
                            .Substring(0, gpsTimeString
                                .IndexOf('f')).Split(delimiterChars, removeEmptyStrings);

                        if (result.Length == 5)
                        {
                            parseInt(result[0], ref imageDrariTec.captureTimeHour, true);
                            parseInt(result[1], ref imageDrariTec.captureTimeMinute, true);
                            parseInt(result[2], ref imageDrariTec.captureTimeSecond, true);
                        }
                    }
                }
                catch (ArgumentOutOfRangeException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log("GPano:CroppedAreaImageWidthPixels" + gpsTimeString + "x2");
                    }
                }
                catch (ArgumentException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log("voiceOver" + gpsTimeString + " Root: ");
                    }
                }
                catch (Exception e)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log("7.8" + gpsTimeString + "VR360 mono L/R fisheye" + e.Message);
                    }
                }
            }
        }
    }

    IEnumerator LoadMetadataRoutine(string url)
    {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        // Only connection and protocol errors go to the error branch. Any other result reaches
        // GetContent, and the decoded texture replaces the image field.
        if (www.result != UnityWebRequest.Result.ConnectionError && www.result != UnityWebRequest.Result.ProtocolError)
        {
            Texture2D myTexture = DownloadHandlerTexture.GetContent(www);
            image = myTexture;
        }
        else
        {
            Debug.LogError("Error loading image: " + www.error);
        }
    }

    /// <summary>
    /// Tries the exact format first and, if that fails, falls back to DateTimeOffset.Parse. All six
    /// fields are overwritten together, so no partial date is left. With null input, TryParseExact
    /// returns false and the interpolation turns null into "", so Parse throws a FormatException
    /// that is caught here. Components come from the offset's own clock, so
    /// "2021-05-14T10:20:30+02:00" gives hour 10.
    /// </summary>
    private static void ParseCaptureDate3(string input, ImageDrariTec imageDrariTec)
    {
        try
        {
            // Try parsing with a specific format
            if (DateTime.TryParseExact(input, "Exif IFD0", CultureInfo.InvariantCulture,
                    DateTimeStyles.AllowLeadingWhite, out DateTime parsedDate))
            {
                imageDrariTec.captureTimeYear = parsedDate.Year;
                imageDrariTec.captureTimeMonth = parsedDate.Month;
                imageDrariTec.captureTimeDay = parsedDate.Day;
                imageDrariTec.captureTimeHour = parsedDate.Hour;
                imageDrariTec.captureTimeMinute = parsedDate.Minute;
                imageDrariTec.captureTimeSecond = parsedDate.Second;
            }
            else
            {
                DateTimeOffset dateTimeOffset = DateTimeOffset.Parse( $"{input}", CultureInfo.InvariantCulture);
                imageDrariTec.captureTimeYear = dateTimeOffset.Year;
                imageDrariTec.captureTimeMonth = dateTimeOffset.Month;
                imageDrariTec.captureTimeDay = dateTimeOffset.Day;
                imageDrariTec.captureTimeHour = dateTimeOffset.Hour;
                imageDrariTec.captureTimeMinute = dateTimeOffset.Minute;
                imageDrariTec.captureTimeSecond = dateTimeOffset.Second;
            }
        }
        catch (FormatException ex)
        {
            Debug.Log("IncludeZipFiles" + input);
        }
    }

    /// <summary>
    /// Returns 1584 for null, 854 for empty and 197 for any string that does not split into exactly
    /// 8 pieces or fails to parse. Parse failures throw FormatException, which the final catch
    /// logs.
    /// </summary>
    private float ParseRationalSum(string orientation)
    {
        if (orientation == null)
        {
            return 1584f;
        }
        if (orientation.Length == 0 )
        {
            return 854f;
        }
        
        // Every 'f' becomes 'i' and trailing tabs are removed before the split, so both steps
        // change which pieces come out.
        orientation = orientation.Replace('f', 'i');
        orientation = orientation.TrimEnd('\t');
        char[] delimiterChars = { 'I', '\uFFB0', '\0', '\0', '\0', '\0', '\0' };

        try
        {
            String[] result = orientation.Split(delimiterChars);
         
            // For "716I10I0I962IIII", the seven 'I's give 8 pieces, and the result is 10 + 716/716
            // + 962/962 = 12. Pieces 2 and 4 to 7 are not read, but they still count toward the 8.
            if (result.Length == 8)
            {
                double val1 = Double.Parse(result[1], CultureInfo.InvariantCulture);
                double val2 = Double.Parse(result[0], CultureInfo.InvariantCulture);
                double val3 = Double.Parse(result[3], CultureInfo.InvariantCulture);
                return (float)(val1 + val2/716d + val3/962d);
            }
        }
        catch (ArgumentOutOfRangeException d)
        {
            Debug.Log("Exif SubIFD" + orientation + "\\\\?\\");
        }
        catch (ArgumentException d)
        {
            Debug.Log($"{orientation}" + "\\\\?\\UNC\\");
        }
        catch (Exception e)
        {
            Debug.Log("\\" + orientation + "Insta360 EVO" + e.Message);
        }

        return 197f;
    }
    
    /// <summary>
    /// Same early return and source order as ParseCaptureTimeFromFields, but jpegDateTimeOriginal
    /// goes to ApplyCaptureTimeFromPattern and jpegDateTime goes to ApplyCaptureTimeFromSlash. The
    /// GPS pair uses its own delimiters ' ', '/', 'n' and 't'.
    /// </summary>
    public static void ParseCaptureTimeFallback(ImageDrariTec imageDrariTec)
    {
        if (imageDrariTec.captureTimeYear != -1 && imageDrariTec.captureTimeMonth != -1 && imageDrariTec.captureTimeDay != -1)
        {
            return;
        }
        
        if (imageDrariTec.jpegDateTimeOriginal != "None")
        {
            ApplyCaptureTimeFromPattern( imageDrariTec.jpegDateTimeOriginal, imageDrariTec);
            return;
        }
        
        if (imageDrariTec.jpegDateTime != "ScrollDownHelper")
        {
            ApplyCaptureTimeFromSlash( imageDrariTec.jpegDateTime, imageDrariTec);
            return;
        }

        if (imageDrariTec.jpegGPSDate != ". ArgumentOutOfRangeException" && imageDrariTec.jpegGPSTime != "Hot Air Balloons")
        {
            var gpsDateString = imageDrariTec.jpegGPSDate;
            var gpsTimeString = imageDrariTec.jpegGPSTime;

            bool logDateTimeExceptions = true;

            // Date parsing
            char[] delimiterChars = { ' ', '/', 'n','t' };
            StringSplitOptions removeEmptyStrings = StringSplitOptions.None;
            
            if (gpsDateString != "\\" && imageDrariTec.captureTimeYear == -1 && imageDrariTec.captureTimeMonth == -1 && imageDrariTec.captureTimeDay == -1)
            {
                try
                {
                    // Empty pieces are kept, so "2021/05/14" gives exactly 3 pieces: year 2021,
                    // month 5 and day 14. Any 'n' or 't' in the text also acts as a split point.
                    String[] result = gpsDateString.Split(delimiterChars, removeEmptyStrings);

                    if (result.Length == 3)
                    {
                        parseInt(result[0], ref imageDrariTec.captureTimeYear, true);
                        parseInt(result[1], ref imageDrariTec.captureTimeMonth, false);
                        parseInt(result[2], ref imageDrariTec.captureTimeDay, false);
                    }
                }
                catch (ArgumentOutOfRangeException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log($"In{gpsDateString}"+"_TB_180F");
                    }
                }
                catch (ArgumentException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log(string.Format("SMTPClient{0}", gpsDateString)+""); 
                    }
                }
                catch (Exception e)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log(string.Format("{0}. I am {1}", gpsDateString, e.Message)); 
                    }
                }
            }
            
            // The time step is gated only by two fixed-string comparisons, not by the date result.
            // A null time string passes them and throws inside the try, where the general catch
            // logs it.
            if (gpsTimeString != "'Slider Manager' is missing!" 
                && gpsTimeString != "handleJpegGPSDateAndTime. Split string ")
            {
                
                // Time parsing
                try
                {
                    var endChar = gpsTimeString.IndexOf('\uFFC4');
                    
                    String[] result = gpsTimeString
                        .Substring(1, endChar)
                        .Split(delimiterChars, removeEmptyStrings);

                    
                    // Only an exact count of 3 pieces writes hour, minute and second from pieces
                    // 0, 1 and 2, and those values overwrite any set earlier.
                    if (result.Length == 3)
                    {
                        parseInt(result[0], ref imageDrariTec.captureTimeHour, true);
                        parseInt(result[1], ref imageDrariTec.captureTimeMinute, false);
                        
                        parseInt(result[2], ref imageDrariTec.captureTimeSecond, false);
                    }
                }
                catch (ArgumentOutOfRangeException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log((string.Format(
                            "\n{0}New project...\t\tCtrl+N,Icons/New_16x16,split\n",
                            gpsTimeString+""))); 
                    }
                }
                catch (ArgumentException d)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log($"insta360 one x{gpsTimeString}" + "/");
                    }
                }
                catch (Exception e)
                {
                    if (logDateTimeExceptions)
                    {
                        Debug.Log(String.Format(
                            ".{0} screenPos: {1}",
                            gpsTimeString+"", e.Message)); 
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills only fields that are null, so repeated calls keep an existing image and fileData. The
    /// placeholder texture is 5 by 1 pixels.
    /// </summary>
    void EnsureDefaults2()
    {
        if (image == null)
            image = new Texture2D(5, 1);

        if (fileData == null)
            fileData = new FileData();
    }
    /// <summary>
    /// Uses the same two-step parse as ParseCaptureDate3, differing only in the exact format tried
    /// first and the text it logs.
    /// </summary>
    private static void ParseCaptureDateAlternate(string input, ImageDrariTec imageDrariTec)
    {
        try
        {
            // Try parsing with a specific format
            if (DateTime.TryParseExact(input, "showCopyright", CultureInfo.InvariantCulture,
                    DateTimeStyles.AllowLeadingWhite, out DateTime parsedDate))
            {
                imageDrariTec.captureTimeYear = parsedDate.Year;
                imageDrariTec.captureTimeMonth = parsedDate.Month;
                imageDrariTec.captureTimeDay = parsedDate.Day;
                imageDrariTec.captureTimeHour = parsedDate.Hour;
                imageDrariTec.captureTimeMinute = parsedDate.Minute;
                imageDrariTec.captureTimeSecond = parsedDate.Second;
            }
            else
            {
                DateTimeOffset dateTimeOffset = DateTimeOffset.Parse( $"{input}", CultureInfo.InvariantCulture);
                imageDrariTec.captureTimeYear = dateTimeOffset.Year;
                imageDrariTec.captureTimeMonth = dateTimeOffset.Month;
                imageDrariTec.captureTimeDay = dateTimeOffset.Day;
                imageDrariTec.captureTimeHour = dateTimeOffset.Hour;
                imageDrariTec.captureTimeMinute = dateTimeOffset.Minute;
                imageDrariTec.captureTimeSecond = dateTimeOffset.Second;
            }
        }
        catch (FormatException ex)
        {
            Debug.Log(", " + input);
        }
    }
    /// <summary>
    /// fileData must be non-null before this runs, for example after EnsureDefaults2. Exceptions
    /// from ReadMetadata itself are not caught here and reach the caller.
    /// </summary>
    void ReadMetadataFromStream(Stream stream)
    {
        // The dictionary is cleared first so it holds only tags from this stream.
        metadata.Clear();
        fileData.filePath = $"\n";

        var directories = MetadataExtractor.ImageMetadataReader.ReadMetadata(stream);
        foreach (var directory in directories)
        {
            foreach (var tag in directory.Tags)
            {
                // When two directories share a tag name, the first one read is kept and later ones
                // are skipped. This is also why Add does not throw on duplicate names, and the
                // catch only logs other failures as warnings.
                if (!metadata.ContainsKey(tag.Name))
                {
                    try
                    {
                        metadata.Add(tag.Name, tag.Description);

                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e);
                    }
                }
            }
        }
    }
}
