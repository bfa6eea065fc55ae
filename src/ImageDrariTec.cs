using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ExifLibrary;
using OpenCVForUnity.CoreModule;
using OpenCVForUnity.ImgprocModule;
using OpenCVForUnity.Calib3dModule;
using OpenCVForUnity.ImgcodecsModule;

public partial class ImageDrariTec : MonoBehaviour {
  // CONSTANTS
  public const float minTimeAutoSwitchSeconds = 3f;
  /// <summary>
  /// Bounds for cylinderPanoramaHorizontalDegrees, whose default of 180 lies inside them.
  /// </summary>
  public const float minCylinderPanormaDegrees = 50f;
  public const float maxCylinderPanormaDegrees = 360f;

  public Texture2D image = null;
  /// <summary>
  /// Not serialized, so a saved or duplicated component never claims a texture it did not create;
  /// it starts as not owning.
  /// </summary>
  [NonSerialized] bool ownsImageTexture = false;
  public Texture2D image2 = null;
  public Texture2D imageThumbnail = null;  // Used in Cinema & Panel scene. It's one of the images in item icon (small or big)
  public Texture2D imageThumbnailMedium = null;  // Used in Cinema scene. It's one of the images in item icon (small or big)
  public Texture2D depthImage = null;  // Used in Cinema
  public Sprite mapSprite = null;
  public AudioClip audioBackgroundClip = null;
  public AudioClip audioVoiceOverClip = null;
  public bool loopAudioVoiceOver = false;
  public int delayAudioBackgroundPlaybackMs = 0;  // For instance if the voice over is 9 seconds and the music should only start after that then this value should be set to 9 000.
  public int delayAudioVoiceOverPlaybackMs = 0;  // For instance if the voice over is 9 seconds and the music should only start after that then this value should be set to 9 000.
  /// <summary>
  /// 0 means auto switch is off; minTimeAutoSwitchSeconds gives the smallest intended interval.
  /// </summary>
  public float autoSwitchToNextImageSeconds = 0f;  // value is set to 0 when auto switch is disabled

  public bool mapProvided = false;
  public ImageFormat imageFormat = ImageFormat.VR_180_mono_fisheye;

  // Top menu filter item:
  public ImageFilter imageFilter = ImageFilter.None;
  public ImageEnvironment imageEnvironment = ImageEnvironment.Unknown;
  const int DescriptionMaxLength = 300;
  const int CopyrightMaxLength = 60;
  const int DefaultFormatValue = 100;

  public bool showCopyright = false;
  public bool showOnlyYear = false;
  // Cinema scene:
  public bool drariTecInfoHasBeenLoaded = false;
  public float compassDirection = 0;
  public float startRotationOffsetFor360 = 0;
  // The blendMode is used when the end of one panorama that wraps 360 degrees is attached to another image. The Blend mode defines the ransition between one image and another.

  public BlendMode blendMode = BlendMode.Blend;
  public float blendTime = 0.4f;  // seconds
  public float blendOffset;
  public bool swapLeftRight = false;
  public bool trimFilenameStart = true;
  public bool forceKeepRotationOff = false;


  // Technique
  public bool disableImageSwitchSound = false;
  public int minimumAgeRequiredToWatch = 0;
  public int internalInt0 = 0;

  // JPeg file properties. Not Exif, just Jpeg and XMP
  public int jpegWidth = 0;
  public int jpegHeight = 0;
  public int jpegOriginalWidth = 0;
  public int jpegOriginalHeight = 0;
  public float jpegGPSLatitude = 0;
  public float jpegGPSLongitude = 0;
  public float jpegGPSAltitude = 0;
  public bool jpegFoundXMP = false;
  public bool jpegHasGAudio = false;

  // XMP tags:

  public int jpegXmpCroppedAreaImageWidth = 0;
  public int jpegXmpCroppedAreaImageHeight = 0;
  public int jpegFullPanoWidth = 0;
  public int jpegFullPanoHeight = 0;
  public float jpegPoseHeadingDegrees = 0;
  /// <summary>
  /// Needed because a heading of 0 is a valid value, so 0 alone cannot tell a missing tag from true
  /// north.
  /// </summary>
  public bool hasJpegPoseHeadingDegrees = false;  // because Xmp PoseHeadingDegrees should initialize to 0 degrees if not found
  public float jpegInitialViewHeadingDegrees = 0;
  public bool hasJpegInitialViewHeadingDegrees = false;  // because Xmp jpegInitialViewHeadingDegrees should initialize to 0 degrees if not found
  public float cinemaWallOffset = 0;
  public bool disabledBackgroundForLowFov = false;  // Set when the field of view is lower than 90 and we only want to show the image on a flat plate floating inside the environment
  public bool forceHighestResolution = false;
  /// <summary>
  /// Keeps a countdown reset from also firing a switch to the next file.
  /// </summary>
  public bool autoSwitchNextCountdownSet = false;  // this is required in case the countdown is reset before the countdown reaches a switcg to next file

