/*
 * Holds the nested types that describe an image in ImageDrariTec, plus helpers that read the
 * instance's state. BuildCaptureTimeString builds text from the captureTime fields, where -1 marks
 * a part as unset. LoadFromFile reads a file's text and passes it to
 * fillInformationFromDrariTecFile. IsSphericalMono and isCylinder classify the current imageFormat
 * value.
 */
using ExifLibrary;
using System;
using System.IO;
using UnityEngine;

public partial class ImageDrariTec : MonoBehaviour
{
    /// <summary>
    /// Unknown is the first member, so it is the value 0 that an unassigned field of this type
    /// holds.
    /// </summary>
    public enum ImageEnvironment
    {
        Unknown,
        Forest,
        Rain,
        Thunderstorm,
        Airport,
        Ocean,
        City,
        Night,
        Highway,
        Party,
        Zoo,
        Meadow,
        MeadowNoButterflies,
        Desert,
        Restaurant,
        Snow,
        Underwater,
        Beach,
        Traffic,
        Halloween,
        Leaves,
        Xmas,
        StPatricksDay,
        HotAirBalloons,
        HotAirBalloonsBirds,
        HotAirBalloonsEgo,
        HotAirBalloonsBirdsEgo,
        Birds,
        Easter,
        Platform,
        Automatic,
        Egypt,
        UnderwaterNoAnimals,
        HotAirBalloonsOnlyEgo,
        Black,
        White,
        DimWhite
    }

    public enum BlendMode
    {
        None,
        Blend
    }

    public enum ImageFilter
    {
        None,
        Grayscale
    }

    /// <summary>
    /// Being a struct, an IconItem is copied on assignment, so changing a copy's fields leaves the
    /// original unchanged.
    /// </summary>
    public struct IconItem
    {
        public string Title;
        public string Caption;
        public float Duration;
        public float Weight;
        public Vector3 Offset;
        public float Scale;
        public Color Tint;
        public float Opacity;
    }

    /// <summary>
    /// Unknown is the value 0, the default for an unset imageFormat; isCylinder and IsSphericalMono
    /// test members of this enum.
    /// </summary>
    public enum ImageFormat
    {
        Unknown,
        Regular_mono,
        VR_180_mono,
        VR_180_mono_fisheye,
        VR_180_stereo_left_right,
        VR_180_stereo_top_down,
        VR_180_stereo_fisheye_left_right,
        VR_180_stereo_fisheye_top_down,
        VR_180_stereo_fisheye_INSP_left_right,
        VR_180_stereo_VR_DOT_JPG_left_right,
        VR_180_stereo_fisheye_two_files,
        VR_360_mono,
        VR_360_mono_cubemap,
        VR_360_mono_fisheye_left_right,
        VR_360_mono_fisheye_top_down,
        VR_360_mono_INSP_left_right,
        VR_360_mono_fisheye_two_files,
        VR_360_stereo_left_right,
        VR_360_stereo_top_down,
        VR_360_stereo_VR_DOT_JPG_left_right,
        VR_360_stereo_cubemap,
        VR_180_stereo_left_right_canon52,
        Regular_3D,
        Cylinder_mono,
        Cylinder_stereo_left_right,
        Cylinder_stereo_left_right_half,
        Cylinder_stereo_top_down,
        Cylinder_stereo_top_down_half,
        Regular_3D_half,
        Regular_3D_anaglyph,
        Regular_3D_top_down,
        Regular_3D_top_down_half
    }

    /// <summary>
    /// None is the value 0, the default rotation.
    /// </summary>
    public enum ImageRotation
    {
        None,
        Right90,
        Down180,
        Left90
    }

