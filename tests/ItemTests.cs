/*
 * Checks how ImageDrariTec writes and reads its ".caldeVel" sidecar, both through a project save
 * and reopen in the main scene and through direct Save and Load calls. It also covers format and
 * environment parsing, the capture date string, the format predicates, texture release and
 * ShowInExplorer. SetValues and AssertValues form a pair: one sets every sidecar value away from
 * its default, and the other checks them after a round trip through the project or through the
 * widgets scene's loader. Fields renders the public non-Object fields by reflection, which lets a
 * loaded item be compared with a fresh one value by value. UnderCommaCulture runs saves and loads
 * under a culture that writes decimal commas, so the file's number format is tested independently
 * of the thread culture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Items: the sidecar round trip and the item helpers.</summary>
public class ItemTests
{
    /// <summary>stubs/Native of this checkout, where explorer.exe stands in for Windows' file manager.</summary>
    static string NativeFolder([System.Runtime.CompilerServices.CallerFilePath] string source = "") =>
        Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "..", "stubs", "Native"));

    static ImageDrariTec NewItem(string url = "/media/a.jpg")
    {
        // The component sits on a new GameObject. The default URL gives Save a value to write, and
        // NewItem("") gives an item whose URL stays empty.
        var item = new GameObject("item").AddComponent<ImageDrariTec>();
        item.imageURL = url;
        return item;
    }

    /// <summary>The item's public values (texts, numbers, flags, enums, vectors, colours, list lengths), one a line.</summary>
    static string Fields(ImageDrariTec item) => string.Join("\n", typeof(ImageDrariTec).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
        .Where(f => !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
        .Select(f => f.Name + "=" + (f.GetValue(item) is ICollection list ? "count " + list.Count : Convert.ToString(f.GetValue(item), CultureInfo.InvariantCulture))));

    /// <summary>Runs the action with the thread culture set to a culture that writes a decimal comma.</summary>
    static void UnderCommaCulture(Action action)
    {
        var previous = Thread.CurrentThread.CurrentCulture;
        // The de-DE culture writes 1,5 for 1.5, so any culture-dependent formatting or parsing in
        // Save or Load would change the values.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        // The finally block restores the previous culture even when an assertion inside the action
        // throws, so the culture never leaks into later tests.
        try { action(); }
        finally { Thread.CurrentThread.CurrentCulture = previous; }
    }

    /// <summary>Sets the values a sidecar carries, none of them at its default.</summary>
    static void SetValues(ImageDrariTec item, string wav)
    {
        // The quote in the name and the line break in the description make the round trip cover
        // text that is more than one plain word.
        item.imageName = "Sunset \"Hill\"";
        item.description = "First line\nSecond line";
        item.imageFormat = ImageDrariTec.ImageFormat.VR_360_stereo_top_down;
        item.imageEnvironment = ImageDrariTec.ImageEnvironment.Underwater;
        // The channels are whole steps of 1/255, so they survive the Color32 comparison in
        // AssertValues exactly.
        item.imageEnvironmentEffectColor = new Color(64 / 255f, 128 / 255f, 1f);
        item.imageFilter = ImageDrariTec.ImageFilter.Grayscale;
        item.blendTime = 1.5f; item.blendScale = 0.5f; item.blendOffset = 0.25f; item.compassDirection = 12.5f;
        item.imageRotation = ImageDrariTec.ImageRotation.Left90;
        item.autoSwitchToNextImageSeconds = 4.5f;
        item.cylinderPanoramaHorizontalDegrees = 270.5f;
        item.showGPS = false; item.showDate = false; item.showTime = false; item.showExif = false; item.showOnlyYear = true;
        item.swapLeftRight = true; item.disableImageSwitchSound = true; item.allowMoreAliasing = true; item.disabledBackgroundForLowFov = true;
        item.forceKeepRotationOff = true; item.forceHighestResolution = true; item.mapProvided = true; item.imageTimelineActive = false;
        // The double space in metaData checks that inner spacing comes back unchanged.
        item.imageResolution = new Vector2(5760, 2880); item.metaData = "tags  sea sky"; item.aesPassword = "0123456789abcdef";
        // Only the pose flag is set and only the initial-view value is set; AssertValues expects
        // each flag and value to come back on its own.
        item.hasJpegPoseHeadingDegrees = true; item.jpegInitialViewHeadingDegrees = 33.5f; item.jpegXmpProjectionType = "equirectangular";
        item.jpegFullPanoWidth = 5760; item.jpegFullPanoHeight = 2880;
        item.startRotationOffsetFor360 = 95.25f;
        item.minimumAgeRequiredToWatch = 16;
        item.cinemaWallOffset = -1.75f;
        item.copyright = "Jane Doe 2024"; item.showCopyright = true;
        item.gpsLongLatAltitude = new Vector3(10.5f, 59.25f, 120f);
        item.captureTimeYear = 2021; item.captureTimeMonth = 3; item.captureTimeDay = 7; item.captureTimeHour = 9; item.captureTimeMinute = 5; item.captureTimeSecond = 0;
        item.audioBackgroundFile = wav; item.scaleAudioBackgroundVolume = 0.35f; item.loopAudioBackground = false; item.delayAudioBackgroundPlaybackMs = 9000;
        item.audioVoiceOverFile = wav; item.scaleAudioVoiceOverVolume = 0.8f; item.loopAudioVoiceOver = true; item.lowerMusicDuringVoiceover = false;
        item.phobiaElements.Add(new PhobiaElement("acrophobia", PhobiaElement.PhobiaIntensity.high));
        // The second element is built with an area; the first element's area stays empty.
        item.phobiaElements.Add(new PhobiaElement("arachnophobia", 0.25f, 0.5f, 0.125f, 0.375f, true));
    }

    static void AssertValues(ImageDrariTec item, string wav)
    {
        Assert.Equal(("Sunset \"Hill\"", "First line\nSecond line"), (item.imageName, item.description));
        Assert.Equal((ImageDrariTec.ImageFormat.VR_360_stereo_top_down, ImageDrariTec.ImageEnvironment.Underwater), (item.imageFormat, item.imageEnvironment));
        // Comparing as Color32 tolerates float differences below one 1/255 step.
        Assert.Equal((Color32)new Color(64 / 255f, 128 / 255f, 1f), (Color32)item.imageEnvironmentEffectColor);
        Assert.Equal((ImageDrariTec.ImageFilter.Grayscale, ImageDrariTec.ImageRotation.Left90), (item.imageFilter, item.imageRotation));
        Assert.Equal((1.5f, 0.5f, 0.25f, 12.5f), (item.blendTime, item.blendScale, item.blendOffset, item.compassDirection));
        Assert.Equal((4.5f, 270.5f, 95.25f, 16, -1.75f), (item.autoSwitchToNextImageSeconds, item.cylinderPanoramaHorizontalDegrees, item.startRotationOffsetFor360, item.minimumAgeRequiredToWatch, item.cinemaWallOffset));
        Assert.Equal((false, false, false, false, true), (item.showGPS, item.showDate, item.showTime, item.showExif, item.showOnlyYear));
        Assert.Equal((true, true, true, true), (item.swapLeftRight, item.disableImageSwitchSound, item.allowMoreAliasing, item.disabledBackgroundForLowFov));
        Assert.Equal((true, true, true, false), (item.forceKeepRotationOff, item.forceHighestResolution, item.mapProvided, item.imageTimelineActive));
        Assert.Equal((new Vector2(5760, 2880), "tags  sea sky", "0123456789abcdef"), (item.imageResolution, item.metaData, item.aesPassword));
        // The pose flag returns true with its value at 0, while the initial-view value 33.5
        // returns with its flag false.
        Assert.Equal((true, 0f, false, 33.5f, "equirectangular", 5760, 2880), (item.hasJpegPoseHeadingDegrees, item.jpegPoseHeadingDegrees, item.hasJpegInitialViewHeadingDegrees,
            item.jpegInitialViewHeadingDegrees, item.jpegXmpProjectionType, item.jpegFullPanoWidth, item.jpegFullPanoHeight));
        Assert.Equal(("Jane Doe 2024", true), (item.copyright, item.showCopyright));
        Assert.Equal((10.5f, 59.25f, 120f), (item.gpsLongLatAltitude.x, item.gpsLongLatAltitude.y, item.gpsLongLatAltitude.z));
        // The latitude-first vector comes back as the stored longitude-first vector with x and y
        // swapped.
        Assert.Equal((59.25f, 10.5f), (item.gpsLatLongAltitude.x, item.gpsLatLongAltitude.y));
        // With all six capture parts set, the string carries the date and the full time with
        // seconds.
        Assert.Equal("2021-03-07 09:05:00", item.getDateString());
        Assert.Equal((wav, 0.35f, false, 9000), (item.audioBackgroundFile, item.scaleAudioBackgroundVolume, item.loopAudioBackground, item.delayAudioBackgroundPlaybackMs));
        Assert.Equal((wav, 0.8f, true, false), (item.audioVoiceOverFile, item.scaleAudioVoiceOverVolume, item.loopAudioVoiceOver, item.lowerMusicDuringVoiceover));
        // The area prints through Rect's text with two decimals, so 0.125 shows as 0.13 and 0.375
        // as 0.38. The element built with an area reads back with intensity unknown.
        Assert.Equal(new[] { "acrophobia high (x:0.00, y:0.00, width:0.00, height:0.00)", "arachnophobia unknown (x:0.25, y:0.50, width:0.13, height:0.38)" },
            item.phobiaElements.Select(p => p.phobiaName + " " + p.intensity + " " + p.area));
        // The exact Rect is compared here because the two-decimal text above cannot tell 0.125
        // from 0.13.
        Assert.Equal(new Rect(0.25f, 0.5f, 0.125f, 0.375f), item.phobiaElements[1].area);
    }

    [Fact]
    public void ItemValuesComeBackAfterSaveAndReopen()
    {
        using (var run = new PlayerRun())
        {
            // The .wav path only has to travel through the sidecar as text.
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 20, 10), wav = Path.Combine(run.DataPath, "sea side.wav");
            string project = Path.Combine(run.DataPath, "trip");
            PlayerRun.Run("drop " + a + " " + b, "wait 0.3");
            // The panel writes into the shown item (a) four times a second; b, not shown, is edited directly.
            PlayerRun.Run("type nameInputField Harbour", "type copyrightInputField \"Jane Doe\"", "set showTimeToggle false", "wait 0.3");
            var items = Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>();
            // The first import is the shown item, so the panel's edits land in items[0].
            Assert.Equal(a, LocalGallery.currentImageDrariTec.imageURL);
            // items[1] is not shown, so the panel's writes cannot overwrite the values set on it
            // directly.
            SetValues(items[1], wav);
            // Saving under the comma culture checks that the sidecar numbers do not depend on it;
            // choose answers the save dialog.
            UnderCommaCulture(() => PlayerRun.Run("call ProjectManager.SaveProject", "choose " + project, "wait 0.3"));
            // The waits let the close finish before the last project is reopened.
            PlayerRun.Run("call ProjectManager.RequestCloseProject", "wait 0.1", "call ProjectManager.RequestOpenLastProject", "wait 0.3");

            items = Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>();
            // The reopened project keeps both images in their import order.
            Assert.Equal(new[] { a, b }, items.Select(i => i.imageURL));
            Assert.Equal(("Harbour", "Jane Doe", false), (items[0].imageName, items[0].copyright, items[0].showTime));
            AssertValues(items[1], wav);
        }
    }

    [Fact]
    public void SaveSkipsUnsetValuesAndLoadKeepsItsDefaults()
    {
        using (var run = new PlayerRun())
        {
            string file = Path.Combine(run.DataPath, "a.caldeVel");
            Assert.True(NewItem().Save(file));
            // Of a new item's values, only these eight are written, one "name value" pair per
            // line.
            Assert.Equal(new[] { "imageURL /media/a.jpg", "imageTimelineActive True", "imageFormat VR_180_mono_fisheye", "showTime True", "blendMode Blend",
                "blendTime 0.4", "lowerMusicDuringVoiceover True", "cylinderPanoramaHorizontalDegrees 180" }, File.ReadAllLines(file));

            // The "not set" values (Unknown format, no blend, 0, -1, empty, the usual flags) are not written.
            var unset = NewItem();
            (unset.imageFormat, unset.blendMode, unset.blendTime, unset.cylinderPanoramaHorizontalDegrees) = (ImageDrariTec.ImageFormat.Unknown, ImageDrariTec.BlendMode.None, 0f, 0f);
            unset.Save(file);
            // With format, blend mode, blend time and cylinder degrees at their "not set" values,
            // their lines disappear and four lines remain.
            Assert.Equal(new[] { "imageURL /media/a.jpg", "imageTimelineActive True", "showTime True", "lowerMusicDuringVoiceover True" }, File.ReadAllLines(file));
            // A light export leaves out the local details and writes trimFilenameStart instead.
            unset.Save(file, true);
            // Skip(1) leaves the first line of the light export unchecked; local values such as
            // imageTimelineActive and lowerMusicDuringVoiceover are left out.
            Assert.Equal(new[] { "showTime True", "trimFilenameStart True" }, File.ReadAllLines(file).Skip(1));
            // A fresh default file is written, and the malformed lines below are appended to it.
            NewItem().Save(file);

            // Out-of-range values, short lines and a keyword without a value leave the defaults.
            File.AppendAllText(file, "autoSwitchToNextImageSeconds 2.5\nminimumAgeRequiredToWatch 120\ncinemaWallOffset 9\ncylinderPanoramaHorizontalDegrees 20\n" +
                "captureTimeMonth 13\ncaptureTimeDay 0\nimageFormat Sideways\naesPassword short\nshowGPS\nab c\n");
            var loaded = NewItem("");
            loaded.Load(file);
            var fresh = NewItem("");
            // Every public value of the loaded item equals that of a fresh one, so the valid lines
            // only repeat defaults and each bad line is ignored.
            Assert.Equal(Fields(fresh), Fields(loaded));
            // The defaults left in place are 0 for autoswitch, age and wall offset, 180 for the
            // cylinder degrees, and −1 for an unknown month or day.
            Assert.Equal((0f, 0, 0f, 180f, -1, -1), (loaded.autoSwitchToNextImageSeconds, loaded.minimumAgeRequiredToWatch, loaded.cinemaWallOffset, loaded.cylinderPanoramaHorizontalDegrees, loaded.captureTimeMonth, loaded.captureTimeDay));

            // The effect colour goes only with the environments that take one; white is not written.
            var snow = NewItem();
            snow.imageEnvironment = ImageDrariTec.ImageEnvironment.Snow;
            snow.Save(file);
            // Snow with the default white writes no colour line.
            Assert.DoesNotContain(File.ReadAllLines(file), l => l.StartsWith("imageEnvironmentEffectColor"));
            snow.imageEnvironmentEffectColor = Color.red;
            snow.Save(file);
            // The colour is written as three 0–255 channel values.
            Assert.Contains("imageEnvironmentEffectColor 255 0 0", File.ReadAllLines(file));

            // GPS: the longitude-first vector is what is written, so it alone decides; the other one follows on load.
            var gps = NewItem();
            gps.gpsLongLatAltitude = new Vector3(-8.5f, 47.125f, 430f);
            gps.Save(file);
            // Longitude and latitude are written with six decimals, and the altitude 430 is
            // written without decimals.
            Assert.Contains("gpsLongLatAltitude -8.500000 47.125000 430", File.ReadAllLines(file));
            loaded = NewItem();
            loaded.Load(file);
            Assert.Equal((new Vector3(-8.5f, 47.125f, 430f), new Vector3(47.125f, -8.5f, 430f)), (loaded.gpsLongLatAltitude, loaded.gpsLatLongAltitude));
            // Load fills the latitude-first vector and the three jpegGPS fields from the single
            // saved line.
            Assert.Equal((47.125f, -8.5f, 430f), (loaded.jpegGPSLatitude, loaded.jpegGPSLongitude, loaded.jpegGPSAltitude));
            gps.gpsLongLatAltitude = Vector3.zero;
            gps.gpsLatLongAltitude = new Vector3(47.125f, -8.5f, 0f);
            gps.Save(file);
            // A zero longitude-first vector writes no GPS line, even though the latitude-first one
            // is set.
            Assert.DoesNotContain(File.ReadAllLines(file), l => l.StartsWith("gps"));
        }
    }

    [Fact]
    public void PhobiaAreasKeepTheirNumbersUnderACommaCulture()
    {
        using (var run = new PlayerRun())
        {
            string file = Path.Combine(run.DataPath, "a.caldeVel");
            var item = NewItem();
            // 0.3333333 checks that seven decimals survive, not just short values.
            item.phobiaElements.Add(new PhobiaElement("arachnophobia", 0.25f, 0.5f, 0.125f, 0.3333333f, false));
            // This element is built from an intensity name and has no area.
            item.phobiaElements.Add(new PhobiaElement("cynophobia", "medium"));
            item.cinemaWallOffset = 1.5f;
            var loaded = NewItem("");
            UnderCommaCulture(() =>
            {
                Assert.True(item.Save(file));
                loaded.Load(file);
            });
            var lines = File.ReadAllLines(file);
            // The numbers are written with dots and only the digits they need.
            Assert.Contains("phobia arachnophobia 0.25 0.5 0.125 0.3333333", lines);
            Assert.Contains("phobia cynophobia medium", lines);
            Assert.Contains("cinemaWallOffset 1.5", lines);
            // A saved area always comes back as mitigated, as the loader says.
            Assert.Equal(new[] { ("arachnophobia", new Rect(0.25f, 0.5f, 0.125f, 0.3333333f), true), ("cynophobia", new Rect(), false) },
                loaded.phobiaElements.Select(p => (p.phobiaName, p.area, p.mitigated)));
            // The intensity name read back from the file becomes the matching enum member.
            Assert.Equal(PhobiaElement.PhobiaIntensity.medium, loaded.phobiaElements[1].intensity);
            Assert.Equal(1.5f, loaded.cinemaWallOffset);
        }
    }

    [Fact]
    public void DrariTecLoaderReadsTheSameSidecar()
    {
        // The widgets scene is built in place of the main scene.
        using (var run = new PlayerRun(scene: WidgetsScene.Build))
        {
            string wav = Path.Combine(run.DataPath, "sea.wav"), file = Path.Combine(run.DataPath, "b.jpg.caldeVel");
            var saved = NewItem(Path.Combine(run.DataPath, "b.jpg"));
            SetValues(saved, wav);
            // Save returns true when the file is written, and the file is named after the image
            // path.
            Assert.True(saved.Save(file));
            // The widgets scene's example reads the sidecar at the path typed into a new item.
            PlayerRun.Run("type UI/Utilities/Path " + file, "click \"UI/Utilities/Load sidecar\"", "wait 0.2");
            // The result text shows the loaded name followed by the format in brackets.
            Assert.Equal("Loaded Sunset \"Hill\" (VR_360_stereo_top_down)", PlayerRun.Ui<TMP_Text>("UI/Utilities/Result").text);
            var target = PlayerRun.Ui<ImageDrariTec>("Sidecar item");
            AssertValues(target, wav);
            // Both the URL and the original URL of the target are the saved item's image path.
            Assert.Equal((saved.imageURL, saved.imageURL), (target.imageURL, target.originalURL));

            // Only a ".caldeVel" address is read; any other text leaves the item as it was.
            File.Copy(file, file + ".txt");
            PlayerRun.Run("type UI/Utilities/Path " + file + ".txt", "click \"UI/Utilities/Load sidecar\"", "wait 0.2");
            // Nothing is loaded from the other file, so the text shows an empty name and the new
            // item's default format, which is the same default as in the first sidecar test.
            Assert.Equal("Loaded  (VR_180_mono_fisheye)", PlayerRun.Ui<TMP_Text>("UI/Utilities/Result").text);
        }
    }

    [Fact]
    public void FormatNamesDatesAndPredicatesFollowTheirRules()
    {
        using (new PlayerRun())
        {
            var item = NewItem();
            // Every format name maps to its own member, in any case; an unknown name keeps the format.
            foreach (ImageDrariTec.ImageFormat format in Enum.GetValues(typeof(ImageDrariTec.ImageFormat)))
            {
                // The lower-case name of each member selects that member.
                item.SetImageFormat(format.ToString().ToLowerInvariant());
                Assert.Equal(format, item.imageFormat);
            }
            item.SetImageFormat("VR_360_MONO");
            item.SetImageFormat("Panorama");
            // The upper-case name selects its member, and the unknown name after it leaves the
            // format unchanged.
            Assert.Equal(ImageDrariTec.ImageFormat.VR_360_mono, item.imageFormat);
            // A null name is not handled and throws.
            Assert.Throws<NullReferenceException>(() => item.SetImageFormat(null));

            // The environments the effect menu offers map to their members; Thunderstorm shows as Rain; others keep the value.
            var mapped = new[] { "Meadow", "MeadowNoButterflies", "Snow", "Rain", "Underwater", "Halloween", "Leaves", "Xmas", "StPatricksDay", "HotAirBalloons",
                "HotAirBalloonsBirds", "HotAirBalloonsEgo", "HotAirBalloonsBirdsEgo", "Birds", "Easter", "Egypt", "UnderwaterNoAnimals", "HotAirBalloonsOnlyEgo", "Unknown" };
            foreach (string name in mapped)
            {
                item.SetImageEnvironment(name.ToUpperInvariant());
                // The upper-case names map as well, so case is ignored for environments too.
                Assert.Equal(name, item.imageEnvironment.ToString());
            }
            item.SetImageEnvironment("Thunderstorm");
            Assert.Equal(ImageDrariTec.ImageEnvironment.Rain, item.imageEnvironment);
            item.SetImageEnvironment("Forest");
            item.SetImageEnvironment(" Snow");
            // The unknown name and the name with a leading space both leave Rain in place.
            Assert.Equal(ImageDrariTec.ImageEnvironment.Rain, item.imageEnvironment);

            // The date shows the known parts; a month alone or a day without a month shows nothing.
            string Date(int y, int mo, int d, int h, int mi, int s)
            {
                (item.captureTimeYear, item.captureTimeMonth, item.captureTimeDay, item.captureTimeHour, item.captureTimeMinute, item.captureTimeSecond) = (y, mo, d, h, mi, s);
                return item.getDateString();
            }
            // With year, month, day and hour unset, minutes and seconds alone give an empty
            // string.
            Assert.Equal("", Date(-1, -1, -1, -1, 30, 10));
            Assert.Equal("2021", Date(2021, -1, -1, -1, -1, -1));
            // Year with month prints year-month, and like year-month-day it ends with a space.
            Assert.Equal("2021-03 ", Date(2021, 3, -1, -1, -1, -1));
            Assert.Equal("2021-03-07 ", Date(2021, 3, 7, -1, -1, -1));
            // An hour without minutes prints :00 and drops the seconds.
            Assert.Equal("2021-03-07 09:00", Date(2021, 3, 7, 9, -1, 45));
            // With the seconds unset, the time stops at minutes.
            Assert.Equal("2021-03-07 09:05", Date(2021, 3, 7, 9, 5, -1));
            Assert.Equal("2021-12-31 23:59:58", Date(2021, 12, 31, 23, 59, 58));
            // Without a year, the month-day part stands alone before the time.
            Assert.Equal("03-07 09:05:01", Date(-1, 3, 7, 9, 5, 1));
            Assert.Equal("", Date(-1, 3, -1, 9, 5, 1));
            // A month without a day, or a day without a month, blanks the whole string, time
            // included.
            Assert.Equal("", Date(2021, -1, 7, -1, -1, -1));
            // A time alone prints with seconds and has no leading space.
            Assert.Equal("14:30:00", Date(-1, -1, -1, 14, 30, 0));

            // The predicates, format by format.
            string Names(Func<bool> test) => string.Join(" ", Enum.GetValues(typeof(ImageDrariTec.ImageFormat)).Cast<ImageDrariTec.ImageFormat>()
                .Where(f => { item.imageFormat = f; return test(); }));
            // Names sets each format on the item in enum order and keeps those for which the
            // predicate holds, which leaves the item on the last member as a side effect.
            Assert.Equal("Regular_mono VR_180_mono VR_180_mono_fisheye VR_360_mono VR_360_mono_cubemap VR_360_mono_fisheye_left_right VR_360_mono_fisheye_top_down " +
                "VR_360_mono_INSP_left_right VR_360_mono_fisheye_two_files Cylinder_mono", Names(item.isMonoFormat));
            Assert.Equal("VR_360_mono VR_360_mono_cubemap VR_360_mono_fisheye_left_right VR_360_mono_fisheye_top_down VR_360_mono_INSP_left_right " +
                "VR_360_mono_fisheye_two_files VR_360_stereo_left_right VR_360_stereo_top_down VR_360_stereo_VR_DOT_JPG_left_right VR_360_stereo_cubemap", Names(item.is360));
            Assert.Equal("VR_180_mono VR_180_mono_fisheye VR_180_stereo_left_right VR_180_stereo_top_down VR_180_stereo_fisheye_left_right VR_180_stereo_fisheye_top_down " +
                "VR_180_stereo_fisheye_INSP_left_right VR_180_stereo_VR_DOT_JPG_left_right VR_180_stereo_fisheye_two_files VR_180_stereo_left_right_canon52", Names(item.is180));
            Assert.Equal("Regular_mono Regular_3D", Names(item.isFlatFormat));
            Assert.Equal("Cylinder_mono Cylinder_stereo_left_right Cylinder_stereo_left_right_half Cylinder_stereo_top_down Cylinder_stereo_top_down_half", Names(item.isCylinder));
            Assert.Equal("Regular_mono VR_180_stereo_left_right VR_180_stereo_top_down VR_180_stereo_fisheye_left_right VR_180_stereo_fisheye_two_files",
                Names(() => !item.IsFormatUnsupported()));
            Assert.Equal("VR_360_mono VR_360_mono_cubemap VR_360_mono_fisheye_top_down VR_360_stereo_top_down Cylinder_stereo_top_down_half",
                Names(() => !item.IsFullFrameFormat()));
            Assert.Equal("VR_360_mono", Names(item.IsSphericalMono));
            // No format counts as special.
            Assert.Equal("", Names(item.IsSpecialFormat));

            // A texture put in the field after a release is borrowed: the next release leaves it alive.
            var shared = new Texture2D(2, 2);
            item.ReleaseImage2();
            item.image = shared;
            item.ReleaseImageTexture();
            PlayerRun.Run("wait 0.1");
            // A destroyed UnityEngine.Object converts to false. After the wait, the borrowed
            // texture still converts to true, so the release did not destroy it.
            Assert.True(shared);
        }
    }

    [Fact]
    public void ShowInExplorerAsksExplorerToSelectTheFile()
    {
        using (var run = new PlayerRun())
        {
            // The PATH is saved so the finally block can restore it.
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 40, 30), path = Environment.GetEnvironmentVariable("PATH"), output;
            // As start.sh runs it: stubs/Native on the PATH, where explorer.exe prints what it was asked to show.
            Environment.SetEnvironmentVariable("PATH", NativeFolder() + ":" + path);
            // The program runs as a separate process with this script, and its console output is
            // returned. Quitting is answered with DontSave so the process can end.
            try { output = run.Process(new string[0], "drop " + a + " " + b, "wait 0.5", "click Thumbnail(Clone)#2/ShowInExplorer", "wait 0.3",
                "quit", "click saveBeforeClosingDialogue/DontSave"); }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
            // The stub prints the "/select," argument it received, followed by the full path of
            // the second thumbnail's image.
            Assert.Contains("explorer: /select," + b, output.Split('\n'));
            // The handler's name does not appear in the output.
            Assert.DoesNotContain("ShowInExplorerOnClick", output);
        }
    }
}