  public bool internalIsMPO = false;
  public float cylinderPanoramaHorizontalDegrees = 180;

  // DrariTec public variables and support functions

  public ImageRotation imageRotation = ImageRotation.None;
  public bool allowMoreAliasing = false;

  public string imageName = ""; // image name (for lists and titles)  
  public string originalURL = ""; // original URL
  public string imageURL = ""; // image URL
  public string depthImageURL = ""; // depth image url
  public string imageThumbURL = ""; // the draritec image thumb
  public string imageThumbMediumURL = ""; // the draritec image thumb medium


  // Audio file options:
  // - background audio file local path (or blank: "")
  public string audioBackgroundFile = "";
  // - store original background audio filename
  public string audioBackgroundFileOriginal = "";
  public bool loopAudioBackground = true;
  // - voice over audio file local path (or blank: "")
  public string audioVoiceOverFile = "";
  /// <summary>
  /// Volumes are scale factors applied to the audio. The defaults keep the voice-over louder than
  /// the background music.
  /// </summary>
  public float scaleAudioBackgroundVolume = 0.1f;
  public float scaleAudioVoiceOverVolume = 0.2f;


  // DrariTec image information
  public Vector2 imageResolution = new Vector2(0f, 0f);
  public Color imageEnvironmentEffectColor = new Color(1f, 1f, 1f);

  public string description = "";
  public string metaData = "";
  public string copyright = "";


  // Blue store information        
  public bool showGPS = true;
  public bool showExif = true;
  public bool showDate = true;
  public bool showTime = true;

  // jpg metadata
  public string jpegDateTime = "empty";
  public string jpegDateTimeOriginal = "empty";

  public string aesPassword = "";
  public string aesInitVector = "";


  // jpg/video gps metadata
  public Vector3 gpsLongLatAltitude = new Vector3(0f, 0f, 0f);
  public Vector3 gpsLatLongAltitude = new Vector3(0f, 0f, 0f);


  // Local UI settings (blend)
  public float blendScale = 1f;
  public List<IconItem> icons = new List<IconItem>();


  /// <summary>
  /// -1 marks a capture time part as unknown. Each part is checked against -1 before it is
  /// written.
  /// </summary>
  public int captureTimeSecond = -1;
  public int captureTimeMinute = -1;
  public int captureTimeHour = -1;
  public int captureTimeDay = -1;
  public int captureTimeMonth = -1;
  public int captureTimeYear = -1;


  public string jpegCameraMake = "";
  public string jpegCameraModel = "";
  public string jpegLensModel = "";
  public string jpegExposureTime = "";
  public string jpegFNumber = "";
  public string jpegISO = "";
  public string jpegFocalLength = "";
  public string jpegGPSLatitudeRef = "";
  public string jpegGPSLongitudeRef = "";
  public string jpegGPSDate = "";
  public string jpegGPSTime = "";

  public string jpegSoftware = "empty";
  public string jpegOrientation = "empty";
  public string jpegExposureOffset = "empty";


  // xmp metadata values
  public string jpegXmpStereoMode = "";
  public string jpegXmpProjectionType = "";


  // metadata field specialty values
  public string heicMainCameraView = "";

  public bool imageTimelineActive = true;  // timeline display (local image player)
  public bool lowerMusicDuringVoiceover = true;
  public List<PhobiaElement> phobiaElements = new List<PhobiaElement>();
  public List<string> backgroundPhobiaElements = new List<string>();
  public List<string> voiceOverPhobiaElements = new List<string>();


  /// <summary>
  /// Only the two regular formats count as flat; every VR, fisheye or panorama format returns
  /// false.
  /// </summary>
  public bool isFlatFormat() {
    return (imageFormat == ImageFormat.Regular_mono || imageFormat == ImageFormat.Regular_3D);
  }

  /// <summary>
  /// The field is cleared before Destroy so nothing reads a destroyed texture through it. Only
  /// textures marked as owned are destroyed, so a shared texture passed in with ownsTexture false
  /// is left alive. Calling this twice is harmless: the second call sees null and a false flag.
  /// </summary>
  public void ReleaseImageTexture() {
    Texture2D oldTexture = image;
    image = null;
    if (ownsImageTexture && oldTexture != null) Destroy(oldTexture);
    ownsImageTexture = false;
  }

  /// <summary>
  /// Swaps in a new picture and records whether this component must destroy it later. Passing the
  /// texture already held skips the release, so it is not destroyed while still assigned; only the
  /// ownership flag is updated.
  /// </summary>
  public void SetImageAndReleaseOld(Texture2D value, bool ownsTexture) {
    if (image != value) ReleaseImageTexture();
    image = value;
    ownsImageTexture = ownsTexture;
  }

  /// <summary>
  /// Frees the item's texture when the component is destroyed, so unloading a gallery item does
  /// not keep its image in memory.
  /// </summary>
  void OnDestroy(){
    ReleaseImageTexture ();
  }
}