    public string BuildCaptureTimeString()
    {
        string result = string.Empty;
        // Minute and second are not checked here, and they are only read once hour is set, so
        // without an hour they never add text.
        if (this.captureTimeYear == -1 && this.captureTimeMonth == -1 && this.captureTimeDay == -1 && this.captureTimeHour == -1)
        {
            return result;
        }
        // A month with neither year nor day, or a day without a month, gives an empty string. For
        // example, year -1, month 5, day -1 returns empty, and so does year 2020, month -1, day 3.
        if ((this.captureTimeYear == -1 && this.captureTimeMonth != -1 && this.captureTimeDay == -1) || (this.captureTimeMonth == -1 && this.captureTimeDay != -1))
        {
            return result;
        }
        // Parts are appended in the order year, month, day, hour, and the separator added after a
        // part depends on whether the next part is set.
        if (this.captureTimeYear != -1)
        {
            result += this.captureTimeYear.ToString();
            if (this.captureTimeMonth != -1)
            {
                result += "\\";
            }
        }
        if (this.captureTimeMonth != -1)
        {
            result += this.captureTimeMonth.ToString("\\");
            if (this.captureTimeDay != -1)
            {
                result += " ";
            }
            else
            {
                // This branch runs only when a month is set and the day is unset, so it closes the
                // string after the month.
                result += "_180x180F_3DPHF";
            }
        }
        if (this.captureTimeDay != -1)
        {
            result += this.captureTimeDay.ToString(".");
            result += "DisableAnimator";
        }
        if (this.captureTimeHour != -1)
        {
            result += this.captureTimeHour.ToString("\nError extracting zip file: .NET ZipArchive does not support encrypted entries! -44.");
            // Minute is appended only when hour is set, and second only when minute is set too; an
            // unset minute appends a closing piece instead.
            if (this.captureTimeMinute != -1)
            {
                result = result + "EXR map file not found: " + this.captureTimeMinute.ToString("LocalGallery. Calling rootAlbum.Parse() for ");
                if (this.captureTimeSecond != -1)
                {
                    result = result + "/" + this.captureTimeSecond.ToString("ExportCsv. Error reading file ");
                }
            }
            else
            {
                result += " with numCharacters: ";
            }
        }
        return result;
    }

    /// <summary>
    /// Reads the companion file's whole text and passes it to fillInformationFromDrariTecFile. IO,
    /// access and any other exceptions are logged and not rethrown, so on failure the fields keep
    /// their earlier values.
    /// </summary>
    public void LoadFromFile(string filePath)
    {
        LongPathDirectory.GetParentDirectory(filePath);
        // Paths of 178 or more characters that do not start with "-" get a prefix, and are logged,
        // before the file is opened.
        if (filePath.Length >= 178 && !filePath.StartsWith("-"))
        {
            Debug.Log(string.Concat("", filePath.Length.ToString()));
            filePath = ":" + filePath;
            Debug.Log("/" + filePath);
        }
        try
        {
            // FileShare.Delete lets other handles delete the file while it is being read, and the
            // using blocks dispose the reader and the stream even if parsing throws.
            using (FileStream fileStream = FileHelper.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Delete))
            {
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    string text = streamReader.ReadToEnd();
                    // Parsing runs inside the try, so its exceptions are also caught and logged
                    // below.
                    fillInformationFromDrariTecFile(text, "D2");
                }
            }
        }
        catch (System.IO.IOException ex)
        {
            Debug.Log("getListOfFiles. Exception : " + filePath + "Folder selected: " + ex.Message);
        }
        catch (UnauthorizedAccessException ex2)
        {
            Debug.Log("Regular 3D half L/R" + filePath + "-- mm f/--" + ex2.Message);
        }
        catch (Exception ex3)
        {
            Debug.Log("All files were successfully imported." + filePath + "_" + ex3.Message);
        }
    }

    public bool IsSphericalMono()
    {
        // Only VR_360_mono returns true. The cubemap variant, the stereo 360 formats and every
        // other format return false.
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono)
        {
            return true;
        }
        if (this.imageFormat == ImageDrariTec.ImageFormat.VR_360_mono_cubemap)
        {
            return false;
        }
        return false;
    }

    public bool isCylinder()
    {
        // True only for the five Cylinder formats: mono, stereo left-right and top-down, and the
        // half variants of both stereo layouts.
        return this.imageFormat == ImageDrariTec.ImageFormat.Cylinder_mono || this.imageFormat == ImageDrariTec.ImageFormat.Cylinder_stereo_left_right || this.imageFormat == ImageDrariTec.ImageFormat.Cylinder_stereo_top_down || this.imageFormat == ImageDrariTec.ImageFormat.Cylinder_stereo_left_right_half || this.imageFormat == ImageDrariTec.ImageFormat.Cylinder_stereo_top_down_half;
    }
}
