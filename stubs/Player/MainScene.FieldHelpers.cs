// The property panel's helpers in the main scene: the effect colour with the colour picker pop-up (area, bar, swatch,
// eyedropper), the GPS copy/paste and map buttons, Tab navigation, lower-case e-mail addresses, the name validator,
// the autoswitch corrector, the slider label, toggles, menus and scrolling helpers, with the links, sizes and states
// the fill rule cannot know.
using System.Linq;
using ColorPickerUtil;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void FieldHelpers(SceneBuilder scene)
    {
        EffectColour(scene);

        // GPS: the paste manager works on the panel's fields; its buttons call it, the map button the launcher (on the
        // object the online part gives it).
        var gps = scene.Get<GPSPasteManager>();
        (gps.latitudeInputField, gps.longitudeInputField) = (Field(scene, "LatitudeInputField"), Field(scene, "LongitudeInputField"));
        OnClick(scene, "UI/copyButton", gps.OnCopyButtonClicked);
        OnClick(scene, "UI/pasteButton", gps.OnPasteButtonClicked);
        OnClick(scene, "UI/openInBrowser", scene.Add("Online", typeof(ExternalProgramLauncher)).GetComponent<ExternalProgramLauncher>().OpenGpsInBrowser);
        // These buttons let go of the selection once used: ResetButtonSelection's handlers on the events they name.
        foreach (var name in new[] { "UI/copyButton", "UI/pasteButton", "UI/openInBrowser" })
        {
            var reset = scene.Add(name, typeof(ResetButtonSelection)).GetComponent<ResetButtonSelection>();
            reset.transform.position = new Vector3(1700, 400); // on the panel, right of the preview
            foreach (var (id, handler) in new (EventTriggerType, UnityAction<BaseEventData>)[] {
                (EventTriggerType.Submit, reset.OnSubmitClearAfterFrame), (EventTriggerType.PointerEnter, reset.OnPointerEnterWaitClear),
                (EventTriggerType.BeginDrag, reset.OnBeginDragWaitClear), (EventTriggerType.PointerExit, reset.OnPointerExitClearNow),
                (EventTriggerType.PointerUp, reset.OnPointerUpClearNow), (EventTriggerType.Deselect, reset.OnDeselectClearNow),
                (EventTriggerType.EndDrag, reset.OnDragEndClearNow), (EventTriggerType.Drop, reset.OnDropClearNow),
                (EventTriggerType.PointerClick, reset.OnPointerClickClearNow) })
                Trigger(reset.gameObject, id, handler);
        }
        // The start-rotation marker is a thin line on the preview.
        ((RectTransform)scene.Add("UI/startRotationLine").transform).sizeDelta = new Vector2(2, 100);

        // The panel's text fields in Tab order and its dropdowns; item names become file names.
        var navigation = scene.Get<InputFieldNavigation>();
        navigation.inputFields = new[] { "nameInputField", "descriptionInputField", "imageAutoswitchInputField", "panoramaHorizontalDegreesInputField",
            "minimumAge", "copyrightInputField", "LatitudeInputField", "LongitudeInputField", "altitudeInputField" }.Select(n => Field(scene, n)).ToArray();
        navigation.dropdowns = new[] { "imageFormatDropdown", "sfxDropdown", "builtInSounds", "acrophobiaDropdown", "arachnophobiaDropdown", "carnophobiaDropdown",
            "claustrophobiaDropdown", "cynophobiaDropdown", "entomophobiaDropdown", "hematophobiaDropdown" }.Select(n => scene.Add("UI/" + n, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>()).ToArray();
        // E-mail addresses are kept in lower case once typed.
        foreach (var email in new[] { "emailInputField", "sendGalleryEmailInputField", "inputFieldEmail" }.Select(n => Field(scene, n)))
            email.onEndEdit.AddListener(_ => navigation.ChangeTextToLowerCase(email));
        // While one of the panel's sliders is pressed, the arrow keys stay with it; released or deselected, they are free.
        navigation.sliders = new[] { "startRotationSlider", "cinemaWallSlider", "backgroundVolumeSlider", "backgroundTimelineSlider", "voiceoverVolumeSlider",
            "voiceoverTimelineSlider" }.Select(n => scene.Add("UI/" + n, typeof(Slider)).GetComponent<Slider>()).ToArray();
        foreach (var slider in navigation.sliders)
        {
            Trigger(slider.gameObject, EventTriggerType.PointerDown, _ => navigation.SelectSlider(slider));
            Trigger(slider.gameObject, EventTriggerType.PointerUp, _ => navigation.DisableSlider());
            Trigger(slider.gameObject, EventTriggerType.Deselect, _ => navigation.DisableSlider());
        }
        var itemName = Field(scene, "nameInputField");
        (itemName.characterValidation, itemName.inputValidator) = (TMP_InputField.CharacterValidation.CustomValidator, ScriptableObject.CreateInstance<FileNameInputValidator>());
        // Autoswitch seconds: 0 (off) or 3 s and more, as the sidecar loader accepts them.
        var corrector = scene.Add("UI/imageAutoswitchInputField", typeof(TMP_InputField), typeof(InputFieldCorrector)).GetComponent<InputFieldCorrector>();
        (corrector.minumumValue, corrector.specialValue) = (3, 0);
        Field(scene, "imageAutoswitchInputField").onValueChanged.AddListener(_ => corrector.CorrectField());
        // The wall offset's label shows its slider's value.
        scene.Add("UI/sliderValue", typeof(TextMeshProUGUI), typeof(ShowSliderValue)).GetComponent<ShowSliderValue>().slider = scene.Add("UI/cinemaWallSlider", typeof(Slider)).GetComponent<Slider>();

        // The gallery password starts hidden; the button of the current state is shown and switches to the other.
        var password = scene.Get<PasswordToggle>();
        password.inputField = Field(scene, "passwordInputField");
        password.inputField.contentType = TMP_InputField.ContentType.Password;
        OnClick(scene, "UI/showButton", password.HidePassword).SetActive(false);
        OnClick(scene, "UI/hideButton", password.ShowPassword);

        // The gallery's thumbnail rows: one shown, two more to add.
        var thumbnails = scene.Get<GalleryPropertiesThumbnailManager>();
        scene.Add("UI/Input2").SetActive(false);
        scene.Add("UI/Input3").SetActive(false);
        OnClick(scene, "UI/buttonPlus", thumbnails.PlusButtonPressed);
        OnClick(scene, "UI/buttonMinus", thumbnails.MinusButtonPressed).GetComponent<Button>().interactable = false;

        // A collapsible section of the right side: its button turns the arrow and shows or hides the content.
        var rightSide = scene.Add("UI/rightSideToggleButton", typeof(Image), typeof(Button), typeof(RightSideToggleButtons));
        OnClick(scene, "UI/rightSideToggleButton", rightSide.GetComponent<RightSideToggleButtons>().ToggleMenu);

        // The expandable File menu: a button above its panel, which waits hidden; a click elsewhere closes it.
        scene.Add("Main Camera", typeof(Camera));
        var menu = scene.Add("UI/fileMenuButton", typeof(Image), typeof(Button), typeof(ExpandableMenu));
        OnClick(scene, "UI/fileMenuButton", menu.GetComponent<ExpandableMenu>().ToggleFileMenu).transform.position = new Vector3(60, 1060);
        var panel = scene.Add("UI/fileMenuPanel", typeof(Image));
        (panel.transform.position, ((RectTransform)panel.transform).sizeDelta) = (new Vector3(110, 900), new Vector2(200, 200));
        panel.SetActive(false);

        // A horizontal strip that scrolls by itself (its scrollbar starts at 1, the start); the wheel switches the timeline
        // thumbnails' event triggers off.
        var strip = scene.Add("UI/autoScrollRect", typeof(ScrollRect), typeof(AutoScroll)).GetComponent<ScrollRect>();
        strip.horizontalScrollbar = scene.Add("UI/autoScrollRect/Scrollbar Horizontal", typeof(Scrollbar)).GetComponent<Scrollbar>();
        strip.horizontalScrollbar.value = 1;
        scene.Add("UI/Timeline", typeof(ScrollbarController));
    }

    /// <summary>
    /// The effect colour opens the colour picker (in the middle of the window) on its colour; the panel's eyedropper
    /// button opens it sampling the screen. The picker's area and bar draw on their RawImage and move a small indicator
    /// from an origin at their bottom-left and bottom edge, where the pack anchors them; a mode dropdown, a swatch,
    /// an eyedropper, OK and Cancel.
    /// </summary>
    static void EffectColour(SceneBuilder scene)
    {
        var button = scene.Add("UI/environmentEffectColor", typeof(Image), typeof(ColorPickingButton)).GetComponent<ColorPickingButton>();
        button.targetGraphic = button.GetComponent<Image>();
        var picker = scene.Add("UI/ColorPicker", typeof(ColorPicker)).GetComponent<ColorPicker>();
        picker.transform.position = new Vector3(960, 540);
        picker.pickArea = scene.Add("UI/ColorPicker/PickArea", typeof(RawImage), typeof(PickArea)).GetComponent<PickArea>();
        picker.pickBar = scene.Add("UI/ColorPicker/PickBar", typeof(RawImage), typeof(PickBar)).GetComponent<PickBar>();
        Link(picker.pickArea, "indicator", Indicator(scene, "UI/ColorPicker/PickArea", -50));
        Link(picker.pickArea, "indicatorImage", scene.Add("UI/ColorPicker/PickArea/Origin/Indicator").GetComponent<Image>());
        Link(picker.pickBar, "indicator", Indicator(scene, "UI/ColorPicker/PickBar", 0));
        picker.colorPreview = scene.Add("UI/ColorPicker/Preview", typeof(Image)).GetComponent<Image>();
        UnityAction open = () => { picker.gameObject.SetActive(true); button.OnColorPickerOpen(); };
        OnClick(scene, "UI/colorPicker", open);
        OnClick(scene, "UI/ColorPicker/OK", picker.EndPick);
        OnClick(scene, "UI/ColorPicker/Cancel", picker.Cancel);
        var modes = scene.Add("UI/ColorPicker/Mode", typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        modes.AddOptions(System.Enum.GetNames(typeof(ColorPicker.ColorMode)).ToList());
        modes.onValueChanged.AddListener(picker.SetMode);

        var swatch = scene.Add("UI/ColorPicker/Swatch", typeof(ColorSwatch)).GetComponent<ColorSwatch>();
        var holder = scene.Add("UI/ColorPicker/Swatch/Colors", typeof(GridLayoutGroup));
        for (int i = 1; i <= 8; i++)
        {
            var swatchButton = scene.Add("UI/ColorPicker/Swatch/Colors/Color " + i, typeof(Image), typeof(Button), typeof(ColorSwatchButton));
            swatchButton.GetComponent<Button>().targetGraphic = swatchButton.GetComponent<Image>();
        }
        Link(swatch, "buttonHolder", holder.transform);
        Link(swatch, "indicator", scene.Add("UI/ColorPicker/Swatch/Indicator", typeof(Image)).transform);
        swatch.sourceGraphic = swatch.targetGraphic = picker.colorPreview;
        (swatch.onPickColor = new ColorPickerColorEvent()).AddListener(c => picker.Color = c);
        OnClick(scene, "UI/ColorPicker/Swatch/Add", swatch.AddColor);
        OnClick(scene, "UI/ColorPicker/Swatch/Remove", swatch.RemoveColor);

        var dropper = scene.Add("UI/ColorPicker/Eyedropper", typeof(Image), typeof(Button), typeof(Eyedropper)).GetComponent<Eyedropper>();
        Link(dropper, "blocker", scene.Add("UI/ColorPicker/Eyedropper/Blocker", typeof(Image)).transform);
        dropper.transform.Find("Blocker").gameObject.SetActive(false);
        dropper.preview = scene.Add("UI/ColorPicker/Eyedropper/Preview", typeof(RawImage), typeof(EyedropperPreview)).GetComponent<EyedropperPreview>();
        dropper.preview.image = dropper.preview.GetComponent<RawImage>();
        dropper.targetGraphic = picker.colorPreview;
        (dropper.onEndSampling = new ColorPickerColorEvent()).AddListener(c => picker.Color = c);
        OnClick(scene, "UI/ColorPicker/Eyedropper", dropper.StartSampling);
        OnClick(scene, "UI/eyeDropper", () => { open(); dropper.StartSampling(); });
        picker.gameObject.SetActive(false);
    }

    /// <summary>A widget's 10-wide indicator on an origin at its bottom edge (100 high), x from its centre.</summary>
    static RectTransform Indicator(SceneBuilder scene, string widget, float x)
    {
        scene.Add(widget + "/Origin").transform.localPosition = new Vector3(x, -50);
        var indicator = (RectTransform)scene.Add(widget + "/Origin/Indicator", typeof(Image)).transform;
        indicator.sizeDelta = new Vector2(10, 10);
        return indicator;
    }

    static TMP_InputField Field(SceneBuilder scene, string name) => scene.Add("UI/" + name, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
}
