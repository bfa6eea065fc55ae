/*
 * Drives the main scene through PlayerRun command scripts (click, type, drag, set, key, hover,
 * scroll, wait) and then asserts on UI objects found by path and on the ImageDrariTec items under
 * UI/timelineContent. Most tests start from Two(), which imports two generated images, and each
 * test disposes its run through using. The first tests follow whole interactions: the colour
 * picker, the rotation marker, GPS copy and paste, Tab order, toggles, menus and auto-scrolling.
 * The later tests check the rules underneath: swatch and eyedropper, paste validation, colour
 * conversions, the file name validator and the autoswitch corrector. State is read right after the
 * commands, so the waits in the scripts are what let timed updates happen first.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The panel's field helpers through the main scene: the effect colour through the colour picker, the
/// start-rotation marker, GPS through the clipboard to the map, Tab navigation and the field, toggle, menu and
/// scrolling helpers; then the rules they rest on.
/// </summary>
public class FieldTests
{
    /// <summary>
    /// The tests index this array so that element 0 is the item shown after the import and element
    /// 1 is the second image.
    /// </summary>
    static ImageDrariTec[] Items() => Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>();
    static bool Active(string path) => Engine.FindByPath(path).activeSelf;
    /// <summary>
    /// The paste test reads this flag after each clipboard change, because the button's
    /// interactable state is where clipboard acceptance shows.
    /// </summary>
    static bool Interactable(string path) => PlayerRun.Ui<Selectable>(path).interactable;
    static string Title() => PlayerRun.Ui<TextMeshProUGUI>("UI/titleTextMesh").text;
    /// <summary>
    /// This is null when nothing is selected; the null-conditional lets the tests that expect no
    /// selection compare against null instead of throwing.
    /// </summary>
    static string Selected() => EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>The program with two imported images, the first one shown.</summary>
    static PlayerRun Two()
    {
        var run = new PlayerRun();
        // Both images are written by run.Image with their pixel sizes and dropped in a single
        // command. The 0.3 s wait lets the import finish before anything reads Items().
        PlayerRun.Run("drop " + run.Image("a.jpg", 40, 30) + " " + run.Image("b.jpg", 20, 20), "wait 0.3");
        return run;
    }

    // ---- the effect colour ----

    [Fact]
    public void APickedEffectColourGoesIntoTheSelectedItemsAndCancelLeavesIt()
    {
        using (Two())
        {
            PlayerRun.Run("call ThumbnailSorter.SelectAllChildrenThumbnails", "set sfxDropdown Underwater", "click colorPicker",
                "drag ColorPicker/PickArea 30 -20", "drag ColorPicker/PickBar 0 -30", "click ColorPicker/OK");
            // The picker opens in HSV with hue on the bar: its middle plus 30 and -20 in the 100x100 area is saturation
            // 0.8 and value 0.3, the bar's middle minus 30 is hue 0.2 (72°).
            var picked = new Color(0.252f, 0.3f, 0.06f);
            // Traced through HSV to RGB at hue 72°, saturation 0.8 and value 0.3. Green is the
            // largest channel at 0.3, and blue is 0.3 × (1 − 0.8) = 0.06. Red is 0.3 × (1 − 0.8 ×
            // 0.2) = 0.252, where 0.2 = (72 − 60) / 60.
            Assert.All(Items(), item => Assert.True(item.imageEnvironmentEffectColor == picked));
            Assert.False(Active("UI/ColorPicker"));
            // The drag changes the colour inside the open picker, so Cancel has to throw away a
            // change that was actually made.
            PlayerRun.Run("click colorPicker", "drag ColorPicker/PickArea -40 40", "click ColorPicker/Cancel");
            Assert.All(Items(), item => Assert.True(item.imageEnvironmentEffectColor == picked));
            // The panel's colour image still shows the OK'd colour, so Cancel touched neither the
            // items nor the panel.
            Assert.True(PlayerRun.Ui<Image>("UI/environmentEffectColor").color == picked);
        }
    }

    // ---- start-rotation marker, GPS copy/paste, the map ----

    [Fact]
    public void TheRotationMarkerFollowsTheSliderAndAPositionGoesThroughTheClipboardToTheMap()
    {
        using (Two())
        {
            // The format is set before the slider, and the value text is written with two decimals
            // and a degree sign.
            PlayerRun.Run("set imageFormatDropdown \"VR360 mono equirect.\"", "set startRotationSlider 90");
            Assert.Equal("90.00°", PlayerRun.Ui<TextMeshProUGUI>("UI/startRotationValue").text);
            // The 2-wide marker runs from -49 to 49 over the 100-wide preview; 90° is three quarters along.
            Assert.Equal((true, 24.5f), (Active("UI/startRotationLine"), Engine.FindByPath("UI/startRotationLine").transform.localPosition.x));
            PlayerRun.Run("click startRotationValue");
            // Clicking the value text hides the marker, so the marker shows only while the slider
            // is being used.
            Assert.False(Active("UI/startRotationLine"));
            // While the slider is dragged an arrow key stays with it; released, the arrows move through the items again.
            PlayerRun.Run("key RightArrow", "drag startRotationSlider 40 0", "wait 0.05");
            // The 0.05 s waits give the key handling a frame before
            // LocalGallery.currentImageDrariTec is read.
            Assert.Same(Items()[0], LocalGallery.currentImageDrariTec);
            PlayerRun.Run("key RightArrow", "wait 0.05");
            Assert.Same(Items()[1], LocalGallery.currentImageDrariTec);
            // Reselecting the first thumbnail with a 0.6 s wait puts the typed GPS values into the
            // first item.
            PlayerRun.Run("click Thumbnail(Clone)#1", "wait 0.6");

            PlayerRun.Run("type LatitudeInputField 51.328068", "type LongitudeInputField -12.341914", "click copyButton");
            // The copy joins latitude and longitude with a comma and no space, keeping the typed
            // digits.
            Assert.Equal("51.328068,-12.341914", GUIUtility.systemCopyBuffer);
            PlayerRun.Run("click Thumbnail(Clone)#2", "wait 0.6", "click pasteButton");
            // The paste into the second item stores longitude first with altitude 0. Vector3's ==
            // compares approximately, so float rounding of the six typed decimals passes.
            Assert.True(Items()[1].gpsLongLatAltitude == new Vector3(-12.34191f, 51.32807f, 0));
            // The printed line gives latitude then longitude, each as a hemisphere letter followed
            // by the absolute value with six decimals. The value is taken from the stored float,
            // so a negative longitude becomes W and the last digits differ from the typed ones.
            Assert.Contains("OpenURL: https://www.google.com/maps?q=N51.328070,W12.341910", PlayerRun.Printed("wait 0.3", "click openInBrowser"));
            // Copy and paste on the same item with a southern latitude and an eastern longitude,
            // which exercises the other two letters.
            PlayerRun.Run("type LatitudeInputField -33.856784", "type LongitudeInputField 151.215297", "click copyButton", "click pasteButton");
            Assert.Contains("OpenURL: https://www.google.com/maps?q=S33.856780,E151.215300", PlayerRun.Printed("wait 0.3", "click openInBrowser"));
        }
    }

    // ---- field helpers ----

    [Fact]
    public void TabMovesThroughTheEditableFieldsAndAnEditMarksTheProjectUnsaved()
    {
        using (var run = Two())
        {
            // The choose command answers the save dialog with a path, so the project gets the file
            // name "trip" before the name field is clicked and Tab is pressed.
            PlayerRun.Run("call ProjectManager.SaveProject", "choose " + Path.Combine(run.DataPath, "trip"), "wait 0.3", "click UI/nameInputField", "key Tab");
            // Tab must also focus the TMP field, not just select its object, so typing would go
            // straight into the description.
            Assert.Equal(("descriptionInputField", true), (Selected(), PlayerRun.Ui<TMP_InputField>("UI/descriptionInputField").isFocused));
            // The title shows the saved name with the extension and a trailing asterisk after the
            // click and Tab.
            Assert.Equal("trip.immerGallery*", Title());
            // The panorama degrees are greyed for this format, so Tab passes over them.
            PlayerRun.Run("key Tab", "key Tab");
            Assert.Equal("minimumAge", Selected());
            // Shift with Tab walks the order backwards, and from the name field that lands on the
            // altitude field.
            PlayerRun.Run("click UI/nameInputField", "key Tab shift");
            Assert.Equal("altitudeInputField", Selected());
        }
    }

    [Fact]
    public void TheNameFieldTakesOnlyFileNameCharactersAnEmailGoesLowerCaseAndTheWallOffsetShowsItsValue()
    {
        using (Two())
        {
            // The colon and slash are dropped from the typed name, the email is lower-cased as
            // typed, and the wall offset 1.25 is shown with one decimal as 1.3.
            PlayerRun.Run("type UI/nameInputField \"Dawn: 5/6\"", "set imageFormatDropdown \"Regular 2D\"", "set cinemaWallSlider 1.25", "type inputFieldEmail Ann@Example.COM");
            Assert.Equal("Dawn 56", Items()[0].imageName);
            Assert.Equal("ann@example.com", PlayerRun.Ui<TMP_InputField>("UI/inputFieldEmail").text);
            Assert.Equal("1.3", PlayerRun.Ui<TextMeshProUGUI>("UI/sliderValue").text);
        }
    }

    [Fact]
    public void PasswordSectionRowsAndFileMenuShowAndHide()
    {
        using (new PlayerRun())
        {
            // This reads the displayed text inside the input field, which holds the mask
            // characters rather than the stored value.
            string Shown() => PlayerRun.Ui<TextMeshProUGUI>("UI/passwordInputField/Text Area/Text").text;
            PlayerRun.Run("type passwordInputField secret");
            // Six typed characters show as six asterisks, and the show button starts hidden.
            Assert.Equal(("******", false), (Shown(), Active("UI/showButton")));
            PlayerRun.Run("click hideButton");
            // Clicking hideButton reveals the plain text and swaps which of the two buttons is
            // visible; showButton then masks the text again.
            Assert.Equal(("secret", true, false), (Shown(), Active("UI/showButton"), Active("UI/hideButton")));
            PlayerRun.Run("click showButton");
            Assert.Equal("******", Shown());

            Assert.False(Active("UI/content"));
            PlayerRun.Run("click rightSideToggleButton");
            // The right-side content starts hidden, and the toggle shows it and turns the arrow
            // image to 270° about z.
            Assert.Equal((true, 270f), (Active("UI/content"), Engine.FindByPath("UI/arrowImage").transform.localEulerAngles.z));

            PlayerRun.Run("click buttonPlus", "click buttonPlus");
            // After two clicks the third row shows, the plus button is disabled and the height is
            // 120. After two minus clicks only the first row is left at 40, and the minus button
            // is disabled.
            Assert.Equal((true, false, 120f), (Active("UI/Input3"), Interactable("UI/buttonPlus"), PlayerRun.Ui<LayoutElement>("UI/layoutElement").preferredHeight));
            PlayerRun.Run("click buttonMinus", "click buttonMinus");
            Assert.Equal((false, false, 40f), (Active("UI/Input2"), Interactable("UI/buttonMinus"), PlayerRun.Ui<LayoutElement>("UI/layoutElement").preferredHeight));

            PlayerRun.Run("click fileMenuButton", "click fileMenuPanel");
            // Clicking inside the open panel does not close it.
            Assert.True(Active("UI/fileMenuPanel"));
            PlayerRun.Run("click timelineContent", "wait 0.05");
            Assert.False(Active("UI/fileMenuPanel"));
            // A click elsewhere closes the panel one short wait later, and no GlobalClickListener
            // is left on the main camera afterwards.
            Assert.Null(Camera.main.GetComponent<GlobalClickListener>());
        }
    }

    [Fact]
    public void ButtonsLetGoOfTheSelectionAStripScrollsByItselfAndTheWheelPausesThumbnailTriggers()
    {
        using (Two())
        {
            // A clicked button stays selected unless it lets go of the selection.
            PlayerRun.Run("click buttonPlus");
            Assert.Equal("buttonPlus", Selected());
            // The latitude is typed so the copy button has a value to copy; its click leaves
            // nothing selected.
            PlayerRun.Run("type LatitudeInputField 10", "click copyButton");
            Assert.Null(Selected());
            // Hovering the copy button is enough to clear a selection that another button kept.
            PlayerRun.Run("click buttonPlus", "hover copyButton", "wait 0.05");
            Assert.Null(Selected());

            // The strip waits 3 s at its start (scrollbar 1), then scrolls 1 a second; a drag starts the wait anew.
            var bar = PlayerRun.Ui<ScrollRect>("UI/autoScrollRect").horizontalScrollbar;
            // The drag restarts the 3 s wait, so after 2.5 s the bar is still at its start value
            // of 1.
            PlayerRun.Run("drag autoScrollRect -20 0", "wait 2.5");
            Assert.Equal(1f, bar.value);
            PlayerRun.Run("wait 1");
            // One more second passes the 3 s mark, and the range only checks that the bar has
            // moved off both ends without pinning a frame-dependent value.
            Assert.InRange(bar.value, 0.05f, 0.95f);

            var triggers = Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<EventTrigger>();
            // Each of the two thumbnails carries one EventTrigger.
            Assert.Equal(2, triggers.Length);
            PlayerRun.Run("scroll 1");
            Assert.All(triggers, t => Assert.False(t.enabled));
            PlayerRun.Run("wait 0");
            // A wheel scroll disables every trigger, and they are enabled again after a
            // zero-length wait.
            Assert.All(triggers, t => Assert.True(t.enabled));
        }
    }

    // ---- the rules ----

    [Fact]
    public void TheSwatchKeepsColoursAndTheEyedropperTakesTheScreensColourOrGoesBack()
    {
        using (Two())
        {
            Color Preview() => PlayerRun.Ui<Image>("UI/ColorPicker/Preview").color;
            Color Swatch(int i) => PlayerRun.Ui<Image>("UI/ColorPicker/Swatch/Colors/Color " + i).color;
            bool Shown(int i) => Active("UI/ColorPicker/Swatch/Colors/Color " + i);
            // In RGB_R the bar holds red: from white, its middle is (0.5, 1, 1); dragged 20 down, (0.3, 1, 1).
            PlayerRun.Run("set sfxDropdown Underwater", "click colorPicker", "set ColorPicker/Mode RGB_R", "click ColorPicker/PickBar",
                "click ColorPicker/Swatch/Add", "drag ColorPicker/PickBar 0 -20", "click ColorPicker/Swatch/Add");
            // Only filled slots are shown, so slot 3 is hidden after two adds. On the red bar, its
            // middle gives 0.5 and each unit down lowers red by 0.01: 20 down is 0.3 and 40 down
            // is 0.1.
            Assert.True(Swatch(1) == new Color(0.5f, 1, 1) && Swatch(2) == new Color(0.3f, 1, 1) && !Shown(3));
            // Add overwrites a picked colour; Remove takes the picked one out and moves the later ones up.
            PlayerRun.Run("click \"ColorPicker/Swatch/Colors/Color 1\"", "drag ColorPicker/PickBar 0 -40", "click ColorPicker/Swatch/Add");
            // Picking slot 1 and then adding replaces it with 0.1 instead of appending, so slot 3
            // stays hidden.
            Assert.True(Swatch(1) == new Color(0.1f, 1, 1) && !Shown(3));
            PlayerRun.Run("click \"ColorPicker/Swatch/Colors/Color 1\"", "click ColorPicker/Swatch/Remove");
            // Removing slot 1 moves 0.3 up from slot 2, and slot 2 disappears.
            Assert.True(Swatch(1) == new Color(0.3f, 1, 1) && !Shown(2));

            // Escape gives back the colour from before sampling; a click takes the screen's (black: nothing is drawn here).
            PlayerRun.Run("click ColorPicker/Eyedropper", "hover ColorPicker", "wait 0.05", "key Escape");
            // Escape restores the colour held before sampling, which is the 0.1 red picked last.
            Assert.True(Preview() == new Color(0.1f, 1, 1));
            PlayerRun.Run("click ColorPicker/Eyedropper", "hover ColorPicker", "wait 0.05", "click ColorPicker", "click ColorPicker/OK");
            // OK after a sampling click writes black into the current item.
            Assert.True(LocalGallery.currentImageDrariTec.imageEnvironmentEffectColor == Color.black);
        }
    }

    [Fact]
    public void PastingTakesTwoNumbersNotBothZeroAndNoLongerThan48Characters()
    {
        using (Two())
        {
            // Each pair is the clipboard text and whether paste is allowed. "1," with 46 fives is
            // 48 characters and passes; with 47 it is 49 and fails. A space also separates the two
            // numbers.
            foreach (var (copied, pastable) in new[] { ("12.5,3.4", true), ("12.5, 3.4", true), ("0,0", false), ("12.5", false), ("1,2,3", false),
                ("1," + new string('5', 46), true), ("1," + new string('5', 47), false), ("12.5 3.4", true) })
            {
                GUIUtility.systemCopyBuffer = copied;
                Application.SetFocus(true); // back from the application the text was copied in
                // The copied text is part of the compared tuple, so a failure message names the
                // case that failed.
                Assert.Equal((copied, pastable), (copied, Interactable("UI/pasteButton")));
            }
            PlayerRun.Run("click pasteButton");
            // The last case is still in the clipboard, and the paste splits it at the space into
            // latitude and longitude.
            Assert.Equal(("12.5", "3.4"), (PlayerRun.Ui<TMP_InputField>("UI/LatitudeInputField").text, PlayerRun.Ui<TMP_InputField>("UI/LongitudeInputField").text));
        }
    }

    [Fact]
    public void HsvAndLabConversionsRoundTrip()
    {
        // The fixed seed makes the 1000 colours the same on every run.
        var random = new System.Random(7);
        for (int i = 0; i < 1000; i++)
        {
            var c = new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
            foreach (var back in new[] { new HsvColor(c).ToRgb(), new LabColor(c).ToRgb() })
                Assert.True(Math.Abs(back.r - c.r) < 1e-4 && Math.Abs(back.g - c.g) < 1e-4 && Math.Abs(back.b - c.b) < 1e-4, c + " came back as " + back);
        }
        var magenta = new HsvColor(new Color(1, 0, 0.5f));
        // For (1, 0, 0.5) the maximum and value are 1 and the minimum is 0, so saturation is 1.
        // The hue is 60 × (0 − 0.5) = −30, which wraps to 330.
        Assert.Equal((330f, 1f, 1f), (magenta.Hue, magenta.Saturation, magenta.Value));
        // A hue of 360 wraps to 0 and gives pure red.
        Assert.True(new HsvColor(360, 1, 1).ToRgb() == Color.red);
        // sRGB red in CIE Lab (D65): L 53.24, a 80.09, b 67.20.
        var red = new LabColor(Color.red);
        // Rounding to two decimals compares against the published Lab values without depending on
        // float noise.
        Assert.Equal((53.24f, 80.09f, 67.2f), ((float)Math.Round(red.Lightness, 2), (float)Math.Round(red.GreenRed, 2), (float)Math.Round(red.BlueYellow, 2)));
    }

    [Fact]
    public void TheNameValidatorRejectsWhatWindowsForbidsInFileNames()
    {
        var validator = ScriptableObject.CreateInstance<FileNameInputValidator>();
        foreach (char c in "<>:\"/\\|?*\t")
        {
            string text = "ab";
            int pos = 1;
            Assert.Equal('\0', validator.Validate(ref text, ref pos, c));
            // Every forbidden character returns '\0' and leaves both the text and the caret
            // unchanged.
            Assert.Equal(("ab", 1), (text, pos));
        }
        string name = "ab";
        int caret = 1;
        Assert.Equal('.', validator.Validate(ref name, ref caret, '.'));
        // An allowed character is inserted at the caret, so '.' at 1 gives "a.b" and the caret
        // moves to 2.
        Assert.Equal(("a.b", 2), (name, caret));
    }

    [Fact]
    public void TheCorrectorKeepsTheSpecialValueAndClampsTheRest()
    {
        using (new PlayerRun())
        {
            string Corrected(string typed)
            {
                PlayerRun.Run("type imageAutoswitchInputField " + typed);
                // Each call types into the field and reads back the text after the field has
                // corrected it.
                return PlayerRun.Ui<TMP_InputField>("UI/imageAutoswitchInputField").text;
            }
            // Autoswitch: 0 (off) is kept below the minimum of 3 s; the maximum is 180 s.
            Assert.Equal(new[] { "0", "3", "3", "42.5", "180" }, new[] { "0", "-2", "2.9", "42.5", "999" }.Select(Corrected));
        }
    }
}
