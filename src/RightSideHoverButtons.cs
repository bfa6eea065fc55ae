/*
 * Opens an info panel after a short delay when the pointer rests on a gallery button, and fills it
 * from the ImageDrariTec on the same object. Pointer enter schedules ShowHoverPanel through Invoke
 * after delayTime, while pointer exit or disabling cancels that schedule and hides the panel. A
 * static field records which instance owns the visible panel, so showing one panel hides the
 * previous one and HideCurrentHoverPanel can close it from any code. UpdateDrariTecInformation
 * writes the resolution, active state, file type, format and effect icons into children found by
 * path under hoverPanel, and ClearHoverPanelTexts resets the same children. RefreshStatus reruns
 * the fill only while this instance's panel is showing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable IDE1006
/// <summary>
/// Hover info panel for one gallery thumbnail; needs an ImageDrariTec and a Button on the same
/// GameObject. At most one panel is shown at a time across all instances.
/// </summary>
public class RightSideHoverButtons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// Shared by all instances and null while no panel is shown. Only ShowHoverPanel sets it, and
    /// only the owning instance clears it in HideHoverPanel.
    /// </summary>
    private static RightSideHoverButtons currentHoveredButton;
    public GameObject hoverPanel;
    /// <summary>
    /// Seconds the pointer must stay over the button before the panel opens. OnPointerEnter passes
    /// it to Invoke.
    /// </summary>
    [SerializeField]
    private float delayTime = 1f;
    /// <summary>
    /// Set in Start and null until then, which ShowHoverPanel and RefreshStatus check before
    /// touching it.
    /// </summary>
    private ImageDrariTec imageDrariTec;
    /// <summary>
    /// Colour of the status light while the Button is not interactable. It is assigned in Start.
    /// </summary>
    private Color disabledColor;
    public TMP_Dropdown specialEffectsDropdown;

    /// <summary>
    /// UpdateDrariTecInformation enables exactly one of the two file icons and exactly one of the
    /// format icons below. ClearHoverPanelTexts disables all of them.
    /// </summary>
    public Image imageFileIcon, videoFileIcon;
    public Image automaticFormat, vr360Format, vr3603DFormat, vr180Format, vr1803DFormat, regular2DFormat, regular3DFormat, cylindricalFormat;



    public void ShowHoverPanel() {
        // Start has not run yet or there is no ImageDrariTec on this object, so there is nothing to
        // show.
        if (!imageDrariTec) return;
        // The previous owner must be hidden before the field is reassigned, because HideHoverPanel
        // returns early on any instance that is not currentHoveredButton.
        if (currentHoveredButton && currentHoveredButton != this)
            currentHoveredButton.HideHoverPanel();
        currentHoveredButton = this;
        // The fields are filled in before the panel is made visible.
        UpdateDrariTecInformation();
        hoverPanel.SetActive(true);
    }
    public void HideHoverPanel() {
        // The pending delayed show is cancelled even when this instance does not own the panel.
        // This keeps an exit that comes before delayTime from opening the panel later.
        CancelInvoke(nameof(ShowHoverPanel));
        // A panel owned by another instance is left as it is.
        if (currentHoveredButton != this) return;
        hoverPanel.SetActive(false);
        // Resetting here means the next show starts from greyed icons and empty texts.
        ClearHoverPanelTexts();
        currentHoveredButton = null;
    }
    /// <summary>
    /// Closes whichever instance's panel is open, without needing a reference to that instance.
    /// </summary>
    public static void HideCurrentHoverPanel() {

        if (currentHoveredButton) currentHoveredButton.HideHoverPanel();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Cancelling first makes repeated enter events restart the timer rather than queue several
        // shows.
        base.CancelInvoke(nameof(ShowHoverPanel));
        base.Invoke(nameof(ShowHoverPanel), delayTime);
    }

    public void OnPointerExit(PointerEventData eventData) {
        HideHoverPanel();
    }

    /// <summary>
    /// Cancels any pending show and releases ownership, so the static field does not keep pointing
    /// at a disabled instance.
    /// </summary>
    void OnDisable() {
        HideHoverPanel();
    }

    void Start() {
        // The panel starts hidden whatever its state was in the scene.
        hoverPanel.SetActive(false);
        imageDrariTec = GetComponent<ImageDrariTec>();
        disabledColor = new Color32(201, 64, 71, 255);

    }

    /// <summary>
    /// Call this after the button's state or the image data changes. It does nothing unless this
    /// instance's panel is visible and Start has run.
    /// </summary>
    public void RefreshStatus() {
        if (currentHoveredButton == this && hoverPanel.activeSelf && imageDrariTec) UpdateDrariTecInformation();
    }

    /// <summary>
    /// Every path given to transform.Find must match the panel hierarchy. If Find returns null, the
    /// GetComponent call that follows throws a NullReferenceException.
    /// </summary>
    private void ClearHoverPanelTexts() {
        hoverPanel.transform.Find("Resolution/Number").GetComponent<TextMeshProUGUI>().text = "";
        hoverPanel.transform.Find("Status/Text").GetComponent<TextMeshProUGUI>().text = "";
        hoverPanel.transform.Find("Status/Light").GetComponent<Image>().color = Color.grey;
        imageFileIcon.enabled = false;
        videoFileIcon.enabled = false;
        cylindricalFormat.enabled = false;
        automaticFormat.enabled = false;
        regular2DFormat.enabled = false;
        regular3DFormat.enabled = false;
        vr180Format.enabled = false;
        vr1803DFormat.enabled = false;
        vr3603DFormat.enabled = false;
        vr360Format.enabled = false;

        // GetComponentInChildren also searches the Icon object itself.
        hoverPanel.transform.Find("Effects/GPS/Icon").GetComponentInChildren<Image>().color = Color.gray;
        hoverPanel.transform.Find("Effects/Special effect/Icon").GetComponentInChildren<Image>().color = Color.gray;
        hoverPanel.transform.Find("Effects/Audio Background/Icon").GetComponentInChildren<Image>().color = Color.gray;
        hoverPanel.transform.Find("Effects/Audio Voiceover/Icon").GetComponentInChildren<Image>().color = Color.gray;
        hoverPanel.transform.Find("Effects/Time and date/Icon").GetComponentInChildren<Image>().color = Color.gray;
    }
    // UpdateDrariTecInformation

    private void UpdateDrariTecInformation() {
        // isVideo picks both where the resolution comes from and which file icon is shown.
        bool isVideo = LocalGallery.isVideo(imageDrariTec.imageURL);

        //Resolution / Number
        TextMeshProUGUI resolutionText = hoverPanel.transform.Find("Resolution/Number").GetComponent<TextMeshProUGUI>();
        if (isVideo) {
            // Video size is rounded from imageResolution. For example, 3840.4 by 1920 gives "3840
            // × 1920px", and a zero or negative side gives "? px".
            int videoWidth = Mathf.RoundToInt(imageDrariTec.imageResolution.x);
            int videoHeight = Mathf.RoundToInt(imageDrariTec.imageResolution.y);
            resolutionText.text = videoWidth > 0 && videoHeight > 0 ? videoWidth + " × " + videoHeight + "px" : "? px";
        } else {
            // For still images the width is compared as text against "0" to detect a missing
            // value.
            string jpegWidthHelper = imageDrariTec.jpegWidth.ToString();
            string jpegHeightHelper = imageDrariTec.jpegHeight.ToString();

            // If jpegWidth is 0 and the original width is set, both sides come from the original
            // size, even when jpegHeight is nonzero.
            if (jpegWidthHelper == "0" && imageDrariTec.jpegOriginalWidth != 0) {
                jpegWidthHelper = imageDrariTec.jpegOriginalWidth.ToString();
                jpegHeightHelper = imageDrariTec.jpegOriginalHeight.ToString();
            }

            // If the width is still 0, the loaded texture's size is used when a texture exists.
            // Otherwise the text keeps the zero, for example "0 × 1080px" when only jpegHeight is
            // 1080.
            if (jpegWidthHelper == "0" && imageDrariTec.image) {
                resolutionText.text = imageDrariTec.image.width + " × " + imageDrariTec.image.height + "px";
            } else {
                resolutionText.text = jpegWidthHelper + " × " + jpegHeightHelper + "px";
            }
            // The position is the one-based sibling index, so the third child shows "Pos: 3".
            // Videos do not get this suffix.
            resolutionText.text = resolutionText.text + ", Pos: " + (transform.GetSiblingIndex() + 1);
        }

        //Status / Text, Status / Light
        Transform deactivationIconTransform;
        TextMeshProUGUI deactivationTextMeshPro = hoverPanel.transform.Find("Status/Text").GetComponent<TextMeshProUGUI>();
        deactivationIconTransform = hoverPanel.transform.Find("Status/Light");
        Image deactivationIconImage = deactivationIconTransform.GetComponent<Image>();
        // The active state comes from the Button's interactable flag, not from ImageDrariTec.
        if (this.GetComponent<Button>().interactable == true) {
            deactivationIconImage.color = Color.green;
            deactivationTextMeshPro.text = "Active";
        }
        else {
            deactivationIconImage.color = disabledColor;
            deactivationTextMeshPro.text = "Inactive";
        }

        // All icons are reset first so that only the ones chosen below stay enabled. The image
        // icon is the default, and videos swap it below.
        imageFileIcon.enabled = true;
        videoFileIcon.enabled = false;
        cylindricalFormat.enabled = false;
        automaticFormat.enabled = false;
        regular2DFormat.enabled = false;
        regular3DFormat.enabled = false;
        vr180Format.enabled = false;
        vr1803DFormat.enabled = false;
        vr3603DFormat.enabled = false;
        vr360Format.enabled = false;

        if (isVideo) {
            videoFileIcon.enabled = true;
            imageFileIcon.enabled = false;
        }

        // Several layout variants share one icon. Unknown and any format not listed fall back to
        // the automatic icon.
        switch (imageDrariTec.imageFormat) {
            case ImageDrariTec.ImageFormat.Unknown: { automaticFormat.enabled = true; } break;
            case ImageDrariTec.ImageFormat.Cylinder_mono:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_left_right:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_left_right_half:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_top_down:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_top_down_half: { cylindricalFormat.enabled = true; } break;
            case ImageDrariTec.ImageFormat.Regular_3D:
            case ImageDrariTec.ImageFormat.Regular_3D_half:
            case ImageDrariTec.ImageFormat.Regular_3D_anaglyph:
            case ImageDrariTec.ImageFormat.Regular_3D_top_down:
            case ImageDrariTec.ImageFormat.Regular_3D_top_down_half: { regular3DFormat.enabled = true; } break;
            case ImageDrariTec.ImageFormat.Regular_mono: { regular2DFormat.enabled = true; } break;
            case ImageDrariTec.ImageFormat.VR_180_mono:
            case ImageDrariTec.ImageFormat.VR_180_mono_fisheye: { vr180Format.enabled = true; } break;
            case ImageDrariTec.ImageFormat.VR_180_stereo_left_right:
            case ImageDrariTec.ImageFormat.VR_180_stereo_top_down:
            case ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_left_right:
            case ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_top_down:
            case ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_INSP_left_right:
            case ImageDrariTec.ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right:
            case ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_two_files:
            case ImageDrariTec.ImageFormat.VR_180_stereo_left_right_canon52: { vr1803DFormat.enabled = true; } break;
            case ImageDrariTec.ImageFormat.VR_360_mono:
            case ImageDrariTec.ImageFormat.VR_360_mono_cubemap:
            case ImageDrariTec.ImageFormat.VR_360_mono_fisheye_left_right:
            case ImageDrariTec.ImageFormat.VR_360_mono_fisheye_top_down:
            case ImageDrariTec.ImageFormat.VR_360_mono_INSP_left_right:
            case ImageDrariTec.ImageFormat.VR_360_mono_fisheye_two_files: { vr360Format.enabled = true; } break;
            case ImageDrariTec.ImageFormat.VR_360_stereo_left_right:
            case ImageDrariTec.ImageFormat.VR_360_stereo_top_down:
            case ImageDrariTec.ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right:
            case ImageDrariTec.ImageFormat.VR_360_stereo_cubemap: { vr3603DFormat.enabled = true; } break;

            default: { automaticFormat.enabled = true; } break;
        }

        Image modifiedImageLatitudeIcon = hoverPanel.transform.Find("Effects/GPS/Icon").GetComponentInChildren<Image>();
        // The GPS icon is greyed only when the x and y of gpsLongLatAltitude and both JPEG
        // coordinates are all zero. Any single nonzero value lights it.
        if (imageDrariTec.gpsLongLatAltitude.y == 0 && imageDrariTec.gpsLongLatAltitude.x == 0 && imageDrariTec.jpegGPSLatitude == 0 && imageDrariTec.jpegGPSLongitude == 0) {
            modifiedImageLatitudeIcon.color = Color.grey;
        }
        else {
            modifiedImageLatitudeIcon.color = Color.white;
        }

        Image specialImageEnvironmentIcon = hoverPanel.transform.Find("Effects/Special effect/Icon").GetComponentInChildren<Image>();
        // The special effect icon is lit for any environment other than Unknown.
        if (imageDrariTec.imageEnvironment == ImageDrariTec.ImageEnvironment.Unknown) {
            specialImageEnvironmentIcon.color = Color.grey;
        }
        else {
            specialImageEnvironmentIcon.color = Color.white;
        }

        Image imageAudioBackgroundFileIcon = hoverPanel.transform.Find("Effects/Audio Background/Icon").GetComponentInChildren<Image>();
        // Background audio counts as present whenever the file string is not equal to "".
        if (imageDrariTec.audioBackgroundFile.Equals("")) {
            imageAudioBackgroundFileIcon.color = Color.grey;
        }
        else {
            imageAudioBackgroundFileIcon.color = Color.white;
        }

        Image audioVoiceOverClipIcon = hoverPanel.transform.Find("Effects/Audio Voiceover/Icon").GetComponentInChildren<Image>();
        // The voice-over icon is lit whenever a clip object is assigned.
        if (imageDrariTec.audioVoiceOverClip == null) {
            audioVoiceOverClipIcon.color = Color.grey;
        }
        else {
            audioVoiceOverClipIcon.color = Color.white;
        }

        // Any single capture field other than -1 lights the icon, so a partial timestamp such as
        // only the year still counts as present.
        Image timeDateIcon = hoverPanel.transform.Find("Effects/Time and date/Icon").GetComponentInChildren<Image>();
        //  If captureTime values are -1 then grey out icon
        if (imageDrariTec.captureTimeYear == -1 &&
            imageDrariTec.captureTimeMonth == -1 &&
            imageDrariTec.captureTimeMonth == -1 &&
            imageDrariTec.captureTimeDay == -1 &&
            imageDrariTec.captureTimeHour == -1 &&
            imageDrariTec.captureTimeMinute == -1 &&
            imageDrariTec.captureTimeSecond == -1
        ) {
            timeDateIcon.color = Color.grey;
        }
        else {
            timeDateIcon.color = Color.white;
        }
    }
}
