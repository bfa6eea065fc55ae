/*
 * Reads a line-based settings text and writes each value it recognizes into the fields of this
 * image component. Each line is split on spaces, and its key together with its word count picks a
 * handler: the fixed-count branches for 2, 3, 4, 6 and 12 or 13 words are tried first, and a key
 * not matched there falls through to a later section that accepts any count of two or more words.
 * Scalar fields are overwritten, so a later line for the same key wins, while phobia, icon and
 * audio-phobia lines append to lists that nothing here clears. A value that fails a range or
 * format check leaves its field as it was, and a key that matches nothing is skipped without a
 * message. Numbers go through Parsers helpers that write through ref arguments, and quoted text is
 * cut from the untrimmed line.
 */
using System;
using System.Globalization;
using UnityEngine;

public partial class ImageDrariTec : MonoBehaviour
{
    /// <summary>
    /// Only txt is parsed, and the result is the changed state of the component. Every recognized
    /// line overwrites or appends to what the fields and lists already hold, so defaults must be in
    /// place before this runs. A text with no recognized lines leaves all fields untouched.
    /// </summary>
    public void fillInformationFromDrariTecFile(string txt, string bcfURL)
    {
        // "\r\n" is replaced before a lone "\r" so that each Windows line break becomes one "\n".
        // In the other order "a\r\nb" would become "a\n\nb", which adds an empty line; the length
        // check below would skip it, but the order keeps one line per break.
        txt = txt.Replace("\r\n", "\n");
        txt = txt.Replace("\r", "\n"); // for mac

        // A text ending in "\n" yields a trailing empty entry, and blank lines yield empty
        // entries; both are dropped by the length check below.
        string[] lines = txt.Split(new[] { '\n' });
        foreach (string rawLine in lines)
        {
            // The length is measured on the raw line, including leading and trailing whitespace.
            // "a b" (3 characters) is dropped here, while "  a b" (5 characters) goes on to be
            // split.
            if (rawLine == null || (rawLine.Length < 5))
            {
                continue; // line is too small to parse
            }

            // Trimming happens after the length check. The quoted-text keywords below still take
            // their quote positions from the untrimmed rawLine, so those indices refer to the raw
            // line.
            string line = rawLine.Trim(); // remove any extra white space

            // Only the space character separates words, and RemoveEmptyEntries collapses runs of
            // spaces. A tab inside a line stays part of a word, so "blendTime\t2" becomes a single
            // word and is skipped by the count check below. Tabs at the ends were already removed
            // by Trim.
            char[] delimiterChars = { ' ' }; // split the line with space.
            string[] words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            // A bare key with no value ends here. A line reading "  showGPS  " reaches this point
            // as one word and changes nothing.
            if (words.Length <= 1)
            {
                continue; // There should be at least 2 "words" (1 word and one content)
            }

            // Default text format
            if (words.Length == 2)
            {
                // A key that matches nothing in this two-word chain leaves it without a continue
                // and reaches the free-length section further down. That is how two-word
                // description, audioBackgroundFile and metaData lines are handled.
                if (words[0].Equals("imageEnvironment", StringComparison.OrdinalIgnoreCase))
                {
                    // The value is passed on exactly as written, with its original case; unlike
                    // imageFormat it is not matched here.
                    SetImageEnvironment(words[1]);
                    continue;
                }
                else if (words[0].Equals("imageFormat", StringComparison.OrdinalIgnoreCase))
                {
                    // Each name is compared in full, ordinally and ignoring case. "vr_360_mono"
                    // selects VR_360_mono, and "VR_180_mono" does not match the longer
                    // "VR_180_mono_fisheye". A name that matches none of the branches leaves
                    // imageFormat unchanged.
                    if (words[1].Equals("Regular_mono", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_mono;
                    }
                    else if (words[1].Equals("VR_180_mono", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_mono;
                    }
                    else if (words[1].Equals("VR_180_mono_fisheye", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_mono_fisheye;
                    }
                    else if (words[1].Equals("VR_180_stereo_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_left_right;
                    }
                    else if (words[1].Equals("VR_180_stereo_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_top_down;
                    }
                    else if (words[1].Equals("VR_180_stereo_fisheye_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_fisheye_left_right;
                    }
                    else if (words[1].Equals("VR_180_stereo_fisheye_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_fisheye_top_down;
                    }
                    else if (words[1].Equals("VR_180_stereo_fisheye_INSP_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_fisheye_INSP_left_right;
                    }
                    else if (words[1].Equals("VR_180_stereo_VR_DOT_JPG_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right;
                    }
                    else if (words[1].Equals("VR_180_stereo_fisheye_two_files", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_fisheye_two_files;
                    }
                    else if (words[1].Equals("VR_360_mono", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono;
                    }
                    else if (words[1].Equals("VR_360_mono_cubemap", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono_cubemap;
                    }
                    else if (words[1].Equals("VR_360_mono_fisheye_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono_fisheye_left_right;
                    }
                    else if (words[1].Equals("VR_360_mono_fisheye_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono_fisheye_top_down;
                    }
                    else if (words[1].Equals("VR_360_mono_INSP_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono_INSP_left_right;
                    }
                    else if (words[1].Equals("VR_360_stereo_VR_DOT_JPG_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right;
                    }
                    else if (words[1].Equals("VR_360_mono_fisheye_two_files", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_mono_fisheye_two_files;
                    }
                    else if (words[1].Equals("VR_360_stereo_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_stereo_left_right;
                    }
                    else if (words[1].Equals("VR_360_stereo_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_stereo_top_down;
                    }
                    else if (words[1].Equals("VR_360_stereo_cubemap", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_360_stereo_cubemap;
                    }
                    else if (words[1].Equals("VR_180_stereo_left_right_canon52", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.VR_180_stereo_left_right_canon52;
                    }
                    else if (words[1].Equals("Regular_3D", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_3D;
                    }
                    else if (words[1].Equals("Regular_3D_half", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_3D_half;
                    }
                    else if (words[1].Equals("Regular_3D_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_3D_top_down;
                    }
                    else if (words[1].Equals("Regular_3D_top_down_half", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_3D_top_down_half;
                    }
                    else if (words[1].Equals("Cylinder_mono", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Cylinder_mono;
                    }
                    else if (words[1].Equals("Cylinder_stereo_left_right", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Cylinder_stereo_left_right;
                    }
                    else if (words[1].Equals("Cylinder_stereo_left_right_half", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Cylinder_stereo_left_right_half;
                    }
                    else if (words[1].Equals("Cylinder_stereo_top_down", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Cylinder_stereo_top_down;
                    }
                    else if (words[1].Equals("Cylinder_stereo_top_down_half", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Cylinder_stereo_top_down_half;
                    }
                    else if (words[1].Equals("Regular_3D_anaglyph", StringComparison.OrdinalIgnoreCase))
                    {
                        imageFormat = ImageFormat.Regular_3D_anaglyph;
                    }

                    // This continue also runs for an unknown format name, so such a line is not
                    // tried again in the free-length section.
                    continue;
                }
                else if (words[0].Equals("aesPassword", StringComparison.OrdinalIgnoreCase))
                {
                    // The value is taken only when it is exactly 16 characters long. Anything
                    // shorter or longer keeps the earlier value and logs nothing.
                    if (words[1].Length == 16) // 128 bits security!!
                        aesPassword = words[1];
                    continue;
                }
                else if (words[0].Equals("aesInitVector", StringComparison.OrdinalIgnoreCase))
                {
                    // This has the same exact-length rule as aesPassword but is checked on its own
                    // line. A file can update one of the two fields without the other.
                    if (words[1].Length == 16) // 128 bits security!!
                        aesInitVector = words[1];
                    continue;
                }
                else if (words[0].Equals("startRotationOffsetFor360", StringComparison.OrdinalIgnoreCase))
                {
                    // The helper writes straight into the field through ref, with no range check,
                    // unlike the cinemaWallOffset case below. The string argument is a label
                    // passed to the helper.
                    Parsers.parseFloat(words[1], ref startRotationOffsetFor360, "fillInformationFromDrariTecFile startRotationOffsetFor360");
                    continue;
                }
                else if (words[0].Equals("compassDirection", StringComparison.OrdinalIgnoreCase))
                {
                    // The direction is not wrapped or clamped here, so a value such as 400 is kept
                    // as parsed.
                    Parsers.parseFloat(words[1], ref compassDirection, "fillInformationFromDrariTecFile compassDirection");
                    continue;
                }
                else if (words[0].Equals("blendMode", StringComparison.OrdinalIgnoreCase))
                {
                    // Enum.TryParse with ignoreCase set accepts a member name in any case. It also
                    // accepts numeric strings, including numbers with no named member. On failure
                    // blendMode keeps its earlier value.
                    if (Enum.TryParse<BlendMode>(words[1], true, out var parsedBlendMode))
                    {
                        blendMode = parsedBlendMode;
                    }
                    continue;
                }
                else if (words[0].Equals("blendTime", StringComparison.OrdinalIgnoreCase))
                {
                    // The time is written straight into the field with no lower or upper bound.
                    Parsers.parseFloat(words[1], ref blendTime, "fillInformationFromDrariTecFile blendTime");
                    continue;
                }
                else if (words[0].Equals("blendScale", StringComparison.OrdinalIgnoreCase))
                {
                    // blendScale, and blendOffset on the next key, are stored without any range
                    // check.
                    Parsers.parseFloat(words[1], ref blendScale, "fillInformationFromDrariTecFile blendScale");
                    continue;
                }
                else if (words[0].Equals("blendOffset", StringComparison.OrdinalIgnoreCase))
                {
                    Parsers.parseFloat(words[1], ref blendOffset, "fillInformationFromDrariTecFile blendOffset");
                    continue;
                }
                else if (words[0].Equals("swapLeftRight", StringComparison.OrdinalIgnoreCase))
                {
                    //swap flag (true or false)
                    swapLeftRight = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("imageFilter", StringComparison.OrdinalIgnoreCase))
                {
                    // This uses the same TryParse rule as blendMode: names in any case or numeric
                    // strings are accepted, and a failure keeps the old filter.
                    if (Enum.TryParse<ImageFilter>(words[1], true, out var parsedImageFilter))
                    {
                        imageFilter = parsedImageFilter;
                    }
                    continue;
                }
                else if (words[0].Equals("imageRotation", StringComparison.OrdinalIgnoreCase))
                {
                    // This uses the same TryParse rule for ImageRotation; any text that fails to
                    // parse leaves imageRotation unchanged.
                    if (Enum.TryParse<ImageRotation>(words[1], true, out var parsedImageRotation))
                    {
                        imageRotation = parsedImageRotation;
                    }
                    continue;
                }
                else if (words[0].Equals("scaleAudioBackgroundVolume", StringComparison.OrdinalIgnoreCase))
                {
                    // The volume scale is written unchecked, so a negative or a large factor is
                    // stored as parsed.
                    Parsers.parseFloat(words[1], ref scaleAudioBackgroundVolume, "fillInformationFromDrariTecFile scaleAudioBackgroundVolume");
                    continue;
                }
                else if (words[0].Equals("scaleAudioVoiceOverVolume", StringComparison.OrdinalIgnoreCase))
                {
                    // This has the same unchecked write as the background scale, but targets the
                    // voice-over field.
                    Parsers.parseFloat(words[1], ref scaleAudioVoiceOverVolume, "fillInformationFromDrariTecFile scaleAudioVoiceOverVolume");
                    continue;
                }
                else if (words[0].Equals("delayAudioBackgroundPlaybackMs", StringComparison.OrdinalIgnoreCase))
                {
                    // The delay goes straight into the field through ref with no bound here. The
                    // true argument is passed through to Parsers.parseInt unchanged.
                    Parsers.parseInt(words[1], ref delayAudioBackgroundPlaybackMs, true);
                    continue;
                }
                else if (words[0].Equals("delayAudioVoiceOverPlaybackMs", StringComparison.OrdinalIgnoreCase))
                {
                    // This has the same direct write as the background delay, for the voice-over
                    // delay.
                    Parsers.parseInt(words[1], ref delayAudioVoiceOverPlaybackMs, true);
                    continue;
                }
                else if (words[0].Equals("cinemaWallOffset", StringComparison.OrdinalIgnoreCase))
                {
                    // The value is parsed into a local first, so the field changes only when the
                    // value lies in [-3.5, 4.5], with both ends included. "5" is ignored and
                    // "-3.5" is stored. If the helper leaves the local unwritten, its starting 0
                    // is inside the range and is stored.
                    float value = 0;
                    Parsers.parseFloat(words[1], ref value, "fillInformationFromDrariTecFile cinemaWallOffset");
                    if (value >= -3.5f && value <= 4.5f)
                    {
                        cinemaWallOffset = value;
                    }
                    continue;
                }
                else if (words[0].Equals("autoSwitchToNextImageSeconds", StringComparison.OrdinalIgnoreCase))
                {
                    // The threshold of 3 is inclusive: "2.5" is ignored and "3" is stored. The
                    // local starts at 0, below the threshold, so a local the helper leaves
                    // unwritten is discarded.
                    float value = 0;
                    Parsers.parseFloat(words[1], ref value, "fillInformationFromDrariTecFile autoSwitchToNextImageSeconds");
                    if (value >= 3)
                    {
                        autoSwitchToNextImageSeconds = value;
                    }
                    continue;
                }
                else if (words[0].Equals("minimumAgeRequiredToWatch", StringComparison.OrdinalIgnoreCase))
                {
                    // The local starts at -1, outside [0, 99], so a local the helper leaves
                    // unwritten is rejected. "100" is also rejected and the earlier age kept.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 0 && value <= 99)
                    {
                        minimumAgeRequiredToWatch = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeSecond", StringComparison.OrdinalIgnoreCase))
                {
                    // Seconds are accepted in 0 to 59, so "60" is ignored. The -1 start means an
                    // unparsed value is never stored.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 0 && value <= 59)
                    {
                        captureTimeSecond = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeMinute", StringComparison.OrdinalIgnoreCase))
                {
                    // Minutes have the same 0 to 59 range and -1 start as seconds.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 0 && value <= 59)
                    {
                        captureTimeMinute = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeHour", StringComparison.OrdinalIgnoreCase))
                {
                    // Hours are accepted in 0 to 23; "24" is ignored.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 0 && value <= 23)
                    {
                        captureTimeHour = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeDay", StringComparison.OrdinalIgnoreCase))
                {
                    // The day is checked only against 1 to 31, never against the month or year. A
                    // day of 31 is accepted whichever month line appears, and day and month lines
                    // may come in any order.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 1 && value <= 31)
                    {
                        captureTimeDay = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeMonth", StringComparison.OrdinalIgnoreCase))
                {
                    // The month is accepted in 1 to 12; "0" and "13" keep the earlier month.
                    int value = -1;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value >= 1 && value <= 12)
                    {
                        captureTimeMonth = value;
                    }
                    continue;
                }
                else if (words[0].Equals("captureTimeYear", StringComparison.OrdinalIgnoreCase))
                {
                    // Unlike the other capture-time parts, the year goes straight into the field
                    // with no range check.
                    Parsers.parseInt(words[1], ref captureTimeYear, true);
                    continue;
                }
                else if (words[0].Equals("jpegXmpCroppedAreaImageWidth", StringComparison.OrdinalIgnoreCase))
                {
                    // Only positive widths are stored. The local starts at 0, so both an explicit
                    // 0 and a local left unwritten are rejected.
                    int value = 0;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value > 0)
                    {
                        jpegXmpCroppedAreaImageWidth = value;
                    }
                    continue;
                }
                else if (words[0].Equals("jpegXmpCroppedAreaImageHeight", StringComparison.OrdinalIgnoreCase))
                {
                    // The height has the same positive-only rule as the cropped width.
                    int value = 0;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value > 0)
                    {
                        jpegXmpCroppedAreaImageHeight = value;
                    }
                    continue;
                }
                else if (words[0].Equals("jpegFullPanoWidth", StringComparison.OrdinalIgnoreCase))
                {
                    // The full panorama width is stored only when greater than 0.
                    int value = 0;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value > 0)
                    {
                        jpegFullPanoWidth = value;
                    }
                    continue;
                }
                else if (words[0].Equals("jpegFullPanoHeight", StringComparison.OrdinalIgnoreCase))
                {
                    // The full panorama height is stored only when greater than 0.
                    int value = 0;
                    Parsers.parseInt(words[1], ref value, true);
                    if (value > 0)
                    {
                        jpegFullPanoHeight = value;
                    }
                    continue;
                }
                else if (words[0].Equals("jpegPoseHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                {
                    // This line sets only the degrees. The matching hasJpegPoseHeadingDegrees flag
                    // is changed only by its own key, so a file must give both lines for the flag
                    // to be true.
                    Parsers.parseFloat(words[1], ref jpegPoseHeadingDegrees, "fillInformationFromDrariTecFile jpegPoseHeadingDegrees");
                    continue;
                }
                else if (words[0].Equals("hasJpegPoseHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                {
                    // Only "true", in any case, yields true. "yes", "1" or "true." all yield false
                    // and overwrite an earlier true. The other boolean keys in this chain follow
                    // the same rule.
                    hasJpegPoseHeadingDegrees = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("jpegInitialViewHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                {
                    // As with the pose heading, these degrees and their has-flag on the next key
                    // are set independently.
                    Parsers.parseFloat(words[1], ref jpegInitialViewHeadingDegrees, "fillInformationFromDrariTecFile jpegInitialViewHeadingDegrees");
                    continue;
                }
                else if (words[0].Equals("hasJpegInitialViewHeadingDegrees", StringComparison.OrdinalIgnoreCase))
                {
                    hasJpegInitialViewHeadingDegrees = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("loopAudioBackground", StringComparison.OrdinalIgnoreCase))
                {
                    // Any value other than "true" turns looping off, even if an earlier line
                    // turned it on.
                    loopAudioBackground = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("loopAudioVoiceOver", StringComparison.OrdinalIgnoreCase))
                {
                    loopAudioVoiceOver = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("mapProvided", StringComparison.OrdinalIgnoreCase))
                {
                    // Like every boolean key in this branch, a second mapProvided line replaces
                    // the first outright.
                    mapProvided = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("imageTimelineActive", StringComparison.OrdinalIgnoreCase))
                {
                    imageTimelineActive = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("trimFilenameStart", StringComparison.OrdinalIgnoreCase))
                {
                    trimFilenameStart = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showCopyright", StringComparison.OrdinalIgnoreCase))
                {
                    showCopyright = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showGPS", StringComparison.OrdinalIgnoreCase))
                {
                    showGPS = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showDate", StringComparison.OrdinalIgnoreCase))
                {
                    showDate = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showExif", StringComparison.OrdinalIgnoreCase))
                {
                    showExif = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showTime", StringComparison.OrdinalIgnoreCase))
                {
                    showTime = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("showOnlyYear", StringComparison.OrdinalIgnoreCase))
                {
                    showOnlyYear = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("forceKeepRotationOff", StringComparison.OrdinalIgnoreCase))
                {
                    forceKeepRotationOff = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("forceHighestResolution", StringComparison.OrdinalIgnoreCase))
                {
                    forceHighestResolution = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("disableImageSwitchSound", StringComparison.OrdinalIgnoreCase))
                {
                    disableImageSwitchSound = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("disabledBackgroundForLowFov", StringComparison.OrdinalIgnoreCase))
                {
                    disabledBackgroundForLowFov = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("allowMoreAliasing", StringComparison.OrdinalIgnoreCase))
                {
                    allowMoreAliasing = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("lowerMusicDuringVoiceover", StringComparison.OrdinalIgnoreCase))
                {
                    lowerMusicDuringVoiceover = words[1].Equals("true", StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                else if (words[0].Equals("cylinderPanoramaHorizontalDegrees", StringComparison.OrdinalIgnoreCase))
                {
                    // The bounds come from the minCylinderPanormaDegrees and
                    // maxCylinderPanormaDegrees fields and are both inclusive. A value outside
                    // them leaves the earlier degrees in place.
                    float value = 0;
                    Parsers.parseFloat(words[1], ref value, "fillInformationFromDrariTecFile cylinderPanoramaHorizontalDegrees");
                    if (value >= minCylinderPanormaDegrees && value <= maxCylinderPanormaDegrees)
                    {
                        cylinderPanoramaHorizontalDegrees = value;
                    }
                    continue;
                }
                else if (words[0].Equals("phobia", StringComparison.OrdinalIgnoreCase))
                {
                    // The name is lowercased before storing. Every phobia line appends a new
                    // element, so the same name given twice gives two entries. The two-word form
                    // passes false and no intensity or rect.
                    phobiaElements.Add(new PhobiaElement(words[1].ToLower(), false));
                    // The log names the image by the imageURL field, which this method does not
                    // set.
                    Debug.Log("New phobia " + words[1].ToLower() + " was added to image " + imageURL);
                    continue;
                }
            }
            else if (words.Length == 3)
            {
                // As in the two-word branch, an unmatched three-word key falls through to the
                // free-length section below.
                if (words[0].Equals("imageResolution", StringComparison.OrdinalIgnoreCase))
                {
                    // Both parts start at 0 and are stored as a Vector2 without checks.
                    // "imageResolution 0 0" or negative numbers give exactly that vector, with the
                    // ints converted to floats.
                    int resolutionX = 0;
                    Parsers.parseInt(words[1], ref resolutionX, true);
                    int resolutionY = 0;
                    Parsers.parseInt(words[2], ref resolutionY, true);

                    imageResolution = new Vector2(resolutionX, resolutionY);

                    continue;
                }
                else if (words[0].Equals("gpsLongLatAltitude", StringComparison.OrdinalIgnoreCase))
                {
                    // With three words there is no altitude, so "0.0" is passed as the third
                    // component. "gpsLongLatAltitude 10.5 52.3" sets gpsLongLatAltitude to (10.5,
                    // 52.3, 0).
                    Parsers.parseVector3(words[1], words[2], "0.0", ref gpsLongLatAltitude);
                    // The swapped copy and the jpeg fields are updated only when both coordinates
                    // are non-zero. For "10.5 52.3" this gives gpsLatLongAltitude (52.3, 10.5, 0),
                    // jpegGPSLatitude 52.3 and jpegGPSLongitude 10.5. A line with either
                    // coordinate exactly 0 writes gpsLongLatAltitude but not the others, and
                    // jpegGPSAltitude is not touched on this path.
                    if (gpsLongLatAltitude.x != 0 && gpsLongLatAltitude.y != 0)
                    {
                        gpsLatLongAltitude = new(gpsLongLatAltitude.y, gpsLongLatAltitude.x, gpsLongLatAltitude.z);
                        jpegGPSLatitude = gpsLongLatAltitude.y;
                        jpegGPSLongitude = gpsLongLatAltitude.x;
                    }
                    continue;
                }
                else if (words[0].Equals("gpsLatLongAltitude", StringComparison.OrdinalIgnoreCase))
                {
                    // Here the first number is latitude and lands in x. "gpsLatLongAltitude 52.3
                    // 10.5" gives x 52.3 and y 10.5. The same both-non-zero test guards the copy
                    // into the other field and the jpeg fields.
                    Parsers.parseVector3(words[1], words[2], "0.0", ref gpsLatLongAltitude);
                    if (gpsLatLongAltitude.x != 0 && gpsLatLongAltitude.y != 0)
                    {
                        gpsLongLatAltitude = new(gpsLatLongAltitude.y, gpsLatLongAltitude.x, gpsLongLatAltitude.z);
                        jpegGPSLatitude = gpsLatLongAltitude.x;
                        jpegGPSLongitude = gpsLatLongAltitude.y;
                    }
                    continue;
                }
                else if (words[0].Equals("phobia", StringComparison.OrdinalIgnoreCase))
                {
                    // Intensity starts as unknown. A third word other than low, medium or high, in
                    // any case, keeps unknown, and the element is still added.
                    PhobiaElement.PhobiaIntensity intensity = PhobiaElement.PhobiaIntensity.unknown;
                    if (words[2].Equals("low", StringComparison.OrdinalIgnoreCase))
                    {
                        intensity = PhobiaElement.PhobiaIntensity.low;
                    }
                    else if (words[2].Equals("medium", StringComparison.OrdinalIgnoreCase))
                    {
                        intensity = PhobiaElement.PhobiaIntensity.medium;
                    }
                    else if (words[2].Equals("high", StringComparison.OrdinalIgnoreCase))
                    {
                        intensity = PhobiaElement.PhobiaIntensity.high;
                    }
                    // This uses the overload taking an intensity rather than the bool of the
                    // two-word form. Each line appends, so duplicates are kept.
                    phobiaElements.Add(new PhobiaElement(words[1].ToLower(), intensity));
                    Debug.Log("New phobia " + words[1].ToLower() + " with intensity " + intensity + " was added to image " + imageURL);
                    continue;
                }
            }
            else if (words.Length == 4)
            {
                // Because && binds tighter than ||, the test reads (x and y non-zero) or z
                // non-zero. "0 0 120" copies over and sets jpegGPSAltitude to 120, while "10 0 0"
                // copies nothing.
                if (words[0].Equals("gpsLongLatAltitude", StringComparison.OrdinalIgnoreCase))
                {
                    Parsers.parseVector3(words[1], words[2], words[3], ref gpsLongLatAltitude);
                    if ((gpsLongLatAltitude.x != 0 && gpsLongLatAltitude.y != 0 || gpsLongLatAltitude.z != 0))
                    {
                        gpsLatLongAltitude = new(gpsLongLatAltitude.y, gpsLongLatAltitude.x, gpsLongLatAltitude.z);
                        jpegGPSLatitude = gpsLongLatAltitude.y;
                        jpegGPSLongitude = gpsLongLatAltitude.x;
                        jpegGPSAltitude = gpsLongLatAltitude.z;
                    }
                    continue;
                }
                else if (words[0].Equals("imageEnvironmentEffectColor", StringComparison.OrdinalIgnoreCase))
                {
                    // Each channel is an integer divided by 255f: "255 128 0" gives r 1, g about
                    // 0.502 and b 0. Values are not clamped, so 510 gives 2. Alpha is left as it
                    // was.
                    int valueR = 0;
                    Parsers.parseInt(words[1], ref valueR, true);
                    int valueG = 0;
                    Parsers.parseInt(words[2], ref valueG, true);
                    int valueB = 0;
                    Parsers.parseInt(words[3], ref valueB, true);
                    imageEnvironmentEffectColor.r = valueR / 255f;
                    imageEnvironmentEffectColor.g = valueG / 255f;
                    imageEnvironmentEffectColor.b = valueB / 255f;
                    continue;
                }
                else if (words[0].Equals("gpsLatLongAltitude", StringComparison.OrdinalIgnoreCase))
                {
                    // This follows the four-word long/lat rule with the order reversed: x is
                    // latitude, y is longitude and z is altitude. A non-zero altitude alone is
                    // enough to update the other fields.
                    Parsers.parseVector3(words[1], words[2], words[3], ref gpsLatLongAltitude);
                    if ((gpsLatLongAltitude.x != 0 && gpsLatLongAltitude.y != 0 || gpsLatLongAltitude.z != 0))
                    {
                        gpsLongLatAltitude = new(gpsLatLongAltitude.y, gpsLatLongAltitude.x, gpsLatLongAltitude.z);
                        jpegGPSLatitude = gpsLatLongAltitude.x;
                        jpegGPSLongitude = gpsLatLongAltitude.y;
                        jpegGPSAltitude = gpsLatLongAltitude.z;
                    }
                    continue;
                }
            }
            else if (words.Length == 6)
            {
                // Only phobia is handled at six words. The name is words[1], and words[2] to
                // words[5] are the rect's x, y, width and height in that order. An unmatched
                // six-word key falls through to the free-length section.
                if (words[0].Equals("phobia", StringComparison.OrdinalIgnoreCase))
                {
                    float x = 0;
                    float y = 0;
                    float width = 0;
                    float height = 0;
                    Parsers.parseFloat(words[2], ref x, "fillInformationFromDrariTecFile phobia");
                    Parsers.parseFloat(words[3], ref y, "fillInformationFromDrariTecFile phobia");
                    Parsers.parseFloat(words[4], ref width, "fillInformationFromDrariTecFile phobia");
                    Parsers.parseFloat(words[5], ref height, "fillInformationFromDrariTecFile phobia");

                    // The rect values are not checked, so a zero or negative width or height is
                    // stored as given.
                    Rect rect = new Rect(x, y, width, height);

                    // The third argument is true here, and the log on the next line reports it as
                    // mitigated. Each line appends a new element.
                    phobiaElements.Add(new PhobiaElement(words[1].ToLower(), rect, true));
                    // The numbers are formatted with the invariant culture, so the log shows "."
                    // as the decimal separator whatever the device locale.
                    Debug.Log("New phobia " + words[1].ToLower() + " was added with mitigated true and rect: " + x.ToString(CultureInfo.InvariantCulture) + " " + y.ToString(CultureInfo.InvariantCulture) + " " + width.ToString(CultureInfo.InvariantCulture) + " " + height.ToString(CultureInfo.InvariantCulture) + " " + imageURL);
                    continue;
                }
            }
            else if (words.Length == 12 || words.Length == 13)
            {
                // Word positions are: 1 title, 2 caption, 3 duration, 4 weight, 5 to 7 offset, 8
                // scale, 9 to 11 tint, and an optional 12 for opacity. Since words split on
                // spaces, the title and caption are one word each.
                if (words[0].Equals("icon", StringComparison.OrdinalIgnoreCase))
                {
                    IconItem item = new IconItem();
                    item.Title = words[1];
                    item.Caption = words[2];
                    Parsers.parseFloat(words[3], ref item.Duration, "fillInformationFromDrariTecFile icon");
                    Parsers.parseFloat(words[4], ref item.Weight, "fillInformationFromDrariTecFile icon");
                    // The three offset numbers are written into the item's Offset field through
                    // ref, in x, y, z order.
                    Parsers.parseVector3(words[5], words[6], words[7], ref item.Offset);
                    Parsers.parseFloat(words[8], ref item.Scale, "fillInformationFromDrariTecFile icon");
                    int valueR = 0;
                    Parsers.parseInt(words[9], ref valueR, true);
                    int valueG = 0;
                    Parsers.parseInt(words[10], ref valueG, true);
                    int valueB = 0;
                    Parsers.parseInt(words[11], ref valueB, true);
                    // Tint channels are 0 to 255 integers scaled to 0 to 1, so "255 0 0" gives red
                    // (1, 0, 0). The three-argument Color constructor sets alpha to 1.
                    item.Tint = new(valueR / 255.0f, valueG / 255.0f, valueB / 255.0f);

                    if (words.Length == 13)
                    {
                        // Only a 13-word line carries an opacity; on a 12-word line the item keeps
                        // whatever Opacity it was created with.
                        Parsers.parseFloat(words[12], ref item.Opacity, "fillInformationFromDrariTecFile icon");
                    }
                    // Any Opacity still 0 here is replaced with 490. That covers a 13th word of 0,
                    // or a 12-word line where the item's starting Opacity is 0. A non-zero 13th
                    // word is kept.
                    if (words.Length == 2 || item.Opacity == 0)
                    {
                        item.Opacity = 490;
                    }
                    Debug.Log("Item: " + item.Title + " target: " + item.Caption + " azi: " + item.Duration + " elev: " + item.Weight + " rot: " + item.Offset + " Depth: " + item.Opacity);
                    // Every icon line adds a new item, and earlier icons stay in the list.
                    icons.Add(item);
                    continue;
                }
            }

            // Lines of 5, 7 to 11, or 14 or more words come straight here. Lines of other counts
            // arrive only when their key was not matched in the branch for their count.
            if (words.Length < 2)
            {
                continue;
            }
            // Words after the key are joined back with single spaces. "audioBackgroundFile my
            // song.ogg" stores "my song.ogg", so runs of spaces inside a file name are not kept.
            if (words[0].Equals("audioBackgroundFile", StringComparison.OrdinalIgnoreCase))
            {
                string audioFile = words[1];
                for (int i = 2; i < words.Length; i++)
                {
                    audioFile += " " + words[i];
                }
                if (!string.IsNullOrEmpty(audioFile))
                {
                    if (!FileHelper.isResourceFile(audioFile))
                    {
                        audioBackgroundFile = audioFile;
                    }
                    else
                    {
                        audioBackgroundFile = audioFile;
                    }
                    // The value as read is kept in this second field as well.
                    audioBackgroundFileOriginal = audioBackgroundFile;
                }
                continue;
            }
            else if (words[0].Equals("audioVoiceOverFile", StringComparison.OrdinalIgnoreCase))
            {
                // This uses the same single-space rejoin as the background file, but without the
                // empty check or the copy to a second field.
                audioVoiceOverFile = words[1];
                for (int i = 2; i < words.Length; i++)
                {
                    audioVoiceOverFile += " " + words[i];
                }
                continue;
            }
            else if (words[0].Equals("description", StringComparison.OrdinalIgnoreCase))
            {
                // The quote positions are taken from rawLine, and Substring below also reads
                // rawLine, so leading whitespace shifts both the same way. The first and last
                // quotes are used, so inner quotes are kept: the text "say "hi"" is stored with
                // its inner quotes.
                int firstQuoteIdx = rawLine.IndexOf("\"");
                int lastQuoteIdx = rawLine.LastIndexOf("\"");
                if (firstQuoteIdx == -1)
                {
                    Debug.Log("Warning. Item description found for " + imageURL + ", but no first quote");
                    continue; // Skip reading this condition
                }

                // A single quote gives the same index for first and last and is rejected here with
                // a log.
                if (lastQuoteIdx == -1 || lastQuoteIdx == firstQuoteIdx)
                {
                    Debug.Log("Warning. Item description found for " + imageURL + ". Found first quote, but no closing second quote. Newlines are not allowed.");
                    continue;
                }

                // Only read description if the text is bigger than description\"\".
                if (firstQuoteIdx > "description".Length && lastQuoteIdx > "description".Length + 2)
                {
                    // The length between the quotes is capped by DescriptionMaxLength. For example,
                    // with the quotes at 12 and 15 the length is 2, unless the limit is smaller.
                    int minLength = Mathf.Min(DescriptionMaxLength, lastQuoteIdx - firstQuoteIdx - 1);
                    // With one space after the key, description "" has its quotes at 12 and 13 and
                    // fails the second test, so an earlier description is kept. Truncation to
                    // DescriptionMaxLength happens before the escape replacement, so a \n cut at
                    // the limit leaves a lone backslash.
                    description = rawLine.Substring(firstQuoteIdx + 1, minLength);

                    // Replace \n with real whitespace, and remove spaces in the end. Match all and trim leading and trailing whitespace (like \r or \n or spaces)
                    description = description.Replace("\\n", "\n");
                    // Only trailing whitespace is removed. Leading spaces inside the quotes
                    // survive, so " hi " is stored as " hi".
                    description = description.TrimEnd();
                }
                continue;
            }
            else if (words[0].Equals("copyright", StringComparison.OrdinalIgnoreCase))
            {
                int firstQuoteIdx = rawLine.IndexOf("\"");
                int lastQuoteIdx = rawLine.LastIndexOf("\"");
                if (firstQuoteIdx == -1)
                {
                    Debug.Log("Warning. Item copyright found for " + imageURL + ", but no first quote");
                    continue; // Skip reading this condition
                }

                if (lastQuoteIdx == -1 || lastQuoteIdx == firstQuoteIdx)
                {
                    Debug.Log("Warning. Item copyright found for " + imageURL + ". Found first quote, but no closing second quote. Newlines are not allowed.");
                    continue;
                }

                //only read copyright if the text is bigger than copyright\"\".
                if (firstQuoteIdx > "copyright".Length && lastQuoteIdx > "copyright".Length + 2)
                {
                    int minLength = Mathf.Min(CopyrightMaxLength, lastQuoteIdx - firstQuoteIdx - 1);
                    copyright = rawLine.Substring(firstQuoteIdx + 1, minLength);
                }
                continue;
            }
            else if (words[0].Equals("imageName", StringComparison.OrdinalIgnoreCase))
            {
                int firstQuoteIdx = rawLine.IndexOf("\"");
                int lastQuoteIdx = rawLine.LastIndexOf("\"");
                if (firstQuoteIdx == -1)
                {
                    Debug.Log("Warning. Item imageName found for " + imageURL + ", but no first quote");
                    continue; // Skip reading this condition
                }

                if (lastQuoteIdx == -1 || lastQuoteIdx == firstQuoteIdx)
                {
                    Debug.Log("Warning. Item imageName found for " + imageURL + ". Found first quote, but no closing second quote. Newlines are not allowed.");
                    continue;
                }

                if (firstQuoteIdx > "imageName".Length && lastQuoteIdx > "imageName".Length + 2)
                {
                    int minLength = Mathf.Min(DefaultFormatValue, lastQuoteIdx - firstQuoteIdx - 1);
                    imageName = rawLine.Substring(firstQuoteIdx + 1, minLength);
                }
                continue;
            }
            else if (words[0].Equals("metaData", StringComparison.OrdinalIgnoreCase))
            {
                // This keeps everything after the key on the trimmed line, including runs of
                // spaces and any quotes: "metaData a  b" stores "a  b". The Substring start is
                // valid because the trimmed line begins with words[0].
                metaData = line.Substring(words[0].Length).Trim();
                continue;
            }
            else if (words[0].Equals("jpegXmpStereoMode", StringComparison.OrdinalIgnoreCase))
            {
                // This uses the same rest-of-line rule as metaData, keeping inner spacing as
                // written.
                jpegXmpStereoMode = line.Substring(words[0].Length).Trim();
                continue;
            }
            else if (words[0].Equals("jpegXmpProjectionType", StringComparison.OrdinalIgnoreCase))
            {
                // The projection type is the rest of the trimmed line after the key, not just the
                // next word.
                jpegXmpProjectionType = line.Substring(words[0].Length).Trim();
                continue;
            }
            else if (words[0].Equals("heicMainCameraView", StringComparison.OrdinalIgnoreCase))
            {
                // Like the jpeg keys above, the rest-of-line text is stored unvalidated.
                heicMainCameraView = line.Substring(words[0].Length).Trim();
                continue;
            }
            else if (words[0].Equals("phobiaBackgroundAudio"))
            {
                // We can have multiple phobias. Like pobia AudioPhobiaName AudioPhobiaName2 AudioPhobiaName3 etc.
                for (int i = 1; i < words.Length; i++)
                {
                    // This key is compared case-sensitively, unlike most keys here, so
                    // "phobiabackgroundaudio" matches nothing. Each following word is lowercased
                    // and appended, and duplicates are kept.
                    Debug.Log(words[i].ToLower() + " phobia was added to the background audio. " + imageURL);
                    backgroundPhobiaElements.Add(words[i].ToLower());
                }
                continue;
            }
            else if (words[0].Equals("phobiaVoiceOverAudio"))
            {
                // We can have multiple phobias. Like pobia AudioPhobiaName AudioPhobiaName2 AudioPhobiaName3 etc.
                for (int i = 1; i < words.Length; i++)
                {
                    // This has the same case-sensitive key and per-word lowercase append as the
                    // background-audio list, but fills the voice-over list.
                    Debug.Log(words[i].ToLower() + " phobia was added to the voice over audio. " + imageURL);
                    voiceOverPhobiaElements.Add(words[i].ToLower());
                }
                continue;
            }
            else if (words[0].Equals("jpegDateTime"))
            {
                // This key is also case-sensitive. The words after it are joined with single
                // spaces, so extra spacing between the parts of the value is collapsed.
                jpegDateTime = words[1];
                for (int i = 2; i < words.Length; i++)
                {
                    jpegDateTime += " " + words[i];
                }
                continue;
            }
            else if (words[0].Equals("jpegDateTimeOriginal"))
            {
                // This uses the same case-sensitive key and single-space rejoin as jpegDateTime,
                // for the original-time field.
                jpegDateTimeOriginal = words[1];
                for (int i = 2; i < words.Length; i++)
                {
                    jpegDateTimeOriginal += " " + words[i];
                }
                continue;
            }
        }
    }
}
