/*
 * Keeps the per-image settings panel and the ImageDrariTec objects in step, and greys out controls
 * that do not apply to the current image, format or selection. Start greys everything, registers
 * listeners that copy each control's value into every image in ImageSelector.currentlySelected,
 * and runs RefreshUiInteractivity; Update repeats that refresh every quarter second of unscaled
 * time. Each refresh writes the panel's values back into LocalGallery.currentImageDrariTec and
 * recomputes which audio, calendar, image-only and GPS controls are usable.
 * UpdateImageDrariTecAfterImageSwitch works the other way, loading the current image's values into
 * the controls, and has to run whenever the current image changes, or the next refresh would copy
 * the previous image's values into the new one. Format and effect names pass through paired string
 * tables between dropdown text and enum names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This method enables the gray out feature. if no thubnail is selected, major UI input fields are grayed out
/// Additionally the values of the UI input elements are visible when adding or removing thubnails. 
/// Although the values are images draritec values and thus saved in the image metadata   
/// RefreshUiInteractivity is called during the start of the app and then four times a second, checking all ui input field values
/// to set their new values, is there is a difference between the current UI element value and the matching ImageDrariTec value  
/// </summary>
public class GrayOutButtons : MonoBehaviour
{
	/// <summary>
	/// Its direct children are the timeline thumbnails: CheckForActiveThumbnails looks for an
	/// interactable Button on them, and UpdateBackgroundAudioControls and IsTimelineContentNotEmpty
	/// use its child count.
	/// </summary>
	public GameObject timelineContent;
	
	[Header("Image format")]
	public Slider cinemaWallSlider;
	public TextMeshProUGUI sliderValue;
	public Image cinemaWallSliderBackground;
	public TextMeshProUGUI cinemaWallOffsetText;

	public Toggle copyrightToggleButton;
	public TextMeshProUGUI showCopyrightTextTittle;
	public TMP_InputField copyrightInputField;
	public TextMeshProUGUI copyrightText;
	
	public TextMeshProUGUI panoramaHorizontalDegreesTittle;
	public TextMeshProUGUI panoramaHorizontalDegreesText;
	public TMP_InputField panoramaHorizontalDegreesInputField;

	public TextMeshProUGUI startRotationTittle;
	public TextMeshProUGUI startRotationText;
	public TextMeshProUGUI startRotationValue;
	public Slider startRotationSlider;

	public TMP_Dropdown imageFormatDropdown;
	public TMP_InputField descriptionInputField;
	public TMP_InputField nameInputField;

	public TMP_InputField imageAutoswitchInputField;
	public Toggle ambientBackgroundForLovFovToggle;
	public Toggle showExifInformationToggle;
	public Toggle allowMoreAliasingToggle;
	public TMP_InputField minimumAge;
	
	public GameObject startRotationLine;

	public Button applyCopyrightToAllButton;

	public Toggle swapLRToggle;
	public TextMeshProUGUI swapLRText;
	
	[Header("Location")]
	public Toggle showGpsToggleButton;
	public TextMeshProUGUI showGpsInTheAppTitle;
	
	public TMP_InputField LatitudeInputField;
	public TextMeshProUGUI LatitudeText;
	
	public TextMeshProUGUI LongitudeText;
	public TMP_InputField LongitudeInputField;
	
	public TextMeshProUGUI altitudeTittle;
	public TMP_InputField altitudeInputField;
	public TextMeshProUGUI altitudeText;

	public Button openInBrowser;
	
	public Button applyGPSToAllButton;
	public Button resetGpsToImageMetadata;
	
	[Header("Special effects")]
	public Button colorPicker;
	public Button eyeDropper;
	
	public Image eyeDropperIcon;
	public TextMeshProUGUI environmentEffectText;
	
	public TMP_Dropdown sfxDropdown;
	public Image environmentEffectColor;
	
	[Header("Audio")]
	public Button backgroundCloseButton;
	public Button backgroundPlayButton;
	public Button backgroundStopButton;
	public Toggle backgroundLoopButton;
	public Image backgroundVolumeIcon;
	public Slider backgroundVolumeSlider;
	public Image backgroundVolumeSliderFillImage;
	public Slider backgroundTimelineSlider;
	public TMP_InputField backgroundAudioPath;
	public Button backgroundBrowseButton;
	public TextMeshProUGUI backgroundAudioInvalidFile;
	public TMP_Dropdown builtInSounds;
	/// <summary>
	/// BuiltInAudioSelection builds a built-in sound path by appending the dropdown text and
	/// ".mp3", so option "X" becomes "Assets/Resources/backgroundAudio/X.mp3". The "Assets" prefix
	/// is what the background audio checks use to avoid flagging such paths as missing files.
	/// </summary>
	private const string assetAudioPath = "Assets/Resources/backgroundAudio/";
	public SoundLoader soundLoader;
	public AudioPlaybackManager audioPlaybackManager;
	public Button applyBackgroundAudioToAll;

	public Button voiceoverCloseButton;
	public Button voiceoverPlayButton;
	public Button voiceoverStopButton;
	public Toggle voiceoverLoopButton;
	public Image voiceoverVolumeIcon;

	public Slider voiceoverVolumeSlider;
	public Image voiceoverVolumeSliderFillImage;
	public Slider voiceoverTimelineSlider;

	public TMP_InputField voiceoverAudioPath;
	public Button voiceoverBrowseButton;
	public TextMeshProUGUI voiceoverAudioInvalidFile;

	public TextMeshProUGUI backgroundTotalLengthText;
	public TextMeshProUGUI voiceoverTotalLengthText;

	public Toggle DisableSoundForSwitchingImages;

	public Toggle lowerMusicDuringVoiceOver;

	[Header("Calendar")]
	public Button calendarApplyButton;
	public Button calendarClearButton;
	public Button calendarDefaultTimeAndDateButton;
	public Text showTimeAndDate;
	public Toggle showDateToggle;

	public Toggle showTimeToggle;

	public Toggle showOnlyYearToggle;

	[Header("Phobias")]
	public PhobiaRect phobiaRectManager;
	public TMP_Dropdown acrophobiaDropdown;
	public TMP_Dropdown arachnophobiaDropdown;
	public TMP_Dropdown carnophobiaDropdown;
	public TMP_Dropdown entomophobiaDropdown;
	public TMP_Dropdown cynophobiaDropdown;
	public TMP_Dropdown claustrophobiaDropdown;
	public TMP_Dropdown hematophobiaDropdown;
	/// <summary>
	/// Start adds the seven phobia dropdowns; being a set, a dropdown added twice is kept once.
	/// </summary>
	public HashSet<TMP_Dropdown> phobiaDropdowns = new HashSet<TMP_Dropdown>();
	
	private Color immerGalleryBlue; // populated by converting hex code for "immersive gallery blue"
	private const float updateTimer = 0.25f; // how long to wait before updating the UI
	/// <summary>
	/// Starts at zero, so the first Update already passes the time check and refreshes.
	/// </summary>
	private float lastUpdateTime; // tracks the last update time
	
	[Header("Other")]
	public ProjectManager projectManager;
	public Button exportToProjectButton;
	public TextMeshProUGUI exportStatusText;
	public Image exportStatusImage;
	public Button exportCsvButton;
	public Button exportToDropbox;
	public GameObject exportToDropboxStatus;
	public GameObject noteForSavingTheProject;
	
	/// <summary>
	/// This method is called on awake after all other scripts have been executed in their awake method.
	/// Upon awake all ui gameObjects should exist
	/// </summary>
	public void Start()
	{
		// The parsed colour is the highlight tint for enabled sliders, icons and the wall offset
		// background. It is set first because the RefreshUiInteractivity call at the end of Start
		// already uses it.
		ColorUtility.TryParseHtmlString("#407EC9", out immerGalleryBlue);
		
		// images appear grayed out by default when no images are in the gallery
		
		// image formats
		panoramaHorizontalDegreesTittle.color =Color.gray;
		panoramaHorizontalDegreesText.color = Color.gray;
		panoramaHorizontalDegreesInputField.interactable = false;
		startRotationText.color = Color.gray;
		startRotationTittle.color = Color.gray;
		startRotationValue.color = Color.gray;
		startRotationSlider.interactable = false;
		startRotationSlider.fillRect.GetComponent<Image>().color =Color.grey;
		startRotationLine.SetActive(false);
		cinemaWallSlider.interactable = false;
		sliderValue.color =  Color.gray;
		cinemaWallSliderBackground.color = Color.gray;
		cinemaWallOffsetText.color =  Color.gray;
		swapLRToggle.interactable = false;
		swapLRText.color = Color.gray;
		// This and the other initial values are assigned before the listeners below are
		// registered, so they change only the controls and write nothing into any image.
		swapLRToggle.isOn = false;
		showCopyrightTextTittle.color =Color.gray;
		
		//location
		showGpsToggleButton.isOn = true;
		showGpsToggleButton.interactable = false;
		showGpsInTheAppTitle.color = Color.gray;
		LatitudeInputField.interactable = false;
		LongitudeInputField.interactable = false;
		altitudeInputField.interactable = false;
		resetGpsToImageMetadata.interactable = false;
		openInBrowser.interactable = false;
		applyGPSToAllButton.interactable = false;
		//Special effects
		
		applyCopyrightToAllButton.interactable = false;
		
		colorPicker.interactable = false;
		eyeDropper.interactable = false;
		environmentEffectText.color = Color.gray;
		eyeDropperIcon.color = Color.gray;
		
		//presenter manger
		backgroundCloseButton.interactable = false;
		backgroundPlayButton.interactable = false;
		backgroundPlayButton.interactable = false;
		backgroundLoopButton.interactable = false;
		backgroundVolumeIcon.color = Color.gray;
		backgroundVolumeSlider.interactable = false;
		backgroundTimelineSlider.interactable = false;
		backgroundVolumeSliderFillImage.color = Color.gray;
		backgroundBrowseButton.interactable = false;
		backgroundAudioInvalidFile.enabled = false;
		builtInSounds.interactable = false;
		applyBackgroundAudioToAll.interactable = false;
		
		voiceoverCloseButton.interactable = false;
		voiceoverPlayButton.interactable = false;
		voiceoverPlayButton.interactable = false;
		voiceoverLoopButton.interactable = false;
		voiceoverVolumeIcon.color = Color.gray;
		voiceoverVolumeSlider.interactable = false;
		voiceoverTimelineSlider.interactable = false;
		voiceoverVolumeSliderFillImage.color = Color.gray;
		voiceoverBrowseButton.interactable = false;
		voiceoverAudioInvalidFile.enabled = false;

		calendarDefaultTimeAndDateButton.interactable = false;

		// Only an empty folder path disables the export button and shows the red status; otherwise
		// the button and status are left as they are in the scene.
		if (DropboxManager.GetDropboxFolderPath() == "")
		{
			exportToDropbox.interactable = false;
			exportToDropboxStatus.transform.GetComponentInChildren<Image>().color = Color.red;
			exportToDropboxStatus.transform.GetComponentInChildren<TextMeshProUGUI>().text = "Dropbox folder not found";
		}
		
		// Each listener copies one control's current value into every selected image. Assigning
		// value, text or isOn from code raises these events too when the value changes, while the
		// SetValueWithoutNotify, SetTextWithoutNotify and SetIsOnWithoutNotify calls elsewhere do
		// not, which is how this class loads values into controls without writing them to the
		// selection.
		nameInputField.onValueChanged.AddListener(delegate { ChangeSelectedNames(); });
		descriptionInputField.onValueChanged.AddListener(delegate { ChangeSelectedDescriptions(); });
		imageFormatDropdown.onValueChanged.AddListener(delegate { ChangeSelectedImageFormats(); });
		imageAutoswitchInputField.onValueChanged.AddListener(delegate { ChangeSelectedImageAutoSwitch(); });
		panoramaHorizontalDegreesInputField.onValueChanged.AddListener(delegate { ChangeSelectedPanoHorizontalDegrees(); });
		ambientBackgroundForLovFovToggle.onValueChanged.AddListener(delegate { ChangeSelectedAmbientBackground(); });
		allowMoreAliasingToggle.onValueChanged.AddListener(delegate { ChangeMoreAliasingAllowed(); });
		showExifInformationToggle.onValueChanged.AddListener(delegate { ChangeSelectedShowEXIF(); });
		startRotationSlider.onValueChanged.AddListener(delegate { ChangeSelectedStartRotation(); });
		minimumAge.onValueChanged.AddListener(delegate { ChangeSelectedMinimumAge(); });
		cinemaWallSlider.onValueChanged.AddListener(delegate { ChangeSelectedWallOffset(); });
		swapLRToggle.onValueChanged.AddListener(delegate { ChangeSelectedSwapLR(); });
		copyrightToggleButton.onValueChanged.AddListener(delegate { ChangeSelectedShowCopyrightToggle(); });
		copyrightInputField.onValueChanged.AddListener(delegate { ChangeSelectedCopyrightName(); });
		showGpsToggleButton.onValueChanged.AddListener(delegate { ChangeSelectedShowGPSToggle(); });
		LatitudeInputField.onValueChanged.AddListener(delegate { ChangeSelectedGPSLat(); });
		LongitudeInputField.onValueChanged.AddListener(delegate { ChangeSelectedGPSLong(); });
		altitudeInputField.onValueChanged.AddListener(delegate { ChangeSelectedGPSAltitude(); });
		sfxDropdown.onValueChanged.AddListener(delegate { ChangeSelectedSFX(); });
		// The effect colour is written once the pick ends, not on every intermediate colour; the
		// event data is ignored and the colour is read back from environmentEffectColor.
		environmentEffectColor.gameObject.GetComponent<ColorPickerUtil.ColorPickingButton>().onEndPick.AddListener((data) => { ChangeSelectedSFXColor(); });
		backgroundAudioPath.onValueChanged.AddListener(delegate { ChangeSelectedBackgroundAudio(); });
		voiceoverAudioPath.onValueChanged.AddListener(delegate { ChangeSelectedVoiceOverAudio(); });
		backgroundVolumeSlider.onValueChanged.AddListener(delegate { ChangeSelectedBackgroundAudioVolume(); });
		backgroundLoopButton.onValueChanged.AddListener(delegate { ChangeSelectedBackgroundAudioLoop(); });
		voiceoverVolumeSlider.onValueChanged.AddListener(delegate { ChangeSelectedVoiceOverAudioVolume(); });
		voiceoverLoopButton.onValueChanged.AddListener(delegate { ChangeSelectedVoiceOverAudioLoop(); });
		lowerMusicDuringVoiceOver.onValueChanged.AddListener(delegate { ChangeLowerMusicDuringVoiceover(); });
		DisableSoundForSwitchingImages.onValueChanged.AddListener(delegate { ChangeSelectedUIClickSoundDisabling(); });
		showDateToggle.onValueChanged.AddListener(delegate { ChangeSelectedShowDateToggle(); });
		showTimeToggle.onValueChanged.AddListener(delegate { ChangeSelectedShowTimeToggle(); });
		showOnlyYearToggle.onValueChanged.AddListener(delegate { ChangeSelectedShowOnlyYearToggle(); });
		// Acrophobia has three levels and its own handler; the other six phobias use the two-level
		// handler. The string passed is the name under which the element is stored in each image's
		// phobiaElements.
		acrophobiaDropdown.onValueChanged.AddListener(delegate { ChangeAcrophobiaOffMediumHighSettings("acrophobia"); });
	    arachnophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("arachnophobia", arachnophobiaDropdown); });
		carnophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("carnophobia", carnophobiaDropdown); });
		claustrophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("claustrophobia", claustrophobiaDropdown); });
		cynophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("cynophobia", cynophobiaDropdown); });
		entomophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("entomophobia", entomophobiaDropdown); });
		hematophobiaDropdown.onValueChanged.AddListener(delegate { ChangeFearOffHighSettings("hematophobia", hematophobiaDropdown); });
		phobiaDropdowns.Add(acrophobiaDropdown);
		phobiaDropdowns.Add(arachnophobiaDropdown);
		phobiaDropdowns.Add(carnophobiaDropdown);
		phobiaDropdowns.Add(claustrophobiaDropdown);
		phobiaDropdowns.Add(cynophobiaDropdown);
		phobiaDropdowns.Add(entomophobiaDropdown);
		phobiaDropdowns.Add(hematophobiaDropdown);
		
		// One refresh right after registering the listeners, so the grey-out state matches the
		// timeline from the start.
		RefreshUiInteractivity();
	}

	/// <summary>
	/// Writes the auto-switch delay into each selected image. With an empty selection nothing is
	/// written here, but the current image still receives the field value through the periodic
	/// UpdateImageDrariTec.
	/// </summary>
	public void ChangeSelectedImageAutoSwitch()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}
		
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			// The value starts at zero and is passed by reference, so whatever Parsers.parseFloat
			// leaves in it is stored; the same text is parsed again for every selected image.
			float value = 0;
			Parsers.parseFloat(imageAutoswitchInputField.text, ref value, "imageAutoswitchInputField");
			imageDrariTec.autoSwitchToNextImageSeconds = value;
		}
	}

	/// <summary>
	/// Same pattern as the auto-switch delay, for the horizontal degrees of cylindrical panoramas;
	/// the string argument tags the parse call with the field's name.
	/// </summary>
	public void ChangeSelectedPanoHorizontalDegrees()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			float value = 0;
			Parsers.parseFloat(panoramaHorizontalDegreesInputField.text, ref value, "panoramaHorizontalDegreesInputField");
			imageDrariTec.cylinderPanoramaHorizontalDegrees = value;
		}
	}
	
	/// <summary>
	/// The toggle and the stored flag are inverted: toggle on means the ambient background is used,
	/// so disabledBackgroundForLowFov becomes false.
	/// </summary>
	public void ChangeSelectedAmbientBackground()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.disabledBackgroundForLowFov = !ambientBackgroundForLovFovToggle.isOn;
		}
	}

	public void ChangeMoreAliasingAllowed()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}
		
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.allowMoreAliasing = allowMoreAliasingToggle.isOn;
		}
	}
	
	public void ChangeSelectedShowEXIF()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}
		
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showExif = showExifInformationToggle.isOn;
		}
	}

	/// <summary>
	/// Parses the age text once per selected image into an int that starts at zero before it is
	/// stored.
	/// </summary>
	public void ChangeSelectedMinimumAge()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
		    int age = 0;
		    Parsers.parseInt(minimumAge.text, ref age, true);
			imageDrariTec.minimumAgeRequiredToWatch = age;
		}
	}

	/// <summary>
	/// Stores the raw slider value; the label startRotationValue is not updated here.
	/// </summary>
	public void ChangeSelectedStartRotation()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.startRotationOffsetFor360 = startRotationSlider.value;
		}
	}

	/// <summary>
	/// The cinema wall offset is taken straight from the slider, no parsing involved.
	/// </summary>
	public void ChangeSelectedWallOffset()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.cinemaWallOffset = cinemaWallSlider.value;
		}
	}

	public void ChangeSelectedSwapLR()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.swapLeftRight = swapLRToggle.isOn;
		}
	}

	public void ChangeSelectedShowCopyrightToggle()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showCopyright = copyrightToggleButton.isOn;
		}
	}

	public void ChangeSelectedCopyrightName()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.copyright = copyrightInputField.text;
		}
	}

	public void ChangeSelectedShowGPSToggle()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showGPS = showGpsToggleButton.isOn;
		}
	}

	/// <summary>
	/// Each image keeps its position twice, as gpsLatLongAltitude with latitude in x and longitude
	/// in y, and gpsLongLatAltitude with longitude in x and latitude in y. A latitude of 48.5
	/// becomes (48.5, oldLong, alt) and (oldLong, 48.5, alt), so both copies stay in agreement.
	/// </summary>
	public void ChangeSelectedGPSLat()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			try
			{
				// float.Parse throws on text that is not a number, such as an empty field or a
				// lone "-" while typing; the catch logs and leaves both vectors as they were.
				float latitude = float.Parse(LatitudeInputField.text, CultureInfo.InvariantCulture);
				imageDrariTec.gpsLatLongAltitude = new Vector3(latitude, imageDrariTec.gpsLatLongAltitude.y, imageDrariTec.gpsLatLongAltitude.z);
				imageDrariTec.gpsLongLatAltitude = new Vector3(imageDrariTec.gpsLongLatAltitude.x, latitude, imageDrariTec.gpsLongLatAltitude.z);
			}
			catch
			{
				Debug.Log("Parsing Latitude failed");
			}
		}
	}

	/// <summary>
	/// Mirror of the latitude handler: longitude goes into y of the latitude-first vector and x of
	/// the longitude-first one.
	/// </summary>
	public void ChangeSelectedGPSLong()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			try
			{
				float longitude = float.Parse(LongitudeInputField.text, CultureInfo.InvariantCulture);
				imageDrariTec.gpsLatLongAltitude = new Vector3(imageDrariTec.gpsLatLongAltitude.x, longitude, imageDrariTec.gpsLatLongAltitude.z);
				imageDrariTec.gpsLongLatAltitude = new Vector3(longitude, imageDrariTec.gpsLongLatAltitude.y, imageDrariTec.gpsLongLatAltitude.z);
			}
			catch
			{
				Debug.Log("Parsing Longitude failed");
			}
		}
	}

	/// <summary>
	/// Altitude is the z component of both vectors, so both are rebuilt with the same new z.
	/// </summary>
	public void ChangeSelectedGPSAltitude()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			try
			{
				float altitude = float.Parse(altitudeInputField.text, CultureInfo.InvariantCulture);
				imageDrariTec.gpsLatLongAltitude = new Vector3(imageDrariTec.gpsLatLongAltitude.x, imageDrariTec.gpsLatLongAltitude.y, altitude);
				imageDrariTec.gpsLongLatAltitude = new Vector3(imageDrariTec.gpsLongLatAltitude.x, imageDrariTec.gpsLongLatAltitude.y, altitude);
			}
			catch
			{
				// an unparsable altitude is ignored
			}
		}
	}

	/// <summary>
	/// Setting each field's text raises its listener, so the selected images receive the metadata
	/// position one field at a time.
	/// </summary>
	public void ResetGpsToImageMetadata()
	{
		// This fills the fields from the position read from the JPEG metadata. The field listeners
		// then write the values back into the selected images. The "F6" format matches the format
		// the comparison in UpdateImageDrariTec expects.
		LongitudeInputField.text = LocalGallery.currentImageDrariTec.jpegGPSLongitude.ToString("F6", CultureInfo.InvariantCulture);
		LatitudeInputField.text = LocalGallery.currentImageDrariTec.jpegGPSLatitude.ToString("F6", CultureInfo.InvariantCulture);
		// Altitude is written with default invariant formatting, which matches the altitude
		// comparison in UpdateImageDrariTec and the way the field is filled after an image switch,
		// so that comparison sees no difference and does not reparse.
		altitudeInputField.text = LocalGallery.currentImageDrariTec.jpegGPSAltitude.ToString(CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Maps the chosen option's display text to an enum name and lets each selected image set its
	/// environment from it. Text missing from the mapping table is passed through unchanged, so an
	/// option whose text already equals the enum name works as is.
	/// </summary>
	public void ChangeSelectedSFX()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			string sfxName = ClumsyNameChangerForSFX(sfxDropdown.options[sfxDropdown.value].text);
			imageDrariTec.SetImageEnvironment(sfxName);
		}
	}

	/// <summary>
	/// Copies the swatch colour into the selected images; it is called from the colour picker's
	/// end-of-pick event registered in Start.
	/// </summary>
	public void ChangeSelectedSFXColor()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.imageEnvironmentEffectColor = environmentEffectColor.color;
		}
	}

	/// <summary>
	/// Stores the slider value as each selected image's background volume scale, with no clamping
	/// here.
	/// </summary>
	public void ChangeSelectedBackgroundAudioVolume()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.scaleAudioBackgroundVolume = backgroundVolumeSlider.value;
		}
	}

	public void ChangeSelectedBackgroundAudioLoop()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.loopAudioBackground = backgroundLoopButton.isOn;
		}
	}

	public void ChangeSelectedVoiceOverAudioVolume()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.scaleAudioVoiceOverVolume = voiceoverVolumeSlider.value;
		}
	}

	public void ChangeSelectedVoiceOverAudioLoop()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.loopAudioVoiceOver = voiceoverLoopButton.isOn;
		}
	}

	/// <summary>
	/// Copies the toggle to the selected images. When an image is loaded, this toggle is set
	/// without notify, so loading does not reach this handler.
	/// </summary>
	public void ChangeLowerMusicDuringVoiceover()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.lowerMusicDuringVoiceover = lowerMusicDuringVoiceOver.isOn;
		}
	}

	/// <summary>
	/// The date, time and only-year toggles each have their own handler of this shape, each copying
	/// a single bool.
	/// </summary>
	public void ChangeSelectedShowDateToggle()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showDate = showDateToggle.isOn;
		}
	}

	public void ChangeSelectedShowTimeToggle()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showTime = showTimeToggle.isOn;
		}
	}

	public void ChangeSelectedShowOnlyYearToggle()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.showOnlyYear = showOnlyYearToggle.isOn;
		}
	}
	
	/// <summary>
	/// This method is called upon awake or when a new image is loaded. If upon awake no ImageDrariTec object exists, the method returns
	/// </summary>
	public void UpdateImageDrariTec()
	{
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
		if (imageDrariTec == null)
		{
			return;
		}
		
		// update name
		if (!imageDrariTec.imageName.Equals(nameInputField.text))
			imageDrariTec.imageName = nameInputField.text;
		
		// update description
		if (!imageDrariTec.description.Equals(descriptionInputField.text))
			imageDrariTec.description = descriptionInputField.text;
		
		// update copyright
		if (!imageDrariTec.copyright.Equals(copyrightInputField.text))
			imageDrariTec.copyright = copyrightInputField.text;

		if (imageDrariTec.copyright == "" || copyrightInputField.text.Length < characterCount)
		{
			copyrightToggleButton.interactable = false;
			showCopyrightTextTittle.color = Color.gray;
		}
		else
		{
			copyrightToggleButton.interactable = true;
			showCopyrightTextTittle.color = Color.white;
		}
		
		// The ButtonPauser flags decide whether this refresh may touch the button; while a flag is
		// false, its interactable state is left unchanged here.
		if (ButtonPauser.applyCopyRightToAllButtonIsAllowedToBeInteractable)
		{
			applyCopyrightToAllButton.interactable = CheckForActiveThumbnails();
		}
		
		imageDrariTec.showCopyright = copyrightToggleButton.isOn;
		
		
		// update autoswitch
		if (!imageDrariTec.autoSwitchToNextImageSeconds.ToString(CultureInfo.InvariantCulture).Equals(imageAutoswitchInputField.text))
		{
			// The comparison uses the stored float's invariant string, so text "5.0" against a
			// stored 5 ("5") counts as different; it is parsed to 5 and stored again on every
			// refresh, with no change in value.
			float value = 0;
			Parsers.parseFloat(imageAutoswitchInputField.text, ref value, "UpdateImageDrariTec autoSwitchToNextImageSeconds");
			imageDrariTec.autoSwitchToNextImageSeconds = value;

		}
		
		// update panorama horizontal degrees
		if (!imageDrariTec.cylinderPanoramaHorizontalDegrees.ToString(CultureInfo.InvariantCulture).Equals(panoramaHorizontalDegreesInputField.text))
		{
			float value = 0;
			Parsers.parseFloat(panoramaHorizontalDegreesInputField.text, ref value, "UpdateImageDrariTec cylinderPanoramaHorizontalDegrees");
			imageDrariTec.cylinderPanoramaHorizontalDegrees = value;
		}

		// update ambient background, exif, aliasing and lower music during voiceover
		imageDrariTec.disabledBackgroundForLowFov = !ambientBackgroundForLovFovToggle.isOn;
		imageDrariTec.showExif = showExifInformationToggle.isOn;
		imageDrariTec.allowMoreAliasing = allowMoreAliasingToggle.isOn;
		imageDrariTec.lowerMusicDuringVoiceover = lowerMusicDuringVoiceOver.isOn;

		// update start rotation
		if (!imageDrariTec.startRotationOffsetFor360.ToString(CultureInfo.InvariantCulture).Equals(startRotationValue.text))
		{
			float value = 0;
			// The label may carry a degree sign, which is removed before parsing: "90°" becomes
			// 90.
			Parsers.parseFloat(startRotationValue.text.Replace("°", ""), ref value, "UpdateImageDrariTec startRotationOffsetFor360");
			imageDrariTec.startRotationOffsetFor360 =value;
		}
		
		
		// update minimum age
		if (!imageDrariTec.minimumAgeRequiredToWatch.ToString(CultureInfo.InvariantCulture).Equals(minimumAge.text))
		{
			// Same string comparison and parse as the other numeric fields, for the minimum age.
			int value = 0;
			Parsers.parseInt(minimumAge.text, ref value, true);
		    imageDrariTec.minimumAgeRequiredToWatch = value;
		}

		// update wall offset
		if (imageDrariTec.cinemaWallOffset != cinemaWallSlider.value)
		{
			// The slider and the stored offset are both floats and are compared exactly; any
			// difference copies the slider value.
			imageDrariTec.cinemaWallOffset = cinemaWallSlider.value;
		}
		
		if (ButtonPauser.resetGPSButtonIsAllowedToBeInteractable)
		{
			// The button is enabled only when both latitude and longitude are non-zero, so a
			// stored position of (0, 13.4) leaves it disabled.
			resetGpsToImageMetadata.interactable =( LocalGallery.currentImageDrariTec.gpsLatLongAltitude.x != 0 && LocalGallery.currentImageDrariTec.gpsLatLongAltitude.y != 0);
		}

		if (ButtonPauser.applyGPSToAllButtonIsAllowedToBeInteractable)
		{
			// The apply-GPS-to-all button uses the same non-zero test, gated by its own
			// ButtonPauser flag.
			applyGPSToAllButton.interactable =( LocalGallery.currentImageDrariTec.gpsLatLongAltitude.x != 0 && LocalGallery.currentImageDrariTec.gpsLatLongAltitude.y != 0);
		}
		
		
		
		// update show GPS
		imageDrariTec.showGPS = showGpsToggleButton.isOn;
		// The fields hold six-decimal text, as written after an image switch, so a stored
		// longitude of 13.4 reads "13.400000" and matches an untouched field; only edited text is
		// parsed and written into both position copies.
		if (!imageDrariTec.gpsLongLatAltitude.x.ToString("F6", CultureInfo.InvariantCulture).Equals(LongitudeInputField.text))
		{
			float value = 0;
			Parsers.parseFloat(LongitudeInputField.text, ref value, "UpdateImageDrariTec gpsLongLatAltitude");
			imageDrariTec.gpsLongLatAltitude.x = value;
			imageDrariTec.gpsLatLongAltitude.y = value;
		}

		if (!imageDrariTec.gpsLongLatAltitude.y.ToString("F6", CultureInfo.InvariantCulture).Equals(LatitudeInputField.text))
		{
			float value = 0;
			// Latitude goes into y of the longitude-first copy and x of the latitude-first copy,
			// like ChangeSelectedGPSLat.
			Parsers.parseFloat(LatitudeInputField.text, ref value, "UpdateImageDrariTec gpsLongLatAltitude");
			imageDrariTec.gpsLongLatAltitude.y = value;
			imageDrariTec.gpsLatLongAltitude.x =value;
		}
		
		// Only the longitude-first copy's z is written here; the altitude is a float, as the field's listener reads it.
		if (!imageDrariTec.gpsLongLatAltitude.z.ToString(CultureInfo.InvariantCulture).Equals(altitudeInputField.text))
		{
			float value = 0;
			Parsers.parseFloat(altitudeInputField.text, ref value, "UpdateImageDrariTec gpsLongLatAltitude");
			imageDrariTec.gpsLongLatAltitude.z = value;
		}
		
		// update color effect color
		if (imageDrariTec.imageEnvironmentEffectColor != environmentEffectColor.color)
		{
			// Colours are compared as values; a change copies the swatch colour.
			imageDrariTec.imageEnvironmentEffectColor = environmentEffectColor.color;
		}
		
		// update background audio
		if (!imageDrariTec.audioBackgroundFile.Equals(backgroundAudioPath.text))
		{
			// Only the path is written here; the loaded clip is left as it is, whereas
			// ChangeSelectedBackgroundAudio clears it when the path changes.
			imageDrariTec.audioBackgroundFile = backgroundAudioPath.text;
		}
		
		// update voiceover audio
		if (!imageDrariTec.audioVoiceOverFile.Equals(voiceoverAudioPath.text))
		{
			imageDrariTec.audioVoiceOverFile = voiceoverAudioPath.text;
		}
		
		imageDrariTec.loopAudioBackground = backgroundLoopButton.isOn;
		imageDrariTec.loopAudioVoiceOver = voiceoverLoopButton.isOn;
		// The loop flags and the switch-sound flag are copied unconditionally, like the other
		// toggles.
		imageDrariTec.disableImageSwitchSound = DisableSoundForSwitchingImages.isOn;
		if (imageDrariTec.scaleAudioBackgroundVolume != backgroundVolumeSlider.value)
		{
			imageDrariTec.scaleAudioBackgroundVolume = backgroundVolumeSlider.value;
		}
		if (imageDrariTec.scaleAudioVoiceOverVolume != voiceoverVolumeSlider.value)
		{
			imageDrariTec.scaleAudioVoiceOverVolume = voiceoverVolumeSlider.value;
		}
		
		
		// update background audio dropdown
		BuiltInDropdownFromPath(imageDrariTec.audioBackgroundFile);
		
		// update background audio length
		if (imageDrariTec.audioBackgroundClip)
		{
			// The if above uses Unity's object-to-bool conversion, which is false for a missing or
			// destroyed clip, and then shows "00:00". The label is reassigned only when the
			// formatted length differs.
			string backgroundAudioTotalLength = AudioPlaybackManager.FormatTime(imageDrariTec.audioBackgroundClip.length);
			if (backgroundAudioTotalLength != backgroundTotalLengthText.text)
			{
				backgroundTotalLengthText.text = backgroundAudioTotalLength;
			}
		}
		else
		{
			backgroundTotalLengthText.text = "00:00";
		}
		
		// update voiceover audio length
		if (imageDrariTec.audioVoiceOverClip)
		{
			// Same length display for the voice-over clip.
			string voiceoverAudioTotalLength = AudioPlaybackManager.FormatTime(imageDrariTec.audioVoiceOverClip.length);
			if (voiceoverAudioTotalLength != voiceoverTotalLengthText.text)
			{
				voiceoverTotalLengthText.text = voiceoverAudioTotalLength;
			}
		}
		else
		{
			voiceoverTotalLengthText.text = "00:00";
		}

		imageDrariTec.showDate = showDateToggle.isOn;
		imageDrariTec.showTime = showTimeToggle.isOn;
		imageDrariTec.showOnlyYear = showOnlyYearToggle.isOn;

		// Swap left/right is copied even when the current format greys the toggle out.
		imageDrariTec.swapLeftRight = swapLRToggle.isOn;
		
   }

	// sets the acrophobia intensity (off, medium, high) for all selected images
	public void ChangeAcrophobiaOffMediumHighSettings(string PhobiaName)
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			// find element with the given string name
			switch (acrophobiaDropdown.value)
			{
				case 0:
					imageDrariTec.phobiaElements.RemoveAll(element => element.phobiaName == PhobiaName);
					break;
				case 1:
					// The name match is exact and case-sensitive here, while OtherSelection
					// matches names ignoring case.
					PhobiaElement existingElement = imageDrariTec.phobiaElements.Find(element => element.phobiaName == PhobiaName);
					if (existingElement != null)
					{
						existingElement.intensity = PhobiaElement.PhobiaIntensity.medium;
					}
					else
					{
						PhobiaElement newPhobiaElement = new PhobiaElement(PhobiaName, "medium");
						imageDrariTec.phobiaElements.Add(newPhobiaElement);
					}
					break;
				case 2:
					PhobiaElement existingElement2 = imageDrariTec.phobiaElements.Find(element => element.phobiaName == PhobiaName);
					if (existingElement2 != null)
					{
						existingElement2.intensity = PhobiaElement.PhobiaIntensity.high;
					}
					else
					{
						PhobiaElement newPhobiaElement = new PhobiaElement(PhobiaName, "high");
						imageDrariTec.phobiaElements.Add(newPhobiaElement);
					}
					break;
			}
		}
	}

	// sets the given fear to off or high for all selected images
	public void ChangeFearOffHighSettings(string fearName, TMP_Dropdown dropdownManager)
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			// find element with the given string name
			switch (dropdownManager.value)
			{
				case 0:
					imageDrariTec.phobiaElements.RemoveAll(element => element.phobiaName == fearName);
					break;
				case 1:
					PhobiaElement existingElement = imageDrariTec.phobiaElements.Find(element => element.phobiaName == fearName);
					if (existingElement != null)
					{
						existingElement.intensity = PhobiaElement.PhobiaIntensity.high;
					}
					else
					{
						PhobiaElement newElement = new PhobiaElement(fearName, "high");
						imageDrariTec.phobiaElements.Add(newElement);
					}
					break;
			}
		}
	}

	// method to get rect according to dropdown setting
	void OtherSelection(string fearName, TMP_Dropdown dropdownManager, PhobiaRect.PhobiaType rectEnum)
	{
		Debug.Log("setFearOffHighAndRectangle for " + fearName + " with dropdown: " + dropdownManager.gameObject.name);
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;

		if (imageDrariTec == null)
		{
			return;
		}

		List<PhobiaElement> foundPhobiaElements = imageDrariTec.phobiaElements.FindAll(element => String.Equals(element.phobiaName, fearName, StringComparison.OrdinalIgnoreCase));
		Debug.Log("setFearOffHighAndRectangle. Found imageDrariTec. foundPhobiaElements: " + foundPhobiaElements.Count);
		// The dropdown is reset to its first entry (off) first, so an image with no matching
		// element shows off instead of the previous image's setting. It is reset without notify, so the
		// listener does not remove this image's elements of that name.
		dropdownManager.SetValueWithoutNotify(0);
		
		foreach (PhobiaElement phobiaElement in foundPhobiaElements)
		{
			Debug.Log("setFearOffHighAndRectangle. Looking at phobiaElement: " + phobiaElement.phobiaName + " rect: " + phobiaElement.area + " intensity: " + phobiaElement.intensity);
			if (phobiaElement.area.Equals(Rect.zero))
			{
				Debug.Log("setFearOffHighAndRectangle. phobiaElement area equals rect zero for " + phobiaElement.phobiaName);

				string targetText = "";
				// Intensity becomes the expected option text; unknown and any unlisted value
				// become "Off".
				switch (phobiaElement.intensity)
				{
					case PhobiaElement.PhobiaIntensity.unknown:
						targetText = "Off";
						break;
					case PhobiaElement.PhobiaIntensity.low:
						targetText = "Low";
						break;
					case PhobiaElement.PhobiaIntensity.medium:
						targetText = "Medium";
						break;
					case PhobiaElement.PhobiaIntensity.high:
						targetText = "High";
						break;
					default:
						targetText = "Off";
						break;
				}
				Debug.Log("setFearOffHighAndRectangle. targetText: " + targetText +  " for " + phobiaElement.phobiaName);
		
				// The option text is matched ignoring case. If the dropdown has no such option,
				// for example a low intensity on a dropdown without "Low", FindIndex returns -1
				// and the value falls back to 0, off.
				int index = dropdownManager.options.FindIndex(option => option.text.Equals(targetText, StringComparison.OrdinalIgnoreCase));
				Debug.Log("setFearOffHighAndRectangle. index: " + index + " for " + phobiaElement.phobiaName);
				if (index < 0)
				{
					index = 0; // Default to "Off"
				}
				// Unlike the reset above, this assignment raises the dropdown's listener when the
				// index changes, so the same intensity is also written into the selected images.
				dropdownManager.value = index;
				dropdownManager.RefreshShownValue();
			}
			else
			{
				// The element's area gives the position and size of the rectangle, passed with the
				// phobia type chosen by the caller.
				phobiaRectManager.CreatingFinshedRectangle(rectEnum, phobiaElement.area.x, phobiaElement.area.y, phobiaElement.area.width, phobiaElement.area.height);
			}
		}
	}
	

	// disable the sound for switching images/videos
	public void ChangeSelectedUIClickSoundDisabling()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.disableImageSwitchSound = DisableSoundForSwitchingImages.isOn;
		}
	}
	
	// refreshes the UI interactivity four times a second
	public void Update()
	{
		if (Time.unscaledTime < lastUpdateTime)
			return;
		lastUpdateTime = Time.unscaledTime + updateTimer;
		RefreshUiInteractivity();
	}
	
	private int characterCount = 5;
	
	/// <summary>
	/// This method sets different variables depending; if the image is currently loaded
	/// </summary>
	public void HandleGps()
	{
		bool activeThumbnailInTimeline = CheckForActiveThumbnails();
		
		showGpsToggleButton.interactable =	activeThumbnailInTimeline;
		LatitudeInputField.interactable =	activeThumbnailInTimeline;
		LongitudeInputField.interactable =	activeThumbnailInTimeline;
		altitudeInputField.interactable =	activeThumbnailInTimeline;

		if (!activeThumbnailInTimeline)
		{
			showGpsInTheAppTitle.color = Color.gray;
			showGpsToggleButton.interactable = false;
		}
		else
		{
			// True only when both latitude and longitude read as zero or empty; either coordinate
			// alone is enough to enable the toggle.
			bool longLatValue = (LatitudeInputField.text == "0.000000" || LatitudeInputField.text == "") &&
			                    (LongitudeInputField.text == "0.000000" || LongitudeInputField.text == "");
			showGpsInTheAppTitle.color = longLatValue ? Color.gray : Color.white;
			showGpsToggleButton.interactable = !longLatValue;

			if (longLatValue && activeThumbnailInTimeline)
			{
				openInBrowser.interactable = false;
			}
			else
			{
				openInBrowser.interactable = true;
			}
		}
	}

	/// <summary>
	/// This method returns true if at least one thumbnail in the timeline is interactable
	/// </summary>
	public bool CheckForActiveThumbnails()
	{
		foreach (Transform child in timelineContent.transform)
		{
			Button thumbnailButton = child.GetComponent<Button>();
			if (thumbnailButton != null && thumbnailButton.interactable)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// This method sets the export screen status depending on whether the project has been saved
	/// </summary>
	public void HandleExportScreen()
	{
		if (string.IsNullOrEmpty(projectManager.projectFileNameAndPath))
		{
			exportStatusImage.color = Color.red;
			exportToProjectButton.interactable = false;
			exportStatusText.text = "Save the project first";
			exportCsvButton.interactable = false;
			noteForSavingTheProject.SetActive(true);
			return;
		}

		exportStatusImage.color = Color.green;
		exportToProjectButton.interactable = true;
		exportStatusText.text = "One click export";
		exportCsvButton.interactable = true;
		noteForSavingTheProject.SetActive(false);
	}
	
	/// <summary>
	/// Copies the name field into each selected image; the field's text also reaches this handler
	/// when it is filled after an image switch.
	/// </summary>
	public void ChangeSelectedNames()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.imageName = nameInputField.text;
		}
	}
	
	public void ChangeSelectedDescriptions()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.description = descriptionInputField.text;
		}
	}

	/// <summary>
	/// This method hanlde the content of imageformatdropdown
	/// Dependink on if posible in that specific image format
	/// Different Inputoptions are applicable or not
	/// </summary>
	/// <param name="index"></param>
	public void ImageFormatSelection(int index)
	{
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
		if (imageDrariTec == null)
		{
			return;
		}
		SelectImageFormatForImage(imageDrariTec, index);
	}

	/// <summary>
	/// This method is called when image format is changed for the current image or for all selected images
	/// </summary>
	public void ChangeSelectedImageFormats()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}
		
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			SelectImageFormatForImage(imageDrariTec, this.imageFormatDropdown.value);
		}
	}

	/// <summary>
	/// This method changes the image format for an image and enables or disables the respective
	/// input fields depending on if it is usable in the respective format
	/// input fields are those: Wall Curvature & Offset, Panorama Degrees, Start Rotation, Swap LR/BT Views   
	/// </summary>
    public void SelectImageFormatForImage(ImageDrariTec imageDrariTec, int index)
    {
	    // The dropdown's display text is mapped to an enum name before the format is set. The
	    // switch reads back imageDrariTec.imageFormat, so a name that SetImageFormat does not
	    // accept lands in the default branch, with everything greyed out.
	    string value = imageFormatDropdown.options[index].text;
	    // Display text to enum name, for example "Regular 2D" becomes "Regular_mono"; unmatched
	    // text passes through unchanged.
	    value = ClumsyNameChanger(value);
        imageDrariTec.SetImageFormat(value);
        
        switch (imageDrariTec.imageFormat)
        {
            // Side-by-side and top/bottom flat stereo: wall offset and the swap toggle are usable,
            // panorama degrees and start rotation are greyed.
            case ImageDrariTec.ImageFormat.Regular_3D:
            case ImageDrariTec.ImageFormat.Regular_3D_half:
            case ImageDrariTec.ImageFormat.Regular_3D_top_down:
            case ImageDrariTec.ImageFormat.Regular_3D_top_down_half:
	            cinemaWallSlider.interactable = true;
	            sliderValue.color = Color.white;
	            cinemaWallOffsetText.color =  Color.white;
	            cinemaWallSliderBackground.color = immerGalleryBlue;
	            panoramaHorizontalDegreesTittle.color = Color.gray;
	            panoramaHorizontalDegreesText.color = Color.gray;
	            panoramaHorizontalDegreesInputField.interactable = false;
	            startRotationText.color = Color.gray;
	            startRotationTittle.color = Color.gray;
	            startRotationValue.color = Color.gray;
	            startRotationSlider.interactable = false;
	            startRotationSlider.fillRect.GetComponent<Image>().color =Color.grey;
	            swapLRToggle.interactable = true;
	            swapLRText.color = Color.white;
                break;
            // Flat mono: like flat stereo, but there is no second view to swap, so the swap toggle
            // is greyed.
            case ImageDrariTec.ImageFormat.Regular_mono:
	            cinemaWallSlider.interactable = true;
	            sliderValue.color = Color.white;
	            cinemaWallOffsetText.color =  Color.white;
	            cinemaWallSliderBackground.color = immerGalleryBlue;
	            panoramaHorizontalDegreesTittle.color = Color.gray;
	            panoramaHorizontalDegreesText.color = Color.gray;
	            panoramaHorizontalDegreesInputField.interactable = false;
	            startRotationText.color = Color.gray;
	            startRotationTittle.color = Color.gray;
	            startRotationValue.color = Color.gray;
	            startRotationSlider.interactable = false;
	            startRotationSlider.fillRect.GetComponent<Image>().color = Color.grey;
	            swapLRToggle.interactable = false;
	            swapLRText.color = Color.gray;
                break;
            // Cylindrical stereo: panorama degrees and swap are usable, wall offset and start
            // rotation are greyed.
            case ImageDrariTec.ImageFormat.Cylinder_stereo_left_right:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_left_right_half:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_top_down:
            case ImageDrariTec.ImageFormat.Cylinder_stereo_top_down_half:
	            panoramaHorizontalDegreesTittle.color = Color.white;
	            panoramaHorizontalDegreesText.color = Color.white;
	            panoramaHorizontalDegreesInputField.interactable = true;
	            startRotationText.color = Color.gray;
	            startRotationTittle.color = Color.gray;
	            startRotationValue.color = Color.gray;
	            startRotationSlider.interactable = false;
	            startRotationSlider.fillRect.GetComponent<Image>().color = Color.grey;
	            cinemaWallSlider.interactable = false;
	            sliderValue.color =  Color.gray;
	            cinemaWallOffsetText.color =  Color.gray;
	            cinemaWallSliderBackground.color =  Color.gray;
	            swapLRToggle.interactable = true;
	            swapLRText.color = Color.white;
                break;
            // Cylindrical mono: only panorama degrees is usable.
            case ImageDrariTec.ImageFormat.Cylinder_mono:
	            panoramaHorizontalDegreesTittle.color = Color.white;
	            panoramaHorizontalDegreesText.color = Color.white;
	            panoramaHorizontalDegreesInputField.interactable = true;
	            startRotationText.color = Color.gray;
	            startRotationTittle.color = Color.gray;
	            startRotationValue.color = Color.gray;
	            startRotationSlider.interactable = false;
	            startRotationSlider.fillRect.GetComponent<Image>().color = Color.grey;
	            cinemaWallSlider.interactable = false;
	            sliderValue.color =  Color.gray;
	            cinemaWallOffsetText.color =  Color.gray;
	            cinemaWallSliderBackground.color =  Color.gray;
	            swapLRToggle.interactable = false;
	            swapLRText.color = Color.gray;
	            break;
            // Only these 360 formats enable start rotation; everything else is greyed.
            case ImageDrariTec.ImageFormat.VR_360_mono:
            case ImageDrariTec.ImageFormat.VR_360_mono_fisheye_left_right:
            case ImageDrariTec.ImageFormat.VR_360_mono_fisheye_top_down:
            case ImageDrariTec.ImageFormat.VR_360_stereo_left_right:
            case ImageDrariTec.ImageFormat.VR_360_stereo_top_down:
            case ImageDrariTec.ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right:
	            startRotationText.color = Color.white;
	            startRotationTittle.color = Color.white;
	            startRotationValue.color = Color.white;
	            startRotationSlider.interactable = true;
	            startRotationSlider.fillRect.GetComponent<Image>().color = immerGalleryBlue;
	            cinemaWallSlider.interactable = false;
	            sliderValue.color =  Color.gray;
	            cinemaWallOffsetText.color =  Color.gray;
	            cinemaWallSliderBackground.color =  Color.gray;
	            panoramaHorizontalDegreesTittle.color = Color.gray;
	            panoramaHorizontalDegreesText.color = Color.gray;
	            panoramaHorizontalDegreesInputField.interactable = false;
	            swapLRToggle.interactable = false;
	            swapLRText.color = Color.gray;
                break;
            // Every unlisted format lands here, including Unknown ("Automatic"), all VR180 formats
            // and the red/blue anaglyph, so all four format-dependent controls are greyed.
            default:
	            startRotationText.color = Color.gray;
	            startRotationTittle.color = Color.gray;
	            startRotationValue.color = Color.gray;
	            startRotationSlider.interactable = false;
	            startRotationSlider.fillRect.GetComponent<Image>().color = Color.gray;
	            cinemaWallSlider.interactable = false;
	            sliderValue.color =  Color.gray;
	            cinemaWallOffsetText.color =  Color.gray;
	            cinemaWallSliderBackground.color =  Color.gray;
	            panoramaHorizontalDegreesTittle.color = Color.gray;
	            panoramaHorizontalDegreesText.color = Color.gray;
	            panoramaHorizontalDegreesInputField.interactable = false;
	            swapLRToggle.interactable = false;
	            swapLRText.color =  Color.gray;
                break;
        }
    }
    
    
    /// <summary>
    /// This method is called when a new image is about to get loaded
    /// The purpose is to enable and disable input fields and also changing values from the ImageDrariTec into the input fields
    /// </summary>
    public void UpdateImageDrariTecAfterImageSwitch()
    {
	    Debug.Log("Now in UpdateImageDrariTecAfterImageSwitch");
	    ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
	    if (imageDrariTec == null)
	    {
		    return;
	    }

		// Special effects
		ImageDrariTec.ImageEnvironment imageEnvironmentEffect = imageDrariTec.imageEnvironment;
		string sfxValue = imageEnvironmentEffect.ToString();
		// Enum name to display text, for example StPatricksDay becomes "St. Patrick's Day"; if no
		// option matches, the dropdown keeps its previous selection.
		sfxValue = ClumsyNameChangerSFX(sfxValue);
		for (int i = 0; i < sfxDropdown.options.Count; i++)
		{
			if (sfxDropdown.options[i].text.Equals(sfxValue))
			{
				// Changing the index raises ChangeSelectedSFX, which sets the same effect on the
				// selected images.
				sfxDropdown.value = i;
				break;
			}
		}
		
		// phobia elements resets
		PhobiaRect.CleanRectList();
		
		// The previous image's rectangles are cleared just before this, so only this image's are
		// drawn. Acrophobia and claustrophobia pass PhobiaType.None.
		OtherSelection("acrophobia", acrophobiaDropdown, PhobiaRect.PhobiaType.None);
		OtherSelection("arachnophobia", arachnophobiaDropdown, PhobiaRect.PhobiaType.Arachnophobia);
		OtherSelection("carnophobia", carnophobiaDropdown, PhobiaRect.PhobiaType.Carnophobia);
		OtherSelection("claustrophobia", claustrophobiaDropdown, PhobiaRect.PhobiaType.None);
		OtherSelection("cynophobia", cynophobiaDropdown, PhobiaRect.PhobiaType.Cynophobia);
		OtherSelection("entomophobia", entomophobiaDropdown, PhobiaRect.PhobiaType.Entomophobia);
		OtherSelection("hematophobia", hematophobiaDropdown, PhobiaRect.PhobiaType.Hematophobia);
		// Images
		
		//update image format dropdown
		
        ImageDrariTec.ImageFormat format = imageDrariTec.imageFormat;
        
        string enumTypeValue = format.ToString();
        
        // Reverse mapping for the format dropdown, matched against the option text exactly; no
        // match leaves the dropdown unchanged.
        enumTypeValue = ClumsyNameChangerForImageFormat(enumTypeValue);

        for (int i = 0; i < imageFormatDropdown.options.Count; i++)
        {
            Debug.Log("UpdateImageDrariTecAfterImageSwitch. options[" + i + "]: " +imageFormatDropdown.options[i].text);
            if (imageFormatDropdown.options[i].text.Equals(enumTypeValue))
            {
                imageFormatDropdown.value = i;
                break;
            }
        }

		// prefill the image name from its file name if the image lacks a name
        if (string.IsNullOrEmpty(imageDrariTec.imageName) && !string.IsNullOrEmpty(imageDrariTec.imageURL))
        {
	        try
	        {
		        // An image without a name gets its file name without extension, so ".../beach.jpg"
		        // shows "beach". Setting the text raises ChangeSelectedNames, and the next refresh
		        // stores it in the current image; an exception from the path call is logged and
		        // the field keeps its previous text.
		        nameInputField.text = Path.GetFileNameWithoutExtension(imageDrariTec.imageURL);

	        }
	        catch (Exception e)
	        {
		        Debug.Log($"{nameof(GrayOutButtons)} exception: {e.Message}");
	        }
        }
        else
        {
	        nameInputField.text = imageDrariTec.imageName;
        }
		    
        descriptionInputField.text = imageDrariTec.description;
        copyrightInputField.text = imageDrariTec.copyright;
        copyrightToggleButton.isOn = imageDrariTec.showCopyright;
        imageAutoswitchInputField.text = imageDrariTec.autoSwitchToNextImageSeconds.ToString(CultureInfo.InvariantCulture);
        panoramaHorizontalDegreesInputField.text = imageDrariTec.cylinderPanoramaHorizontalDegrees.ToString(CultureInfo.InvariantCulture);
        ambientBackgroundForLovFovToggle.isOn = !imageDrariTec.disabledBackgroundForLowFov;
        allowMoreAliasingToggle.isOn = imageDrariTec.allowMoreAliasing;
        // Set without notify, so loading an image does not push this flag to the selected images.
        lowerMusicDuringVoiceOver.SetIsOnWithoutNotify(imageDrariTec.lowerMusicDuringVoiceover);
        showExifInformationToggle.isOn = imageDrariTec.showExif;
        // The label is written without a degree sign, so it matches the start-rotation comparison
        // in UpdateImageDrariTec.
        startRotationValue.text = imageDrariTec.startRotationOffsetFor360.ToString(CultureInfo.InvariantCulture);
        startRotationSlider.value = imageDrariTec.startRotationOffsetFor360;
        minimumAge.text = imageDrariTec.minimumAgeRequiredToWatch.ToString(CultureInfo.InvariantCulture);
        cinemaWallSlider.value = imageDrariTec.cinemaWallOffset;
        showGpsToggleButton.isOn = imageDrariTec.showGPS;
        
        // Six decimals, matching the "F6" comparisons in UpdateImageDrariTec and the "0.000000"
        // test in HandleGps.
        LongitudeInputField.text = imageDrariTec.gpsLongLatAltitude.x.ToString("F6", CultureInfo.InvariantCulture);
        LatitudeInputField.text = imageDrariTec.gpsLongLatAltitude.y.ToString("F6", CultureInfo.InvariantCulture);
        altitudeInputField.text = imageDrariTec.gpsLongLatAltitude.z.ToString(CultureInfo.InvariantCulture);

        environmentEffectColor.color = imageDrariTec.imageEnvironmentEffectColor;

        // Set without notify so ChangeSelectedBackgroundAudio does not run and clear the selected
        // images' clips while an image is being loaded.
        backgroundAudioPath.SetTextWithoutNotify(imageDrariTec.audioBackgroundFile);
        voiceoverAudioPath.SetTextWithoutNotify(imageDrariTec.audioVoiceOverFile);
        backgroundLoopButton.isOn = imageDrariTec.loopAudioBackground;
        voiceoverLoopButton.isOn = imageDrariTec.loopAudioVoiceOver;
        DisableSoundForSwitchingImages.isOn = imageDrariTec.disableImageSwitchSound;
        backgroundVolumeSlider.value = imageDrariTec.scaleAudioBackgroundVolume;
        voiceoverVolumeSlider.value = imageDrariTec.scaleAudioVoiceOverVolume;
        BuiltInDropdownFromPath(imageDrariTec.audioBackgroundFile);
        
        // check if the background audio file is valid 

        if (!string.IsNullOrEmpty(imageDrariTec.audioBackgroundFile) && !imageDrariTec.audioBackgroundFile.Equals("empty"))
        {
	        // A missing file is flagged only for paths that are neither empty nor the literal
	        // "empty", and paths starting with "Assets" (built-in sounds) are not flagged even
	        // when FileHelper.Exists reports false.
	        if (!FileHelper.Exists(imageDrariTec.audioBackgroundFile) &&
	            !imageDrariTec.audioBackgroundFile.StartsWith("Assets"))
	        {
		        Debug.Log("Background audio file " + imageDrariTec.audioBackgroundFile + " does not exist!");
		        backgroundAudioInvalidFile.enabled = true;
	        }
	        else
	        {
		        backgroundAudioInvalidFile.enabled = false;
	        }
        }
        else
        {
	        backgroundAudioInvalidFile.enabled = false;
        }

        // check if the voiceover audio file is valid
        if (!string.IsNullOrEmpty(imageDrariTec.audioVoiceOverFile) && !imageDrariTec.audioVoiceOverFile.Equals("empty"))
        {
	        // The voice-over check has no "Assets" exception; built-in sounds are refused as
	        // voice-over by the handlers below.
	        if (!FileHelper.Exists(imageDrariTec.audioVoiceOverFile))
	        {
		        Debug.Log("Voice-over audio file " + imageDrariTec.audioVoiceOverFile + " does not exist!");
		        voiceoverAudioInvalidFile.enabled = true;
	        }
	        else
	        {
		        voiceoverAudioInvalidFile.enabled = false;
	        }
        }
        else
        {
	        voiceoverAudioInvalidFile.enabled = false;
        }

        showTimeToggle.isOn = imageDrariTec.showTime;
        showDateToggle.isOn = imageDrariTec.showDate;
        showOnlyYearToggle.isOn = imageDrariTec.showOnlyYear;
        swapLRToggle.isOn = imageDrariTec.swapLeftRight;
        // Refreshes last, after every control holds this image's values, so the write-back in
        // UpdateImageDrariTec copies the loaded state rather than the previous image's.
        RefreshUiInteractivity();
    }

    /// <summary>
    /// This method shows the invalid file hint if the voice-over audio file of the current image does not exist
    /// </summary>
    public void CheckForValidVoiceOverFile()
    {
	    ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
	    if (imageDrariTec == null)
	    {
		    return;
	    }

	    if (!string.IsNullOrEmpty(imageDrariTec.audioVoiceOverFile) && !imageDrariTec.audioVoiceOverFile.Equals("empty"))
	    {
		    voiceoverAudioInvalidFile.enabled = !FileHelper.Exists(imageDrariTec.audioVoiceOverFile);
		    return;
	    }
	    voiceoverAudioInvalidFile.enabled = false;
    }

    /// <summary>
    /// This method shows the invalid file hint if the background audio file of the current image does not exist
    /// </summary>
    public void CheckForValidBackgroundAudioFile()
    {
	    ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
	    if (imageDrariTec == null)
	    {
		    return;
	    }

	    if (!string.IsNullOrEmpty(imageDrariTec.audioBackgroundFile) && !imageDrariTec.audioBackgroundFile.Equals("empty"))
	    {
		    backgroundAudioInvalidFile.enabled = !FileHelper.Exists(imageDrariTec.audioBackgroundFile) &&
		                                         !imageDrariTec.audioBackgroundFile.StartsWith("Assets");
		    return;
	    }
	    backgroundAudioInvalidFile.enabled = false;
    }

    /// <summary>
    /// This method is responsible for setting the audio dropdown menu to the currently selected audio file when a new image is loaded in
    /// </summary>
    /// <param name="audioFilePath">string: the image's audio file</param>
    void BuiltInDropdownFromPath(string audioFilePath)
    {
	    int index = 0;
	    if (!string.IsNullOrEmpty(audioFilePath) && FileHelper.isResourceFile(audioFilePath))
	    {
		    string fileName = Path.GetFileNameWithoutExtension(audioFilePath);
		    for (int i = 0; i < builtInSounds.options.Count; i++)
		    {
			    if (builtInSounds.options[i].text.Equals(fileName, StringComparison.OrdinalIgnoreCase))
			    {
				    index = i;
				    break;
			    }
		    }
	    }
	    builtInSounds.SetValueWithoutNotify(index);
    }
    
    /// <summary>
    /// Dropdown text to enum name for image formats. The strings must equal the option text
    /// exactly, spacing included, and must stay the inverse of ClumsyNameChangerForImageFormat, or
    /// an image's format will not round-trip through the dropdown.
    /// </summary>
    private string ClumsyNameChanger(string nameToBeChanged)
    {
        if (nameToBeChanged.Equals("Automatic"))
        {
            return ImageDrariTec.ImageFormat.Unknown.ToString();
        }
        if (nameToBeChanged.Equals("Regular 2D"))
        {
            return ImageDrariTec.ImageFormat.Regular_mono.ToString();
        }
        if (nameToBeChanged.Equals("VR180 Stereo L/R equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_left_right.ToString();
        }
        if (nameToBeChanged.Equals("VR360 mono equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_360_mono.ToString();
        }
        if (nameToBeChanged.Equals("VR180 mono equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_180_mono.ToString();
        }
        if (nameToBeChanged.Equals("VR180 mono fisheye"))
        {
            return ImageDrariTec.ImageFormat.VR_180_mono_fisheye.ToString();
        }
        if (nameToBeChanged.Equals("VR180 stereo T/B equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_top_down.ToString();
        }
        if (nameToBeChanged.Equals("VR180 stereo L/R fisheye"))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_left_right.ToString();
        }
        if (nameToBeChanged.Equals("VR180 stereo T/B  fisheye"))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_top_down.ToString();
        }
        if (nameToBeChanged.Equals("VR180 stereo from .vr.jpg"))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right.ToString();
        }
        if (nameToBeChanged.Equals("VR180 stereo L/R Canon 5.2mm lens"))
        {
            return ImageDrariTec.ImageFormat.VR_180_stereo_left_right_canon52.ToString();
        }
        if (nameToBeChanged.Equals("VR360 mono L/R fisheye"))
        {
            return ImageDrariTec.ImageFormat.VR_360_mono_fisheye_left_right.ToString();
        }
        if (nameToBeChanged.Equals("VR360 mono T/B fisheye"))
        {
            return ImageDrariTec.ImageFormat.VR_360_mono_fisheye_top_down.ToString();
        }
        if (nameToBeChanged.Equals("VR360 stereo L/R equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_360_stereo_left_right.ToString();
        }
        if (nameToBeChanged.Equals("VR360 stereo T/B equirect."))
        {
            return ImageDrariTec.ImageFormat.VR_360_stereo_top_down.ToString();
        }
        if (nameToBeChanged.Equals("VR360 stereo from .vr.jpg"))
        {
            return ImageDrariTec.ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right.ToString();
        }
        if (nameToBeChanged.Equals("Regular 3D L/R"))
        {
            return ImageDrariTec.ImageFormat.Regular_3D.ToString();
        }
        if (nameToBeChanged.Equals("Regular 3D half L/R"))
        {
            return ImageDrariTec.ImageFormat.Regular_3D_half.ToString();
        }
        if (nameToBeChanged.Equals("Regular 3D T/B"))
        {
            return ImageDrariTec.ImageFormat.Regular_3D_top_down.ToString();
        }
        if (nameToBeChanged.Equals("Regular 3D half T/B"))
        {
            return ImageDrariTec.ImageFormat.Regular_3D_top_down_half.ToString();
        }
        if (nameToBeChanged.Equals("Regular 3D red/blue anaglyph"))
        {
            return ImageDrariTec.ImageFormat.Regular_3D_anaglyph.ToString();
        }
        if (nameToBeChanged.Equals("Cylindrical 2D Panorama"))
        {
            return ImageDrariTec.ImageFormat.Cylinder_mono.ToString();
        }
        if (nameToBeChanged.Equals("Cylindrical 3D Panorama L/R"))
        {
            return ImageDrariTec.ImageFormat.Cylinder_stereo_left_right.ToString();
        }
        if (nameToBeChanged.Equals("Cylindrical 3D Panorama half L/R"))
        {
            return ImageDrariTec.ImageFormat.Cylinder_stereo_left_right_half.ToString();
        }
        if (nameToBeChanged.Equals("Cylindrical 3D Panorama T/B"))
        {
            return ImageDrariTec.ImageFormat.Cylinder_stereo_top_down.ToString();
        }
        if (nameToBeChanged.Equals("Cylindrical 3D Panorama half T/B"))
        {
            return ImageDrariTec.ImageFormat.Cylinder_stereo_top_down_half.ToString();
        }
        return nameToBeChanged;
    }

    /// <summary>
    /// Enum name to dropdown text for effects, the inverse of ClumsyNameChangerForSFX; Unknown
    /// shows as "None", and names not listed are returned unchanged.
    /// </summary>
    private string ClumsyNameChangerSFX(string nameToBeChanged)
    {
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.StPatricksDay.ToString()))
	    {
		    return "St. Patrick's Day";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.HotAirBalloons.ToString()))
	    {
		    return "Hot Air Balloons";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.MeadowNoButterflies.ToString()))
	    {
		    return "Meadow no Butterflies";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.Unknown.ToString()))
	    {
		    return "None";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.HotAirBalloonsBirds.ToString()))
	    {
		    return "Hot Air Balloons & Birds";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.HotAirBalloonsEgo.ToString()))
	    {
		    return "Hot Air Balloons & Ego";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.HotAirBalloonsBirdsEgo.ToString()))
	    {
		    return "Hot Air Balloons & Birds & Ego";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.UnderwaterNoAnimals.ToString()))
	    {
		    return "Underwater no Animals";
	    }
	    if (nameToBeChanged.Equals(ImageDrariTec.ImageEnvironment.HotAirBalloonsOnlyEgo.ToString()))
	    {
		    return "Hot Air Balloons only Ego";
	    }
	    return nameToBeChanged;
    }
    
    /// <summary>
    /// Enum name to dropdown text for image formats, the inverse of ClumsyNameChanger; Unknown
    /// shows as "Automatic".
    /// </summary>
    private string ClumsyNameChangerForImageFormat(string nameToBeChanged)
    {
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Unknown.ToString()))
        {
            return "Automatic";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_mono.ToString()))
        {
            return "Regular 2D";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_left_right.ToString()))
        {
            return "VR180 Stereo L/R equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_mono.ToString()))
        {
            return "VR360 mono equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_mono.ToString()))
        {
            return "VR180 mono equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_mono_fisheye.ToString()))
        {
            return "VR180 mono fisheye";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_top_down.ToString()))
        {
            return "VR180 stereo T/B equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_left_right.ToString()))
        {
            return "VR180 stereo L/R fisheye";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_fisheye_top_down.ToString()))
        {
            return "VR180 stereo T/B  fisheye";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_VR_DOT_JPG_left_right.ToString()))
        {
            return "VR180 stereo from .vr.jpg";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_180_stereo_left_right_canon52.ToString()))
        {
            return "VR180 stereo L/R Canon 5.2mm lens";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_mono_fisheye_left_right.ToString()))
        {
            return "VR360 mono L/R fisheye";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_mono_fisheye_top_down.ToString()))
        {
            return "VR360 mono T/B fisheye";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_stereo_left_right.ToString()))
        {
            return "VR360 stereo L/R equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_stereo_top_down.ToString()))
        {
            return "VR360 stereo T/B equirect.";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.VR_360_stereo_VR_DOT_JPG_left_right.ToString()))
        {
            return "VR360 stereo from .vr.jpg";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_3D.ToString()))
        {
            return "Regular 3D L/R";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_3D_half.ToString()))
        {
            return "Regular 3D half L/R";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_3D_top_down.ToString()))
        {
            return "Regular 3D T/B";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_3D_top_down_half.ToString()))
        {
            return "Regular 3D half T/B";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Regular_3D_anaglyph.ToString()))
        {
            return "Regular 3D red/blue anaglyph";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Cylinder_mono.ToString()))
        {
            return "Cylindrical 2D Panorama";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Cylinder_stereo_left_right.ToString()))
        {
            return "Cylindrical 3D Panorama L/R";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Cylinder_stereo_left_right_half.ToString()))
        {
            return "Cylindrical 3D Panorama half L/R";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Cylinder_stereo_top_down.ToString()))
        {
            return "Cylindrical 3D Panorama T/B";
        }
        if (nameToBeChanged.Equals(ImageDrariTec.ImageFormat.Cylinder_stereo_top_down_half.ToString()))
        {
            return "Cylindrical 3D Panorama half T/B";
        }
        return nameToBeChanged;
    }
   
   /// <summary>
   /// the method enables or disables input fields depending if a thumbnail is active in the time line
   /// </summary>
	public void RefreshUiInteractivity()
	{
		// background audio controls
		UpdateBackgroundAudioControls();
		
		// voice-over audio controls
		UpdateVoiceoverAudioControls(); 

		// calendar buttons
		UpdateCalendarButtons();

		// writes the ui values into the current image
		UpdateImageDrariTec();
		
		// disable Blur stronger for moire-aliasing, panorama immersive enviroment, exif screen for videos
		UpdateImageOnlyToggles();
		
		// gps controls
		HandleGps();
		
	}

	/// <summary>
	/// This method gets called when you select the audio by writing the path in the input field
	/// It stores the entered path in all selected images and resets their loaded clip
	/// </summary>
	public void ChangeSelectedBackgroundAudio()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		string backgroundAudioPath = this.backgroundAudioPath.text;
		if (!FileHelper.isResourceFile(backgroundAudioPath))
		{
			builtInSounds.SetValueWithoutNotify(0);
		}
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			if (!imageDrariTec.audioBackgroundFile.Equals(backgroundAudioPath))
			{
				imageDrariTec.audioBackgroundFile = backgroundAudioPath;
				imageDrariTec.audioBackgroundClip = null;
			}
		}
	}
	
	/// <summary>
	/// Resource paths are refused as voice-over: the error is logged and both the field and the
	/// stored path become empty.
	/// </summary>
	public void ChangeSelectedVoiceOverAudio()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		string audioVoiceOverFile = voiceoverAudioPath.text;
		if (FileHelper.isResourceFile(audioVoiceOverFile))
		{
			Debug.LogError("Built-in Resources audio cannot be used as a voice-over. Please select an external audio file.");
			audioVoiceOverFile = string.Empty;
			voiceoverAudioPath.SetTextWithoutNotify(string.Empty);
		}
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			// As for the background, a changed path drops the old clip, so it is not played
			// under the new path.
			if (!imageDrariTec.audioVoiceOverFile.Equals(audioVoiceOverFile))
				imageDrariTec.audioVoiceOverClip = null;
			imageDrariTec.audioVoiceOverFile = audioVoiceOverFile;
		}
	}
	/// <summary>
	/// Clears the voice-over for every selected image, since built-in sounds are not allowed there.
	/// </summary>
	public void ChangeSelectedVoiceOverBuiltInSound()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		Debug.LogError("Built-in Resources audio cannot be used as a voice-over. Please select an external audio file.");
		voiceoverAudioPath.SetTextWithoutNotify(string.Empty);
		
		foreach (var imageDrariTec in ImageSelector.currentlySelected)
		{
			imageDrariTec.audioVoiceOverFile = string.Empty;
			imageDrariTec.audioVoiceOverClip = null;
		}
	}
	
	/// <summary>
	/// Counts every timeline child, interactable or not, unlike CheckForActiveThumbnails.
	/// </summary>
	public bool IsTimelineContentNotEmpty()
	{
		return timelineContent.transform.childCount > 0;
	}
	
	/// <summary>
	/// Turns a built-in dropdown index into a path ("None" gives an empty path), stops background
	/// playback, then applies the path to the selection, or to the current image when nothing is
	/// selected. Each clip is reset, and for a non-empty path a loader coroutine runs on this
	/// component for each image.
	/// </summary>
	public void BuiltInAudioSelection(int index)
	{
		string selectedValue = builtInSounds.options[index].text;
		
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
		if (imageDrariTec == null)
		{
			return;
		}
		
		string path;
		if (selectedValue == "None")
		{
			path = string.Empty;
		}
		else
		{
			path = assetAudioPath + selectedValue + ".mp3";
		}

		// Set without notify, so ChangeSelectedBackgroundAudio does not run a second time for the
		// same path.
		backgroundAudioPath.SetTextWithoutNotify(path);

		audioPlaybackManager.BackgroundAudioStop();

		if (ImageSelector.currentlySelected.Count > 0)
		{
			foreach (var selectedDrariTec in ImageSelector.currentlySelected)
			{
				selectedDrariTec.audioBackgroundFile = path;
				selectedDrariTec.audioBackgroundClip = null;
				if (!string.IsNullOrEmpty(path))
				{
					StartCoroutine(soundLoader.loadClip(path, selectedDrariTec, true));
				}
			}
		}
		else
		{
			imageDrariTec.audioBackgroundFile = path;
			imageDrariTec.audioBackgroundClip = null;

			if (!string.IsNullOrEmpty(path))
			{
				StartCoroutine(soundLoader.loadClip(path, imageDrariTec, true));
			}
		}
	}
	
	/// <summary>
	/// This method applies the built-in background sound chosen in the dropdown to the selected images
	/// </summary>
	public void ChangeSelectedBackgroundBuiltInSound()
	{
		if (ImageSelector.currentlySelected.Count < 1)
		{
			return;
		}

		BuiltInAudioSelection(builtInSounds.value);
	}

	/// <summary>
	/// This method enables or disables the background audio controls depending on whether a background audio path is set
	/// and whether a thumbnail is active in the timeline
	/// </summary>
	private void UpdateBackgroundAudioControls()
	{
		// background audio
		bool audioPathHasContent = !string.IsNullOrEmpty(backgroundAudioPath.text); 
		bool activeThumbnailInTimeline = CheckForActiveThumbnails(); 
		
		backgroundCloseButton.interactable = audioPathHasContent;
		backgroundPlayButton.interactable = audioPathHasContent;
		backgroundPlayButton.interactable = audioPathHasContent;
		backgroundLoopButton.interactable = audioPathHasContent;
		backgroundVolumeSlider.interactable = audioPathHasContent;
		backgroundTimelineSlider.interactable = audioPathHasContent;

		if (audioPathHasContent)
		{
			backgroundVolumeSliderFillImage.color = immerGalleryBlue;
			backgroundVolumeIcon.color = backgroundVolumeSlider.value == 0 ? Color.gray : immerGalleryBlue;
		}
		else
		{
			backgroundVolumeIcon.color = Color.gray;
			backgroundVolumeSliderFillImage.color = Color.gray;
		}
		
		if (timelineContent.transform.childCount == 0  || !activeThumbnailInTimeline)
		{
			backgroundBrowseButton.interactable = false;
			voiceoverBrowseButton.interactable = false;
			builtInSounds.interactable = false;
			if (ButtonPauser.applyAudioToAllButtonIsAllowedToBeInteractable)
			{
				applyBackgroundAudioToAll.interactable = false;
			}
		}
		else
		{
			backgroundBrowseButton.interactable = true;
			voiceoverBrowseButton.interactable = true;
			builtInSounds.interactable = true;
			if (ButtonPauser.applyAudioToAllButtonIsAllowedToBeInteractable)
			{
				applyBackgroundAudioToAll.interactable = true;
			}
			
		}
	}

	/// <summary>
	/// the method includes checks that are applied if the voiceover audio file contains information
	/// </summary>
	private void UpdateVoiceoverAudioControls()
	{
		bool voiceoverAudioPathHasContent = !string.IsNullOrEmpty(voiceoverAudioPath.text);
		
		// gray out trash button for voiceover audio
		voiceoverCloseButton.interactable = voiceoverAudioPathHasContent;
		voiceoverPlayButton.interactable = voiceoverAudioPathHasContent;
		voiceoverPlayButton.interactable = voiceoverAudioPathHasContent;
		voiceoverLoopButton.interactable = voiceoverAudioPathHasContent;
		voiceoverVolumeSlider.interactable = voiceoverAudioPathHasContent;
		voiceoverTimelineSlider.interactable = voiceoverAudioPathHasContent;

		if (voiceoverAudioPathHasContent)
		{
			voiceoverVolumeSliderFillImage.color = immerGalleryBlue;
			voiceoverVolumeIcon.color = voiceoverVolumeSlider.value == 0 ? Color.gray : immerGalleryBlue;
		}
		else
		{
			voiceoverVolumeSliderFillImage.color = Color.gray;
			voiceoverVolumeIcon.color = Color.gray;
		}
	}

	/// <summary>
	/// This method enables or disables the calendar buttons depending on the active thumbnails and the current image's date
	/// </summary>
	private void UpdateCalendarButtons()
	{
		bool activeThumbnailInTimeline = CheckForActiveThumbnails();
		if (ButtonPauser.applyTimeAndDateButtonIsAllowedToBeInteractable)
		{
			calendarApplyButton.interactable = activeThumbnailInTimeline;
		}

		calendarClearButton.interactable = showTimeAndDate.enabled && activeThumbnailInTimeline;

		if (ButtonPauser.resetTimeAndDateButtonIsAllowedToBeInteractable)
		{
			calendarDefaultTimeAndDateButton.interactable = LocalGallery.currentImageDrariTec != null &&
			                                                !string.IsNullOrEmpty(LocalGallery.currentImageDrariTec.jpegDateTime);
		}
	}
	
	/// <summary>
	/// This method sets the chosen special effect for the current image and enables the color picker only for effects that support a color
	/// </summary>
	/// <param name="index"></param>
	public void SpecialEffectsDisableButton(int index)
	{
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;
		if (imageDrariTec == null)
		{
			return;
		}
		
		string value = sfxDropdown.options[index].text;
		
		value = ClumsyNameChangerForSFX(value);
		
		imageDrariTec.SetImageEnvironment(value);
			
		ImageDrariTec.ImageEnvironment imageEnvironmentEffect = imageDrariTec.imageEnvironment;

		// These effects take a colour; every other effect, including Unknown, greys out the colour
		// picker and eyedropper.
		switch (imageEnvironmentEffect)
		{
			case ImageDrariTec.ImageEnvironment.Meadow:
			case ImageDrariTec.ImageEnvironment.MeadowNoButterflies:
			case ImageDrariTec.ImageEnvironment.Underwater:
			case ImageDrariTec.ImageEnvironment.UnderwaterNoAnimals:
			case ImageDrariTec.ImageEnvironment.Black:
			case ImageDrariTec.ImageEnvironment.White:
			case ImageDrariTec.ImageEnvironment.DimWhite:
			case ImageDrariTec.ImageEnvironment.StPatricksDay:
			case ImageDrariTec.ImageEnvironment.Xmas:
				colorPicker.interactable = true;
				eyeDropper.interactable = true;
				environmentEffectText.color = Color.white;
				eyeDropperIcon.color = immerGalleryBlue;
				break;
			default:
				colorPicker.interactable = false;
				eyeDropper.interactable = false;
				environmentEffectText.color = Color.gray;
				eyeDropperIcon.color = Color.gray;
				break;
		}
	}

	/// <summary>
	/// this method converts the readable effect names shown to users into enum values
	/// </summary>
	/// <param name="audioEnumValue"></param>
	/// <returns></returns>
	string ClumsyNameChangerForSFX(string audioEnumValue)
	{
		if (audioEnumValue.Equals("St. Patrick's Day"))
		{
			return ImageDrariTec.ImageEnvironment.StPatricksDay.ToString();
		}
		if (audioEnumValue.Equals("Hot Air Balloons"))
		{
			return ImageDrariTec.ImageEnvironment.HotAirBalloons.ToString();
		}
		if (audioEnumValue.Equals("Meadow no Butterflies"))
		{
			return ImageDrariTec.ImageEnvironment.MeadowNoButterflies.ToString();
		}
		if (audioEnumValue.Equals("None"))
		{
			return ImageDrariTec.ImageEnvironment.Unknown.ToString();
		}
		if (audioEnumValue.Equals("Hot Air Balloons & Birds"))
		{
			return ImageDrariTec.ImageEnvironment.HotAirBalloonsBirds.ToString();
		}
		if (audioEnumValue.Equals("Hot Air Balloons & Ego"))
		{
			return ImageDrariTec.ImageEnvironment.HotAirBalloonsEgo.ToString();
		}
		if (audioEnumValue.Equals("Hot Air Balloons & Birds & Ego"))
		{
			return ImageDrariTec.ImageEnvironment.HotAirBalloonsBirdsEgo.ToString();
		}
		if (audioEnumValue.Equals("Underwater no Animals"))
		{
			return ImageDrariTec.ImageEnvironment.UnderwaterNoAnimals.ToString();
		}
		if (audioEnumValue.Equals("Hot Air Balloons only Ego"))
		{
			return ImageDrariTec.ImageEnvironment.HotAirBalloonsOnlyEgo.ToString();
		}
		return audioEnumValue;
	}

	/// <summary>
	/// The ambient background, EXIF and aliasing toggles are usable only for a current image that
	/// is not a video; with no current image they are disabled.
	/// </summary>
	private void UpdateImageOnlyToggles()
	{
		ImageDrariTec imageDrariTec = LocalGallery.currentImageDrariTec;

		bool imageIsNotVideo = imageDrariTec != null && !LocalGallery.isVideo(imageDrariTec.imageURL);

		ambientBackgroundForLovFovToggle.interactable = imageIsNotVideo ;
		showExifInformationToggle.interactable = imageIsNotVideo ;
		allowMoreAliasingToggle.interactable = imageIsNotVideo;
	}
}
