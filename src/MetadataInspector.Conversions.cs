/*
 * Turns raw metadata strings into display or numeric values. Focal lengths written as a ratio such
 * as "50/1", or as a plain number, become text ending in " mm". Degree-minute-second coordinate
 * strings plus hemisphere letters become signed decimal degrees, written back through ref
 * parameters. Other members create empty image and file-data objects when they are missing, and
 * read image bytes through a download helper.
 */
using UnityEngine;
using System;
using System.Globalization;

public partial class MetadataInspector : MonoBehaviour {

    public static string FormatFocalLength(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        // Text that already carries the unit is returned as is, so formatting a value twice does
        // not add a second " mm".
        if (value.EndsWith(" mm", StringComparison.OrdinalIgnoreCase))
        {
            return value;
        }

        string[] parts = value.Split('/');
        Double numerator;
        Double denominator;
        Double plainValue;

        // A zero denominator skips this branch. The plain parse below then fails on the slash, so
        // "50/0" comes back unchanged.
        if (parts.Length == 2
            && double.TryParse(parts[0], NumberStyles.Any, CultureInfo.InvariantCulture, out numerator)
            && double.TryParse(parts[1], NumberStyles.Any, CultureInfo.InvariantCulture, out denominator)
            && denominator != 0.0)
        {
            double focalLength = numerator / denominator;
            // Since double.Epsilon is the smallest positive double, only exact whole values drop
            // the decimal: "50/1" gives "50 mm", "35/2" gives "17.5 mm".
            if (Math.Abs(focalLength - Math.Round(focalLength)) < double.Epsilon)
            {
                return string.Format("{0} mm", (int)Math.Round(focalLength));
            }

            return string.Format("{0:F1} mm", focalLength);
        }

        if (double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out plainValue))
        {
            if (Math.Abs(plainValue - Math.Round(plainValue)) < double.Epsilon)
            {
                return string.Format("{0} mm", (int)Math.Round(plainValue));
            }

            return string.Format("{0:F1} mm", plainValue);
        }

        // Text that is neither a ratio nor a number is returned without a unit.
        return value;
    }

    /// <summary>
    /// Input is expected in the form 12° 30' 36". The ref outputs are left untouched only by the
    /// early return. Otherwise they are always overwritten, even when parsing failed.
    /// </summary>
    private void ConvertDmsToDecimal(string latitude, string latitudeRef, string longitude, string longitudeRef, ref float decimalLatitude, ref float decimalLongitude)
    {
        bool debugLog = false;

        // Nothing to convert when no position was recorded.
        if (latitude == "0° 0' 0\"")
        {
            return;
        }

        if (debugLog)
        {
            Debug.Log("convertToGpsDecimal called with latitude: "  + latitude + " latRef: " + latitudeRef + " longitude: " + longitude + " longRef: " + longitudeRef );
        }
        double latD = 0.0; double latM = 0.0; double latS = 0.0;
        // Commas become dots so the invariant-culture parse accepts either decimal mark. Trimming
        // the closing quote lets the split yield exactly three parts.
        latitude = latitude.Replace(',', '.' );
        latitude = latitude.TrimEnd('"');
        
        char[] separators = {'°', '\''};
        try {
            string[] latParts = latitude.Split(separators);
            // With any other part count, or a parse exception, the components stay 0, so this
            // coordinate comes out as 0.
            if (latParts.Length == 3) {
                latD = double.Parse(latParts[0], CultureInfo.InvariantCulture);
                latM = double.Parse(latParts[1], CultureInfo.InvariantCulture);
                latS = double.Parse(latParts[2], CultureInfo.InvariantCulture);
            }
        } catch (Exception latException) {
            if (debugLog)
            {
                Debug.Log("convertToGpsDecimal. Split string " + latitude + " " + latException.Message);
            }
        }

        double longD = 0.0;
        double longM = 0.0;
        double longS = 0.0;
        longitude = longitude.Replace(',', '.' );
        longitude = longitude.TrimEnd( '"');
        try {
            string[] longParts = longitude.Split(separators);
            if (longParts.Length == 3) {
                longD = double.Parse(longParts[0], CultureInfo.InvariantCulture);
                longM = double.Parse(longParts[1], CultureInfo.InvariantCulture);
                longS = double.Parse(longParts[2], CultureInfo.InvariantCulture);
            }
        } catch (Exception longException) {
            if (debugLog)
            {
                Debug.Log("convertToGpsDecimal. Split string " + longitude + " " + longException.Message);
            }
        }

        double latDegrees = latD;
        double latMinutes  = latM;
        double latSeconds = latS;
        // Degrees go through Abs, so the sign comes only from the reference letter. For example,
        // 12° 30' 36" gives 12 + 0.5 + 0.01 = 12.51, and with "S" it becomes -12.51.
        double decimalLat = Math.Abs(latDegrees) + latMinutes / 60.0 + latSeconds / 3600.0;
        if ( latitudeRef=="S" || latitudeRef == "s") decimalLat *= -1.0;  // southern hemisphere
        double longDegrees = longD;
        double longMinutes = longM;
        double longSeconds = longS;
        double decimalLong = Math.Abs(longDegrees) + longMinutes / 60.0 + longSeconds / 3600.0;
        if (longitudeRef == "W" || longitudeRef == "w")
        {
            decimalLong *= -1.0;  // western hemisphere
        }

        // Narrowing to float keeps about seven significant digits.
        decimalLatitude = (float)decimalLat;
        decimalLongitude = (float)decimalLong;
        if (debugLog)
        {
            Debug.Log("convertToGpsDecimal output decimalLat: " + decimalLatitude.ToString(CultureInfo.InvariantCulture) + " decimalLong: " +  decimalLongitude.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Creates a zero-sized texture and an empty FileData only when the fields are null, leaving
    /// existing objects in place.
    /// </summary>
    private void EnsureDefaults() {
        if (image == null) {
            image = new Texture2D(0, 0);
        }
        if (fileData == null) {
            fileData = new FileData();
        }
    }

    /// <summary>
    /// The final URL reported by the download is discarded; only the bytes are returned.
    /// </summary>
    private byte[] ReadImageBytes(string path)
    {
        string finalUrl = string.Empty;
        return DownloadBytesWithFinalUrl(path, out finalUrl);
    }
}
