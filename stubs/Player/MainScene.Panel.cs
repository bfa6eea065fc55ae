// The property panel's part of the main scene: the dropdown options and slider ranges GrayOutButtons reads, the
// start-rotation label its slider writes, the phobia area template on the preview, the phobia area buttons and the
// info buttons' tooltips.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void Panel(SceneBuilder scene)
    {
        // Option texts as GrayOutButtons' name mappings compare them (the two spaces in "T/B  fisheye" included).
        var format = PanelDropdown(scene, "imageFormatDropdown", "Automatic", "Regular 2D", "VR180 Stereo L/R equirect.", "VR360 mono equirect.",
            "VR180 mono equirect.", "VR180 mono fisheye", "VR180 stereo T/B equirect.", "VR180 stereo L/R fisheye",
            "VR180 stereo T/B  fisheye", "VR180 stereo from .vr.jpg", "VR180 stereo L/R Canon 5.2mm lens", "VR360 mono L/R fisheye",
            "VR360 mono T/B fisheye", "VR360 stereo L/R equirect.", "VR360 stereo T/B equirect.", "VR360 stereo from .vr.jpg",
            "Regular 3D L/R", "Regular 3D half L/R", "Regular 3D T/B", "Regular 3D half T/B", "Regular 3D red/blue anaglyph",
            "Cylindrical 2D Panorama", "Cylindrical 3D Panorama L/R", "Cylindrical 3D Panorama half L/R",
            "Cylindrical 3D Panorama T/B", "Cylindrical 3D Panorama half T/B");
        // The effects ImageDrariTec.SetImageEnvironment knows, named as ClumsyNameChangerForSFX maps them.
        var sfx = PanelDropdown(scene, "sfxDropdown", "None", "Rain", "Meadow", "Meadow no Butterflies", "Snow", "Underwater", "Halloween",
            "Leaves", "Xmas", "St. Patrick's Day", "Hot Air Balloons", "Hot Air Balloons & Birds", "Hot Air Balloons & Ego",
            "Hot Air Balloons & Birds & Ego", "Birds", "Easter", "Egypt", "Underwater no Animals", "Hot Air Balloons only Ego");
        PanelDropdown(scene, "builtInSounds", "None", "Rain");
        PanelDropdown(scene, "acrophobiaDropdown", "Off", "Medium", "High");
        foreach (var fear in new[] { "arachnophobia", "carnophobia", "claustrophobia", "cynophobia", "entomophobia", "hematophobia" })
            PanelDropdown(scene, fear + "Dropdown", "Off", "High");

        // The scene's bindings: the chosen format is applied to the current item, the chosen effect unlocks the colour
        // controls, the reset button restores the file's GPS.
        var panel = scene.Get<GrayOutButtons>();
        sfx.onValueChanged.AddListener(panel.SpecialEffectsDisableButton);
        format.onValueChanged.AddListener(panel.ImageFormatSelection);
        OnClick(scene, "UI/resetGpsToImageMetadata", panel.ResetGpsToImageMetadata);

        // The info buttons beside the format and effect lists show their own tooltip while hovered.
        foreach (var (info, tip) in new[] { ("imageFormatInfo", "How the picture or video is laid out: 2D, 3D, VR180 or VR360, mono or stereo."),
            ("sfxInfo", "An effect shown over the item in the headset, with its colour.") })
        {
            var hover = scene.Add("UI/" + info, typeof(Image), typeof(InfoHoverButtons)).GetComponent<InfoHoverButtons>();
            hover.hoverPanel = scene.Add("UI/" + info + "/Tooltip", typeof(TextMeshProUGUI));
            hover.hoverPanel.GetComponent<TextMeshProUGUI>().text = tip;
        }

        // Slider ranges: the start rotation in degrees, the wall offset as the sidecar loader accepts it.
        var rotation = scene.Add("UI/startRotationSlider", typeof(Slider), typeof(StartRotationLine));
        rotation.GetComponent<Slider>().minValue = -180;
        rotation.GetComponent<Slider>().maxValue = 180;
        var wall = scene.Add("UI/cinemaWallSlider", typeof(Slider)).GetComponent<Slider>();
        wall.minValue = -3.5f;
        wall.maxValue = 4.5f;
        // The slider shows its value in the label GrayOutButtons reads back, and moves the marker line.
        rotation.GetComponent<StartRotationLine>().degreesText = scene.Add("UI/startRotationValue", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        rotation.GetComponent<StartRotationLine>().lineMarker = scene.Add("UI/startRotationLine");

        // The phobia area template waits, unseen, on the preview; each type has a draw button and an X (delete) button.
        var template = scene.Add("UI/rawImage/PhobiaRect", typeof(PhobiaRect)).GetComponent<PhobiaRect>();
        template.GetComponent<Image>().enabled = false;
        (template.arachnophobiaColor, template.carnophobiaColor, template.entomophobiaColor, template.cynophobiaColor, template.hematophobiaColor) =
            (new Color(1, 0, 0, 0.5f), new Color(1, 0.5f, 0, 0.5f), new Color(0, 1, 0, 0.5f), new Color(0, 0, 1, 0.5f), new Color(1, 0, 1, 0.5f));
        foreach (var type in new[] { PhobiaRect.PhobiaType.Arachnophobia, PhobiaRect.PhobiaType.Carnophobia, PhobiaRect.PhobiaType.Entomophobia, PhobiaRect.PhobiaType.Cynophobia, PhobiaRect.PhobiaType.Hematophobia })
            foreach (var x in new[] { false, true })
            {
                var button = scene.Add("UI/" + type.ToString().ToLower() + (x ? "XButton" : "Button"), typeof(Button), typeof(PhobiaButtonColorChanger));
                var changer = button.GetComponent<PhobiaButtonColorChanger>();
                (changer.phobiaType, changer.isXButton) = (type, x);
                button.GetComponent<Button>().onClick.AddListener(changer.ButtonPressed);
            }
    }

    static TMP_Dropdown PanelDropdown(SceneBuilder scene, string name, params string[] texts)
    {
        var dropdown = scene.Add("UI/" + name, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        dropdown.AddOptions(texts.ToList());
        return dropdown;
    }
}
