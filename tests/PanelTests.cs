/*
 * Drives the edit panel through player console commands on a fresh PlayerRun, then checks the UI
 * controls, the ImageDrariTec components under the timeline and the saved sidecar files. Most
 * tests import two images with Two: thumbnail #1 is item a and is shown, and #2 is item b.
 * Switching to b and back to a checks that the panel reloads its values from the shown item.
 * Static helpers reach controls by their path under UI, find an item by its imageURL and count
 * drawn phobia overlays. The tests cover field writes, greying by state, export status, GPS reset,
 * and phobia areas and levels.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Finds the timeline item whose imageURL equals the path. Single throws if there is no such
    /// item or more than one, so a missed or doubled import fails at the lookup.
    /// </summary>
    static ImageDrariTec Item(string path) =>
        Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>().Single(i => i.imageURL == path);
    /// <summary>
    /// Returns the caption of the option the dropdown's value selects, which is the text the user
    /// sees, not the stored enum.
    /// </summary>
    static string Shown(string name) => PlayerRun.Ui<TMP_Dropdown>("UI/" + name).options[PlayerRun.Ui<TMP_Dropdown>("UI/" + name).value].text;
    static string Text(string name) => PlayerRun.Ui<TMP_InputField>("UI/" + name).text;
    /// <summary>
    /// Reads Selectable.interactable, so the same helper works for buttons, toggles, sliders, input
    /// fields and dropdowns.
    /// </summary>
    static bool Interactable(string name) => PlayerRun.Ui<Selectable>("UI/" + name).interactable;
    /// <summary>
    /// Counts the drawn area overlays named PhobiaRect(Clone) among the direct children of
    /// rawImage. A Transform enumerates only its direct children, so deeper objects are not
    /// counted.
    /// </summary>
    static int Areas() => Engine.FindByPath("UI/rawImage").transform.Cast<Transform>().Count(t => t.name == "PhobiaRect(Clone)");
    /// <summary>
    /// Every phobia entry with that name on the item. Tests wrap it in Assert.Single to check that
    /// drawing or a dropdown change adds exactly one entry per name.
    /// </summary>
    static PhobiaElement[] Phobias(string path, string name) => Item(path).phobiaElements.Where(e => e.phobiaName == name).ToArray();

    /// <summary>Two imported images, the first one shown.</summary>
    static (string a, string b) Two(PlayerRun run)
    {
        string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 20, 20);
        // Each drop is followed by a wait so that import finishes before the next command runs.
        PlayerRun.Run("drop " + a, "wait 0.3", "drop " + b, "wait 0.3");
        return (a, b);
    }

    // ---- editing the items ----

    [Fact]
    public void PanelEditsGoIntoTheShownItemAndItsSidecar()
    {
        // Disposing the run resets the engine, clears the current item and deletes the data
        // folder, so the next test starts empty.
        using (var run = new PlayerRun())
        {
            var (a, b) = Two(run);
            // The song file is never written; only the typed path has to be stored.
            string song = Path.Combine(run.DataPath, "song.mp3"), project = Path.Combine(run.DataPath, "trip");
            // The format is set three times. The cylindrical format unlocks the degrees field,
            // VR360 mono unlocks the start rotation slider, and Regular 3D L/R unlocks the cinema
            // wall and swap. The sidecar check proves that the values typed under the earlier
            // formats survive the later switches.
            PlayerRun.Run("type nameInputField Sunset", "type descriptionInputField \"Evening sky\"", "type imageAutoswitchInputField 5",
                "set imageFormatDropdown \"Cylindrical 3D Panorama L/R\"", "type panoramaHorizontalDegreesInputField 200",
                "set imageFormatDropdown \"VR360 mono equirect.\"", "set startRotationSlider 90", "set imageFormatDropdown \"Regular 3D L/R\"",
                "set cinemaWallSlider 1.5", "set swapLRToggle on", "set ambientBackgroundForLovFovToggle off", "set allowMoreAliasingToggle on", "set showExifInformationToggle off",
                "type minimumAge 12", "type copyrightInputField \"Jane Doe\"", "set copyrightToggleButton on",
                "type LatitudeInputField 48.1", "type LongitudeInputField 11.5", "type altitudeInputField 12.5", "set sfxDropdown Snow",
                "set showDateToggle off", "set showTimeToggle off", "set showOnlyYearToggle on", "type backgroundAudioPath " + song,
                "set backgroundVolumeSlider 0.7", "set backgroundLoopButton off", "set lowerMusicDuringVoiceOver off",
                "set DisableSoundForSwitchingImages on", "wait 0.3", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3");

            // The sidecar for a is found by its name ending in a.jpg.caldeVel inside the project
            // folder. Each setting is one line of key and value.
            var saved = File.ReadAllLines(Directory.GetFiles(project, "*a.jpg.caldeVel").Single());
            // Subset requires only these lines to be present, in any order. Text values are quoted
            // and GPS is written longitude first with six decimals: latitude 48.1 and longitude
            // 11.5 become 11.500000 48.100000, followed by the altitude 12.5.
            Assert.Subset(saved.ToHashSet(), new[] {
                "imageName \"Sunset\"", "description \"Evening sky\"", "autoSwitchToNextImageSeconds 5", "imageFormat Regular_3D",
                "startRotationOffsetFor360 90", "cinemaWallOffset 1.5", "swapLeftRight True", "cylinderPanoramaHorizontalDegrees 200",
                "disabledBackgroundForLowFov True", "allowMoreAliasing True", "showExif False", "minimumAgeRequiredToWatch 12",
                "copyright \"Jane Doe\"", "showCopyright True", "gpsLongLatAltitude 11.500000 48.100000 12.5", "imageEnvironment Snow",
                "showDate False", "showTime False", "showOnlyYear True", "audioBackgroundFile " + song, "scaleAudioBackgroundVolume 0.7",
                "loopAudioBackground False", "lowerMusicDuringVoiceover False", "disableImageSwitchSound True" }.ToHashSet());
            // Only the shown item took the edits, so b's sidecar must not contain the name.
            Assert.DoesNotContain("Sunset", File.ReadAllText(Directory.GetFiles(project, "*b.jpg.caldeVel").Single()));

            PlayerRun.Run("click Thumbnail(Clone)#2", "wait 0.3");
            // Item b shows its own defaults: the name b, the file name without its extension, and
            // no effect.
            Assert.Equal(("b", "None"), (Text("nameInputField"), Shown("sfxDropdown")));
            PlayerRun.Run("click Thumbnail(Clone)#1", "wait 0.3");
            // Back on a, the controls show the stored values again: the format caption, the effect
            // and the altitude text.
            Assert.Equal(("Sunset", "Regular 3D L/R", "Snow", "12.5"), (Text("nameInputField"), Shown("imageFormatDropdown"), Shown("sfxDropdown"), Text("altitudeInputField")));
            Assert.Equal((90f, 1.5f), (PlayerRun.Ui<Slider>("UI/startRotationSlider").value, PlayerRun.Ui<Slider>("UI/cinemaWallSlider").value));
        }
    }

    /// <summary>
    /// With both thumbnails selected, each control change must reach every selected item, not only
    /// the shown one.
    /// </summary>
    [Fact]
    public void EachControlWritesEverySelectedItem()
    {
        using (var run = new PlayerRun())
        {
            var (a, b) = Two(run);
            PlayerRun.Run("call ThumbnailSorter.SelectAllChildrenThumbnails", "type nameInputField Trip", "type descriptionInputField Alps",
                "set imageFormatDropdown \"Cylindrical 2D Panorama\"", "type imageAutoswitchInputField 4", "type panoramaHorizontalDegreesInputField 120",
                "set ambientBackgroundForLovFovToggle off", "set allowMoreAliasingToggle on", "set showExifInformationToggle off",
                "set startRotationSlider 45", "type minimumAge 16", "set cinemaWallSlider -2", "set swapLRToggle on",
                "type copyrightInputField Jane", "set copyrightToggleButton on", "set showGpsToggleButton off", "type LatitudeInputField 1.5",
                "type LongitudeInputField 2.5", "type altitudeInputField 3.5", "set sfxDropdown \"Hot Air Balloons & Birds\"",
                "type backgroundAudioPath x.mp3", "set backgroundVolumeSlider 0.3", "set backgroundLoopButton off",
                "type voiceoverAudioPath y.mp3", "set voiceoverVolumeSlider 0.9", "set voiceoverLoopButton on", "set lowerMusicDuringVoiceOver off",
                "set DisableSoundForSwitchingImages on", "set showDateToggle off", "set showTimeToggle off", "set showOnlyYearToggle on");
            foreach (var item in new[] { Item(a), Item(b) })
            {
                // The caption Cylindrical 2D Panorama is stored as Cylinder_mono.
                Assert.Equal(("Trip", "Alps", ImageDrariTec.ImageFormat.Cylinder_mono, 4f, 120f), (item.imageName, item.description, item.imageFormat,
                    item.autoSwitchToNextImageSeconds, item.cylinderPanoramaHorizontalDegrees));
                // disabledBackgroundForLowFov is the inverse of its toggle: switching the ambient
                // background toggle off stores true.
                Assert.Equal((true, true, false, 45f, 16, -2f, true), (item.disabledBackgroundForLowFov, item.allowMoreAliasing, item.showExif,
                    item.startRotationOffsetFor360, item.minimumAgeRequiredToWatch, item.cinemaWallOffset, item.swapLeftRight));
                // Latitude 1.5 and longitude 2.5 fill two vectors in opposite order:
                // gpsLongLatAltitude (2.5, 1.5, 3.5) and gpsLatLongAltitude (1.5, 2.5, 3.5).
                // showGPS is false because its toggle was switched off.
                Assert.Equal(("Jane", true, false, new Vector3(2.5f, 1.5f, 3.5f), new Vector3(1.5f, 2.5f, 3.5f)),
                    (item.copyright, item.showCopyright, item.showGPS, item.gpsLongLatAltitude, item.gpsLatLongAltitude));
                // The caption Hot Air Balloons & Birds is stored as HotAirBalloonsBirds.
                Assert.Equal(ImageDrariTec.ImageEnvironment.HotAirBalloonsBirds, item.imageEnvironment);
                // Background and voiceover each keep their own path, volume and loop flag.
                Assert.Equal(("x.mp3", 0.3f, false, "y.mp3", 0.9f, true, false, true), (item.audioBackgroundFile, item.scaleAudioBackgroundVolume,
                    item.loopAudioBackground, item.audioVoiceOverFile, item.scaleAudioVoiceOverVolume, item.loopAudioVoiceOver,
                    item.lowerMusicDuringVoiceover, item.disableImageSwitchSound));
                Assert.Equal((false, false, true), (item.showDate, item.showTime, item.showOnlyYear));
            }
        }
    }

    /// <summary>
    /// Round-trips every format caption. The caption is set on a, the test switches to b and back,
    /// and the same caption must be shown. Two captions that mapped to one stored format would fail
    /// here.
    /// </summary>
    [Fact]
    public void EveryFormatOptionComesBackWhenItsItemIsShownAgain()
    {
        using (var run = new PlayerRun())
        {
            Two(run);
            // The options are read from the live dropdown, so every caption it holds is covered.
            foreach (var option in PlayerRun.Ui<TMP_Dropdown>("UI/imageFormatDropdown").options.Select(o => o.text))
            {
                PlayerRun.Run("set imageFormatDropdown \"" + option + "\"", "click Thumbnail(Clone)#2", "click Thumbnail(Clone)#1");
                Assert.Equal(option, Shown("imageFormatDropdown"));
            }
        }
    }

    [Fact]
    public void AnAltitudeWithTrailingZerosKeepsItsFraction()
    {
        using (var run = new PlayerRun())
        {
            var (a, _) = Two(run);
            // The trailing zero must not change the value: 12.50 is stored as 12.5 in z, the
            // altitude component of gpsLongLatAltitude.
            PlayerRun.Run("type altitudeInputField 12.50", "wait 0.3");
            Assert.Equal(12.5f, Item(a).gpsLongLatAltitude.z);
        }
    }

    // ---- greying, export status, GPS reset ----

    [Fact]
    public void PanelGreysByStateShowsTheExportStatusAndResetsTheGps()
    {
        // Before any save, the export screen asks for a save, greys the export button and shows
        // the saving note.
        using (var run = new PlayerRun())
        {
            PlayerRun.Run("call GrayOutButtons.HandleExportScreen");
            Assert.Equal(("Save the project first", false, true), (PlayerRun.Ui<TextMeshProUGUI>("UI/exportStatusText").text,
                Interactable("exportToProjectButton"), Engine.FindByPath("UI/noteForSavingTheProject").activeSelf));
            // With no item imported, the GPS fields are greyed.
            Assert.False(Interactable("LatitudeInputField"));

            // The photo's own position is 48.8582 N, 2.2945 E at 12.5 m (MetadataTests' camera photo).
            var photo = (string)typeof(MetadataTests).GetMethod("Photo", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { run.DataPath, "photo.jpg", "N", "E", (byte)0 });
            PlayerRun.Run("drop " + photo, "wait 0.3");
            Assert.True(Interactable("LatitudeInputField"));
            // Reset stays greyed while the fields still hold the photo's own position.
            Assert.False(Interactable("resetGpsToImageMetadata"));
            PlayerRun.Run("type LatitudeInputField 10", "type LongitudeInputField 20", "wait 0.3");
            // Typed coordinates that differ from the metadata unlock the reset button.
            Assert.True(Interactable("resetGpsToImageMetadata"));
            PlayerRun.Run("click resetGpsToImageMetadata", "wait 0.3");
            // Reset writes the metadata position back: latitude and longitude with six decimals,
            // altitude as 12.5.
            Assert.Equal(("48.858200", "2.294500", "12.5"), (Text("LatitudeInputField"), Text("LongitudeInputField"), Text("altitudeInputField")));
            // The item stores the position longitude first.
            Assert.Equal(new Vector3(2.2945f, 48.8582f, 12.5f), Item(photo).gpsLongLatAltitude);

            // Saving to a project path changes the export status to one-click export, unlocks the
            // button and hides the note.
            PlayerRun.Run("call ProjectManager.SaveProject", "choose " + Path.Combine(run.DataPath, "trip"), "wait 0.3", "call GrayOutButtons.HandleExportScreen");
            Assert.Equal(("One click export", true, false), (PlayerRun.Ui<TextMeshProUGUI>("UI/exportStatusText").text,
                Interactable("exportToProjectButton"), Engine.FindByPath("UI/noteForSavingTheProject").activeSelf));
        }
    }

    /// <summary>
    /// Each row holds a format caption and whether the cinema wall, degrees field, start rotation
    /// and swap should be interactable. Flat formats use the wall, cylindrical formats the degrees
    /// and VR360 the rotation. Swap is on only for the Regular and Cylindrical stereo rows, not for
    /// VR360 stereo T/B.
    /// </summary>
    [Fact]
    public void EachFormatUnlocksOnlyTheControlsItUses()
    {
        using (var run = new PlayerRun())
        {
            Two(run);
            foreach (var (format, wall, degrees, rotation, swap) in new[] {
                ("Regular 3D T/B", true, false, false, true), ("Regular 2D", true, false, false, false),
                ("Cylindrical 3D Panorama half L/R", false, true, false, true), ("Cylindrical 2D Panorama", false, true, false, false),
                ("VR360 stereo T/B equirect.", false, false, true, false), ("VR180 mono fisheye", false, false, false, false) })
            {
                PlayerRun.Run("set imageFormatDropdown \"" + format + "\"");
                // The format appears in both tuples, so a failing row names its format in the
                // assertion message.
                Assert.Equal((format, wall, degrees, rotation, swap), (format, Interactable("cinemaWallSlider"),
                    Interactable("panoramaHorizontalDegreesInputField"), Interactable("startRotationSlider"), Interactable("swapLRToggle")));
            }
        }
    }

    /// <summary>
    /// Meadow unlocks the colour picker and eye dropper, and Snow greys them. Returning to a, which
    /// keeps Meadow, must unlock the picker again, so the lock follows the shown item's effect and
    /// not only dropdown changes.
    /// </summary>
    [Fact]
    public void OnlyTintableEffectsUnlockTheColourPickerAlsoOnSwitching()
    {
        using (var run = new PlayerRun())
        {
            Two(run);
            PlayerRun.Run("set sfxDropdown Meadow");
            Assert.True(Interactable("colorPicker") && Interactable("eyeDropper"));
            PlayerRun.Run("click Thumbnail(Clone)#2", "set sfxDropdown Snow");
            Assert.False(Interactable("colorPicker") || Interactable("eyeDropper"));
            PlayerRun.Run("click Thumbnail(Clone)#1");
            Assert.True(Interactable("colorPicker"));
        }
    }

    [Fact]
    public void ShowGpsAndTheMapNeedAPosition()
    {
        using (var run = new PlayerRun())
        {
            Two(run);
            // With no position, the show-GPS toggle and the map button are greyed.
            Assert.False(Interactable("showGpsToggleButton") || Interactable("openInBrowser"));
            PlayerRun.Run("type LatitudeInputField 10", "wait 0.3");
            Assert.True(Interactable("showGpsToggleButton") && Interactable("openInBrowser"));
            // Setting the latitude back to zero, with the longitude never typed, greys both
            // controls again.
            PlayerRun.Run("type LatitudeInputField 0.000000", "wait 0.3");
            Assert.False(Interactable("showGpsToggleButton") || Interactable("openInBrowser"));
        }
    }

    [Fact]
    public void ButtonPauserFlagsHoldTheirButtons()
    {
        using (var run = new PlayerRun())
        {
            // The static ButtonPauser flags are cleared before import. They keep the three buttons
            // greyed even though the typed position differs from the item's metadata.
            ButtonPauser.resetGPSButtonIsAllowedToBeInteractable = ButtonPauser.applyGPSToAllButtonIsAllowedToBeInteractable = false;
            ButtonPauser.applyCopyRightToAllButtonIsAllowedToBeInteractable = false;
            Two(run);
            PlayerRun.Run("type LatitudeInputField 10", "type LongitudeInputField 20", "wait 0.3");
            Assert.False(Interactable("resetGpsToImageMetadata") || Interactable("applyGPSToAllButton") || Interactable("applyCopyrightToAllButton"));
            ButtonPauser.resetGPSButtonIsAllowedToBeInteractable = ButtonPauser.applyGPSToAllButtonIsAllowedToBeInteractable = true;
            ButtonPauser.applyCopyRightToAllButtonIsAllowedToBeInteractable = true;
            // After the flags are set back to true, a wait lets the panel apply them, and all
            // three buttons unlock.
            PlayerRun.Run("wait 0.3");
            Assert.True(Interactable("resetGpsToImageMetadata") && Interactable("applyGPSToAllButton") && Interactable("applyCopyrightToAllButton"));
        }
    }

    [Fact]
    public void AudioControlsFollowTheirPaths()
    {
        using (var run = new PlayerRun())
        {
            Two(run);
            // Play and volume controls stay greyed until a path is given, while built-in sounds
            // and the browse buttons are usable from the start.
            Assert.False(Interactable("backgroundPlayButton") || Interactable("backgroundVolumeSlider") || Interactable("voiceoverPlayButton"));
            Assert.True(Interactable("builtInSounds") && Interactable("backgroundBrowseButton") && Interactable("voiceoverBrowseButton"));
            PlayerRun.Run("type backgroundAudioPath x.mp3", "type voiceoverAudioPath y.mp3", "wait 0.3");
            Assert.True(Interactable("backgroundPlayButton") && Interactable("backgroundLoopButton") && Interactable("backgroundVolumeSlider"));
            Assert.True(Interactable("voiceoverPlayButton") && Interactable("voiceoverLoopButton") && Interactable("voiceoverVolumeSlider"));
        }
    }

    [Fact]
    public void AVideoGreysTheImageOnlyToggles()
    {
        using (var run = new PlayerRun())
        {
            // The video is located relative to this source file through CallerFile.
            string video = Path.Combine(Path.GetDirectoryName(CallerFile()), "data", "quad.mp4");
            PlayerRun.Run("drop " + run.Image("a.jpg", 40, 30), "wait 0.3", "drop " + video, "wait 1", "click Thumbnail(Clone)#2", "wait 0.3");
            // With the video shown, the three image-only toggles are greyed. Back on the image,
            // they unlock.
            Assert.False(Interactable("ambientBackgroundForLovFovToggle") || Interactable("showExifInformationToggle") || Interactable("allowMoreAliasingToggle"));
            PlayerRun.Run("click Thumbnail(Clone)#1", "wait 0.3");
            Assert.True(Interactable("ambientBackgroundForLovFovToggle") && Interactable("showExifInformationToggle") && Interactable("allowMoreAliasingToggle"));
        }
    }

    /// <summary>
    /// The caller-info attribute supplies the path of this source file when the argument is left
    /// out.
    /// </summary>
    static string CallerFile([System.Runtime.CompilerServices.CallerFilePath] string here = "") => here;

    // ---- phobias ----

    [Fact]
    public void APhobiaAreaIsDrawnOnThePreviewRedrawnAndDeleted()
    {
        using (var run = new PlayerRun())
        {
            var (a, _) = Two(run);
            PlayerRun.Run("click arachnophobiaButton", "drag rawImage 40 30", "wait 0.1");
            var area = Assert.Single(Phobias(a, "arachnophobia")).area;
            // The preview is 100x100 around its centre: the drag ends at (40, 30), 0.9 and 0.8 of its size.
            Assert.Equal((0.9f, 0.8f), (Mathf.Round(area.xMax * 100) / 100, Mathf.Round(area.yMax * 100) / 100));
            Assert.True(area.width > 0 && area.height > 0);
            Assert.Equal(1, Areas());
            PlayerRun.Run("click Thumbnail(Clone)#2");
            Assert.Equal(0, Areas());
            PlayerRun.Run("click Thumbnail(Clone)#1");
            Assert.Equal(1, Areas());
            PlayerRun.Run("click arachnophobiaXButton");
            Assert.Empty(Phobias(a, "arachnophobia"));
            Assert.Equal(0, Areas());
        }
    }

    /// <summary>
    /// With both items selected, each level change updates the one existing entry on every item:
    /// Medium then High leaves a single acrophobia entry at high.
    /// </summary>
    [Fact]
    public void PhobiaDropdownsSetTheLevelOfEverySelectedItem()
    {
        using (var run = new PlayerRun())
        {
            var (a, b) = Two(run);
            PlayerRun.Run("call ThumbnailSorter.SelectAllChildrenThumbnails", "set acrophobiaDropdown Medium", "set acrophobiaDropdown High",
                "set claustrophobiaDropdown High");
            foreach (var item in new[] { a, b })
            {
                Assert.Equal(PhobiaElement.PhobiaIntensity.high, Assert.Single(Phobias(item, "acrophobia")).intensity);
                Assert.Equal(PhobiaElement.PhobiaIntensity.high, Assert.Single(Phobias(item, "claustrophobia")).intensity);
            }
            // The selection still holds b, so Medium replaces b's level.
            PlayerRun.Run("set acrophobiaDropdown Medium");
            Assert.Equal(PhobiaElement.PhobiaIntensity.medium, Assert.Single(Phobias(b, "acrophobia")).intensity);
            // Off removes the entries, leaving neither item with any phobia.
            PlayerRun.Run("set acrophobiaDropdown Off", "set claustrophobiaDropdown Off");
            Assert.Empty(Item(a).phobiaElements.Concat(Item(b).phobiaElements));
        }
    }

    /// <summary>
    /// a gets its level from the dropdown and b gets an area by drawing. Each switch shows the
    /// shown item's own level, and b's drawn area survives the switching.
    /// </summary>
    [Fact]
    public void SwitchingItemsShowsEachItemsLevelsAndKeepsItsAreas()
    {
        using (var run = new PlayerRun())
        {
            var (a, b) = Two(run);
            PlayerRun.Run("set arachnophobiaDropdown High", "click Thumbnail(Clone)#2", "click arachnophobiaButton", "drag rawImage 40 30", "wait 0.1",
                "click Thumbnail(Clone)#1");
            Assert.Equal("High", Shown("arachnophobiaDropdown"));
            PlayerRun.Run("click Thumbnail(Clone)#2");
            // b's entry came from drawing, yet its dropdown shows Off.
            Assert.Equal("Off", Shown("arachnophobiaDropdown"));
            Assert.NotEqual(Rect.zero, Assert.Single(Phobias(b, "arachnophobia")).area);
            Assert.Equal(1, Areas());
            Assert.Equal(PhobiaElement.PhobiaIntensity.high, Assert.Single(Phobias(a, "arachnophobia")).intensity);
        }
    }

    /// <summary>
    /// A click without movement on the preview adds neither an entry nor an overlay.
    /// </summary>
    [Fact]
    public void AClickWithoutADragDrawsNoArea()
    {
        using (var run = new PlayerRun())
        {
            var (a, _) = Two(run);
            PlayerRun.Run("click cynophobiaButton", "click rawImage", "wait 0.1");
            Assert.Empty(Item(a).phobiaElements);
            Assert.Equal(0, Areas());
        }
    }

    /// <summary>
    /// Two arachnophobia areas and one cynophobia area are drawn. The X button removes only the
    /// last arachnophobia area, the one dragged to (-40, -30). The first area, ending at 0.9,
    /// remains along with the cynophobia area, leaving two overlays.
    /// </summary>
    [Fact]
    public void TheXButtonDeletesOnlyTheLastAreaOfItsType()
    {
        using (var run = new PlayerRun())
        {
            var (a, _) = Two(run);
            PlayerRun.Run("click arachnophobiaButton", "drag rawImage 40 30", "wait 0.1", "click cynophobiaButton", "drag rawImage 20 20", "wait 0.1",
                "click arachnophobiaButton", "drag rawImage -40 -30", "wait 0.1", "click arachnophobiaXButton");
            var left = Assert.Single(Phobias(a, "arachnophobia")).area;
            Assert.Equal(0.9f, Mathf.Round(left.xMax * 100) / 100);
            Assert.Single(Phobias(a, "cynophobia"));
            Assert.Equal(2, Areas());
        }
    }
}
