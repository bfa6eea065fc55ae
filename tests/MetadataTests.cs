/*
 * These tests build real Exif and XMP bytes around an encoded JPEG, then check what the program
 * reads from them. Photo writes the file, Exif lays out the three TIFF directories, and Segment
 * wraps each payload as an APP1 block. One test drops the photo into a running program and checks
 * every parsed tag. Others check the hemisphere signs, the choice between the date fields, and the
 * example scene's disk and URL loaders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetadataTests
{
    /// <summary>One TIFF entry: tag, type (1 byte, 2 ASCII, 3 short, 4 long, 5 rational), count, value bytes.</summary>
    struct Entry { public ushort Tag, Type; public int Count; public byte[] Data; }
    /// <summary>
    /// The count includes the terminating null, so "Cam 360" has count 8 and takes 8 data bytes.
    /// </summary>
    static Entry Ascii(ushort tag, string s) => new Entry { Tag = tag, Type = 2, Count = s.Length + 1, Data = Encoding.ASCII.GetBytes(s + "\0") };
    static Entry Short(ushort tag, ushort v) => new Entry { Tag = tag, Type = 3, Count = 1, Data = BitConverter.GetBytes(v) };
    static Entry Byte(ushort tag, params byte[] v) => new Entry { Tag = tag, Type = 1, Count = v.Length, Data = v };
    static Entry Long(ushort tag, uint v) => new Entry { Tag = tag, Type = 4, Count = 1, Data = BitConverter.GetBytes(v) };
    static Entry Rational(ushort tag, params uint[] pairs) =>
        new Entry { Tag = tag, Type = 5, Count = pairs.Length / 2, Data = pairs.SelectMany(BitConverter.GetBytes).ToArray() };

    /// <summary>An APP1 Exif payload (little-endian TIFF): IFD0 pointing to the Exif IFD and the GPS IFD.</summary>
    static byte[] Exif(Entry[] ifd0, Entry[] exif, Entry[] gps)
    {
        // A directory's byte size is its 2-byte entry count, 12 bytes per entry, and the 4-byte
        // next-directory offset, plus each out-of-line value padded to even. The IFD0 here has 6
        // entries with 10+8+20 data bytes, which gives 6+72+38 = 116.
        int Size(Entry[] ifd) => 6 + 12 * ifd.Length + ifd.Sum(e => e.Data.Length > 4 ? (e.Data.Length + 1) & ~1 : 0);
        // The two pointer entries go in with offset 0 first, so Size counts them; a Long's 4 bytes
        // are stored inline, so the later real offset does not change any size.
        ifd0 = ifd0.Concat(new[] { Long(0x8769, 0), Long(0x8825, 0) }).ToArray();
        // Offsets count from the TIFF header, which takes 8 bytes before IFD0, so with the IFD0
        // above exifAt = 8+116 = 124. The GPS directory follows directly after the Exif one.
        uint exifAt = (uint)(8 + Size(ifd0)), gpsAt = exifAt + (uint)Size(exif);
        ifd0[ifd0.Length - 2] = Long(0x8769, exifAt);
        ifd0[ifd0.Length - 1] = Long(0x8825, gpsAt);
        // The six-byte "Exif\0\0" prefix comes before the TIFF header, and "II*\0" marks it as
        // little-endian.
        var o = new List<byte>(Encoding.ASCII.GetBytes("Exif\0\0II*\0"));
        // IFD0 starts right after the 8-byte header.
        o.AddRange(BitConverter.GetBytes(8u));
        foreach (var ifd in new[] { ifd0, exif, gps })
        {
            var tail = new List<byte>();
            // o.Count - 6 is this directory's offset from the TIFF header. Adding the 6 bytes of
            // count and next-offset, plus 12 per entry, gives the offset where its out-of-line
            // data starts.
            int tailAt = o.Count - 6 + 6 + 12 * ifd.Length;
            o.AddRange(BitConverter.GetBytes((ushort)ifd.Length));
            // Entries are written in ascending tag order, so the two pointers land last in IFD0.
            foreach (var e in ifd.OrderBy(e => e.Tag))
            {
                o.AddRange(BitConverter.GetBytes(e.Tag));
                o.AddRange(BitConverter.GetBytes(e.Type));
                o.AddRange(BitConverter.GetBytes(e.Count));
                // Values of 4 bytes or fewer sit in the entry itself, zero-padded to 4.
                if (e.Data.Length <= 4) { o.AddRange(e.Data); o.AddRange(new byte[4 - e.Data.Length]); continue; }
                o.AddRange(BitConverter.GetBytes((uint)(tailAt + tail.Count)));
                tail.AddRange(e.Data);
                // Padding after an odd length keeps every later value on an even offset and
                // matches the rounding in Size.
                if (tail.Count % 2 == 1) tail.Add(0);
            }
            // A next-directory offset of 0 ends the chain, and the data block follows. The three
            // directories sit back to back, which only works because Size matches these writes
            // exactly.
            o.AddRange(new byte[4]);
            o.AddRange(tail);
        }
        return o.ToArray();
    }

    /// <summary>
    /// The big-endian length after the FF E1 marker counts its own two bytes but not the marker.
    /// </summary>
    static byte[] Segment(byte[] payload) =>
        new byte[] { 0xFF, 0xE1, (byte)((payload.Length + 2) >> 8), (byte)(payload.Length + 2) }.Concat(payload).ToArray();

    /// <summary>
    /// A photo as a camera writes it: the stand-in's JPEG with an Exif segment (camera, exposure, date, GPS) and an
    /// XMP packet with GPano tags inserted after SOI.
    /// </summary>
    static string Photo(string folder, string name, string latRef, string lonRef, byte altitudeRef)
    {
        // Encoding a 64x32 texture gives the frame size the first test expects.
        byte[] jpeg = new Texture2D(64, 32).EncodeToJPG();
        byte[] exif = Exif(
            new[] { Ascii(0x010F, "TestMake"), Ascii(0x0110, "Cam 360"), Short(0x0112, 6), Ascii(0x0132, "2020:01:02 03:04:05") },
            new[] { Rational(0x829A, 1, 250), Rational(0x829D, 28, 10), Short(0x8827, 200), Ascii(0x9003, "2021:05:03 12:34:56"),
                    Rational(0x920A, 35, 2), Ascii(0xA434, "Fisheye 1.2") },
            new[] { Byte(0x0000, 2, 3, 0, 0), Ascii(0x0001, latRef), Rational(0x0002, 48, 1, 51, 1, 295, 10),
                    Ascii(0x0003, lonRef), Rational(0x0004, 2, 1, 17, 1, 402, 10), Byte(0x0005, altitudeRef), Rational(0x0006, 125, 10),
                    Rational(0x0007, 10, 1, 20, 1, 30, 1), Ascii(0x001D, "2021:05:03") });
        // The packet begins with the XMP namespace identifier and a null, then carries the GPano
        // attributes as one description element.
        string xmp = "http://ns.adobe.com/xap/1.0/\0<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">" +
            "<rdf:Description rdf:about=\"\" xmlns:GPano=\"http://ns.google.com/photos/1.0/panorama/\" GPano:ProjectionType=\"equirectangular\"" +
            " GPano:CroppedAreaImageWidthPixels=\"6000\" GPano:CroppedAreaImageHeightPixels=\"2000\" GPano:FullPanoWidthPixels=\"6000\"" +
            " GPano:FullPanoHeightPixels=\"3000\" GPano:PoseHeadingDegrees=\"90.5\" GPano:InitialViewHeadingDegrees=\"180\"/></rdf:RDF></x:xmpmeta>";
        string path = Path.Combine(folder, name);
        // The first two JPEG bytes are the SOI marker. Both segments go directly after it, ahead
        // of the rest of the encoded image.
        File.WriteAllBytes(path, jpeg.Take(2).Concat(Segment(exif)).Concat(Segment(Encoding.UTF8.GetBytes(xmp))).Concat(jpeg.Skip(2)).ToArray());
        return path;
    }

    static ImageDrariTec Item() => new GameObject("item").AddComponent<ImageDrariTec>();
    /// <summary>The photos' position, 48° 51' 29.5" and 2° 17' 40.2", in decimal degrees.</summary>
    static readonly float Latitude = (float)(48 + 51 / 60.0 + 29.5 / 3600), Longitude = (float)(2 + 17 / 60.0 + 40.2 / 3600);

    [Fact]
    public void AnImportedPhotoCarriesItsCameraGpsAndPanoramaTags()
    {
        using (var run = new PlayerRun())
        {
            // The drop goes through the console, and the item is then looked up under the timeline
            // after a short wait.
            PlayerRun.Run("drop " + Photo(run.DataPath, "pano.jpg", "N", "E", 0), "wait 0.3");
            var item = Engine.FindByPath("UI/timelineContent").GetComponentInChildren<ImageDrariTec>();
            // Orientation value 6 comes back as its text form.
            Assert.Equal(("TestMake", "Cam 360", "Fisheye 1.2", "Right side, top (Rotate 90 CW)"),
                (item.jpegCameraMake, item.jpegCameraModel, item.jpegLensModel, item.jpegOrientation));
            // Rationals are formatted: 1/250 stays a fraction, 28/10 becomes f/2.8, and 35/2
            // becomes 17.5 mm.
            Assert.Equal(("1/250 sec", "f/2.8", "200", "17.5 mm"), (item.jpegExposureTime, item.jpegFNumber, item.jpegISO, item.jpegFocalLength));
            // The size comes from the JPEG frame, not from the GPano pixel counts.
            Assert.Equal((64, 32), (item.jpegOriginalWidth, item.jpegOriginalHeight));
            // The capture time follows the Exif IFD's original date, not IFD0's 2020 date.
            Assert.Equal((2021, 5, 3, 12, 34, 56), (item.captureTimeYear, item.captureTimeMonth, item.captureTimeDay,
                item.captureTimeHour, item.captureTimeMinute, item.captureTimeSecond));
            // The degree, minute and second rationals are combined into decimal degrees. With
            // altitude ref 0, 125/10 stays +12.5.
            Assert.Equal((Latitude, Longitude, 12.5f), (item.jpegGPSLatitude, item.jpegGPSLongitude, item.jpegGPSAltitude));
            // The GPS time rationals 10, 20 and 30 are formatted with milliseconds and UTC.
            Assert.Equal(("N", "E", "2021:05:03", "10:20:30.000 UTC"), (item.jpegGPSLatitudeRef, item.jpegGPSLongitudeRef, item.jpegGPSDate, item.jpegGPSTime));
            Assert.Equal(("equirectangular", 6000, 2000, 6000, 3000), (item.jpegXmpProjectionType, item.jpegXmpCroppedAreaImageWidth,
                item.jpegXmpCroppedAreaImageHeight, item.jpegFullPanoWidth, item.jpegFullPanoHeight));
            Assert.Equal((true, 90.5f, true, 180f), (item.hasJpegPoseHeadingDegrees, item.jpegPoseHeadingDegrees,
                item.hasJpegInitialViewHeadingDegrees, item.jpegInitialViewHeadingDegrees));
        }
    }

    [Fact]
    public void LatitudeAndLongitudeTakeTheirHemisphereFromTheRefs()
    {
        using (var run = new PlayerRun())
        {
            var inspector = new GameObject("inspector").AddComponent<MetadataInspector>();
            // Each pairing writes its own file, and S or W must negate only its own coordinate.
            foreach (var (lat, lon) in new[] { ("N", "E"), ("S", "W"), ("N", "W"), ("S", "E") })
            {
                var item = Item();
                inspector.LoadMetadataFromPath(Photo(run.DataPath, lat + lon + ".jpg", lat, lon, 0), item, false);
                Assert.Equal((lat == "S" ? -Latitude : Latitude, lon == "W" ? -Longitude : Longitude), (item.jpegGPSLatitude, item.jpegGPSLongitude));
            }
        }
    }

    [Fact]
    public void TheCaptureDateComesFromTheFirstDateTheFileGives()
    {
        using (new PlayerRun())
        {
            (int, int, int, int, int, int) Capture(Action<ImageDrariTec> fill)
            {
                var item = Item();
                fill(item);
                MetadataInspector.handleJpegDateAndTime(item);
                return (item.captureTimeYear, item.captureTimeMonth, item.captureTimeDay, item.captureTimeHour, item.captureTimeMinute, item.captureTimeSecond);
            }
            // The original date wins over the plain DateTime when both are set.
            Assert.Equal((2021, 5, 3, 12, 34, 56), Capture(i => { i.jpegDateTimeOriginal = "2021:05:03 12:34:56"; i.jpegDateTime = "2020:01:02 03:04:05"; }));
            // An ISO form with T and offset is read as written: hour 13, with the offset not
            // applied.
            Assert.Equal((2008, 9, 5, 13, 51, 16), Capture(i => i.jpegDateTimeOriginal = "2008-09-05T13:51:16+02:00"));
            Assert.Equal((2020, 1, 2, 3, 4, 5), Capture(i => i.jpegDateTime = "2020:01:02 03:04:05"));
            // GPS date plus GPS time is used when neither Exif date is set.
            Assert.Equal((2021, 5, 3, 10, 20, 30), Capture(i => { i.jpegGPSDate = "2021:05:03"; i.jpegGPSTime = "10:20:30.000 UTC"; }));
            // A date already on the item is kept, and the time fields stay -1 even though DateTime
            // is present.
            Assert.Equal((1999, 12, 31, -1, -1, -1), Capture(i => { i.captureTimeYear = 1999; i.captureTimeMonth = 12; i.captureTimeDay = 31; i.jpegDateTime = "2020:01:02 03:04:05"; }));
            // Text that cannot be parsed leaves every field at -1.
            Assert.Equal((-1, -1, -1, -1, -1, -1), Capture(i => i.jpegDateTimeOriginal = "yesterday"));

            // Without timestamps the other resolver reads a GPS date at its dashes; a word is no number and comes back as it is.
            var dashed = Item();
            (dashed.jpegDateTimeOriginal, dashed.jpegDateTime, dashed.jpegGPSDate, dashed.jpegGPSTime) = ("", "", "2021-05-03", "");
            MetadataInspector.ResolveCaptureTime(dashed);
            Assert.Equal((2021, 5, 3), (dashed.captureTimeYear, dashed.captureTimeMonth, dashed.captureTimeDay));
            Assert.Equal("abc", MetadataInspector.FormatNumericString("abc"));
        }
    }

    [Fact]
    public void TheExampleDumpsTheTagsOfAFileUrlAndLoadsItsPicture()
    {
        var log = new List<string>();
        // The handler is attached before the widgets scene is built, so messages from its start
        // are caught too.
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(text), WidgetsScene.Build))
        {
            // The photo lives in a folder named like the host, so the web root below maps the URL
            // onto it.
            string photo = Photo(Directory.CreateDirectory(Path.Combine(run.DataPath, "photos.example")).FullName, "example.jpg", "N", "E", 0);
            PlayerRun.Run("type UI/inputFieldDisk " + photo, "click UI/LoadFromDisk");
            Assert.Contains("Make: TestMake", log);
            // Clearing stops the disk load's lines from satisfying the URL checks.
            log.Clear();
            // The web setting points https://photos.example/ at the data folder's photos.example.
            Environment.SetEnvironmentVariable("PLAYER_WEB_ROOT", new Uri(run.DataPath).AbsoluteUri);
            // The finally restores the variable even when a command throws, so later runs do not
            // see it.
            try { PlayerRun.Run("type UI/inputFieldURL https://photos.example/example.jpg", "click UI/LoadFromURL", "wait 0.3"); }
            finally { Environment.SetEnvironmentVariable("PLAYER_WEB_ROOT", null); }
            Assert.Contains("Make: TestMake", log);
            Assert.Contains("Date/Time Original: 2021:05:03 12:34:56", log);
            // The label shows only the date part of the original timestamp.
            Assert.Equal("2021:05:03", PlayerRun.Ui<Text>("UI/textDateTime").text);
            var inspector = UnityEngine.Object.FindObjectOfType<MetadataInspector>();
            // The loaded texture keeps the encoded 64x32 size.
            Assert.Equal((64, 32), (inspector.image.width, inspector.image.height));
            Assert.NotNull(PlayerRun.Ui<Image>("UI/imageLoaded").sprite);
        }
    }
}
