/*
 * Serializes this image's settings into a text file of "key value" lines, each ending in "\n", and
 * returns true once it is written or false after logging the failure. The whole text is built in
 * memory first and written in one pass, so a failure while building it leaves the target file
 * untouched. A full save writes image URLs and camera metadata. A light save (saveLight) writes a
 * header comment instead, leaves out those fields, and can rewrite audio paths to relative folders
 * or take paths from the caller. Most keys are written only when their value differs from a
 * baseline such as zero, -1, empty, None or Unknown.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public partial class ImageDrariTec : UnityEngine.MonoBehaviour
{
  /// <summary>
  /// The audioBackgroundFile and audioVoiceOverFile arguments matter only when saveLight is true. A
  /// non-null argument then replaces the instance's own path and is written as given, with
  /// backslashes turned into forward slashes. In a full save both arguments are ignored and the
  /// instance fields are used.
  /// </summary>
  public bool Save(string fileName, bool saveLight = false, string audioBackgroundFile = null, string audioVoiceOverFile = null)
  {
    try
    {
      string contents = string.Empty;
      if (!saveLight)
      {
        // A full save needs a non-null imageURL because Replace is called on it. Otherwise the
        // exception reaches the outer handlers and Save returns false. Backslashes become forward
        // slashes, so C:\img\x.jpg is written as C:/img/x.jpg. The depth and thumbnail URLs below
        // are appended as they are.
        contents = contents + "imageURL " + this.imageURL.Replace("\\", "/") + "\n";
        if (!string.IsNullOrEmpty(this.depthImageURL))
          contents = contents + "depthImageURL " + this.depthImageURL + "\n";
        if (!string.IsNullOrEmpty(this.imageThumbURL))
          contents = contents + "imageThumbURL " + this.imageThumbURL + "\n";
        if (!string.IsNullOrEmpty(this.imageThumbMediumURL))
          contents = contents + "imageThumbMediumURL " + this.imageThumbMediumURL + "\n";
        // This key is written in every full save, whatever its value. bool.ToString yields "True"
        // or "False" with a capital letter.
        contents = contents + "imageTimelineActive " + this.imageTimelineActive.ToString() + "\n";
      }
      else
        contents = contents + "// File generated with immerGenerator, version " + UnityEngine.Application.version + ", build date 2026-08-16. Use the VR app immerGallery from https://gallery-viewer.example to watch.\n";
      string backgroundAudioPath = saveLight && audioBackgroundFile != null ? audioBackgroundFile : this.audioBackgroundFile;
      if (!string.IsNullOrEmpty(backgroundAudioPath))
      {
        // The path is kept whole for a full save, for a caller-supplied path, or for a resource
        // path. Otherwise a light save keeps only the file name under backgroundAudio/, so
        // D:/music/a.ogg becomes backgroundAudio/a.ogg.
        if (!saveLight || audioBackgroundFile != null || FileHelper.isResourceFile(backgroundAudioPath))
        {
          contents = contents + "audioBackgroundFile " + backgroundAudioPath.Replace("\\", "/") + "\n";
        }
        else
        {
          string backgroundAudioFileName = Path.GetFileName(backgroundAudioPath);
          contents = contents + "audioBackgroundFile backgroundAudio/" + backgroundAudioFileName + "\n";
        }
        // Writes up to four decimals with trailing zeros dropped: 0.75 gives 0.75, 1.23456 gives
        // 1.2346 and 1 gives 1. The invariant culture keeps the dot as separator on every system
        // locale.
        contents = contents + "scaleAudioBackgroundVolume " + this.scaleAudioBackgroundVolume.ToString("0.####", CultureInfo.InvariantCulture) + "\n";
        // This line appears only when looping is off, while the voice-over loop line below appears
        // only when looping is on. A file without either line carries no loop setting at all.
        if (!this.loopAudioBackground)
          contents = contents + "loopAudioBackground " + this.loopAudioBackground.ToString() + "\n";
        if (this.delayAudioBackgroundPlaybackMs != 0)
          contents = contents + "delayAudioBackgroundPlaybackMs " + this.delayAudioBackgroundPlaybackMs.ToString() + "\n";
      }
      string path = saveLight && audioVoiceOverFile != null ? audioVoiceOverFile : this.audioVoiceOverFile;
      // Unlike background audio, a resource voice-over is not saved. It is logged as an error
      // below, and its volume, loop and delay lines are skipped too. The writeVoiceOver flag is
      // reused further down for lowerMusicDuringVoiceover.
      bool writeVoiceOver = !string.IsNullOrEmpty(path) && !FileHelper.isResourceFile(path);
      if (writeVoiceOver)
      {
        // Uses the same relative rewrite as background audio, but under voiceOver/. A light save
        // of D:/rec/v.wav without an explicit argument writes voiceOver/v.wav.
        if (!saveLight || audioVoiceOverFile != null)
        {
          contents = contents + "audioVoiceOverFile " + path.Replace("\\", "/") + "\n";
        }
        else
        {
          string voiceOverFileName = Path.GetFileName(path);
          contents = contents + "audioVoiceOverFile voiceOver/" + voiceOverFileName + "\n";
        }
        contents = contents + "scaleAudioVoiceOverVolume " + this.scaleAudioVoiceOverVolume.ToString("0.####", CultureInfo.InvariantCulture) + "\n";
        if (this.loopAudioVoiceOver)
          contents = contents + "loopAudioVoiceOver " + this.loopAudioVoiceOver.ToString() + "\n";
        if (this.delayAudioVoiceOverPlaybackMs != 0)
          contents = contents + "delayAudioVoiceOverPlaybackMs " + this.delayAudioVoiceOverPlaybackMs.ToString() + "\n";
      }
      else if (FileHelper.isResourceFile(path))
        UnityEngine.Debug.LogError("Built-in Resources audio cannot be saved as a voice-over: " + path);
      // A value of zero means no automatic switch, so no line is written for it.
      if (this.autoSwitchToNextImageSeconds != 0.0)
        contents = contents + "autoSwitchToNextImageSeconds " + this.autoSwitchToNextImageSeconds.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.mapProvided)
        contents = contents + "mapProvided " + this.mapProvided.ToString() + "\n";
      if (this.imageFormat != ImageDrariTec.ImageFormat.Unknown)
        contents = contents + "imageFormat " + this.imageFormat.ToString() + "\n";
      // In a light export whose imageURL is a video, imageResolution is left out even when it is
      // set.
      bool isLightVideoExport = saveLight && !string.IsNullOrEmpty(this.imageURL) && LocalGallery.isVideo(this.imageURL);
      if (this.imageResolution != Vector2.zero && !isLightVideoExport)
        contents = contents + "imageResolution " + this.imageResolution.x.ToString(CultureInfo.InvariantCulture) + " " + this.imageResolution.y.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.imageFilter != ImageDrariTec.ImageFilter.None)
        contents = contents + "imageFilter " + this.imageFilter.ToString() + "\n";
      if (this.imageEnvironment != ImageDrariTec.ImageEnvironment.Unknown)
      {
        contents = contents + "imageEnvironment " + this.imageEnvironment.ToString() + "\n";
        // The effect color is written only for these four environments, and only when it is not
        // plain white. The cast to Color32 turns the 0 to 1 channels into bytes, so pure red (1,
        // 0, 0) is written as "255 0 0". Alpha is dropped.
        if ((this.imageEnvironment == ImageDrariTec.ImageEnvironment.HotAirBalloons || this.imageEnvironment == ImageDrariTec.ImageEnvironment.Snow || this.imageEnvironment == ImageDrariTec.ImageEnvironment.Underwater || this.imageEnvironment == ImageDrariTec.ImageEnvironment.UnderwaterNoAnimals) && this.imageEnvironmentEffectColor != new Color(1f, 1f, 1f))
        {
          Color32 color32 = (Color32) this.imageEnvironmentEffectColor;
          contents = contents + "imageEnvironmentEffectColor " + color32.r.ToString() + " " + color32.g.ToString() + " " + color32.b.ToString() + "\n";
        }
      }
      // Each element becomes its own "phobia" line. An all-zero Rect gives the short form with an
      // intensity, such as "phobia <name> 2". Any other area gives four invariant-culture numbers
      // for x, y, width and height. The two forms differ only in how many fields follow the name.
      if (this.phobiaElements.Count > 0)
      {
        foreach (PhobiaElement phobiaElement in this.phobiaElements)
        {
          if (phobiaElement.area == new Rect())
            contents = contents + "phobia " + phobiaElement.phobiaName + " " + phobiaElement.intensity.ToString() + "\n";
          else
            contents = contents + "phobia " + phobiaElement.phobiaName + " " + phobiaElement.area.x.ToString(CultureInfo.InvariantCulture) + " " + phobiaElement.area.y.ToString(CultureInfo.InvariantCulture) + " " + phobiaElement.area.width.ToString(CultureInfo.InvariantCulture) + " " + phobiaElement.area.height.ToString(CultureInfo.InvariantCulture) + "\n";
        }
      }
      // This line changes the field itself: a null description becomes empty and trailing
      // whitespace is removed. The change remains after Save returns.
      this.description = this.description != null ? this.description.TrimEnd() : string.Empty;
      if (!string.IsNullOrEmpty(this.description))
      {
        // CRLF must be folded before lone CR is replaced; reversing the order would turn each CRLF
        // into two line breaks.
        string foldedDescription = this.description.Replace("\r\n", "\n");
        // Every line break becomes the two characters backslash and n, so the description stays on
        // one line. "A\r\nB\rC" becomes "A\nB\nC" and is then written as A\nB\nC, with literal
        // backslashes.
        string escapedDescription = foldedDescription.Replace("\r", "\n").Replace("\n", "\\n");
        contents = contents + "description \"" + escapedDescription + "\"\n";
      }
      if (!string.IsNullOrEmpty(this.metaData))
        contents = contents + "metaData " + this.metaData + "\n";
      if (!string.IsNullOrEmpty(this.copyright))
      {
        contents = contents + "showCopyright " + this.showCopyright.ToString() + "\n";
        contents = contents + "copyright \"" + this.copyright + "\"\n";
      }
      if (!this.showGPS)
        contents = contents + "showGPS " + this.showGPS.ToString() + "\n";
      if (!this.showDate)
        contents = contents + "showDate " + this.showDate.ToString() + "\n";
      // Written either way: the field starts true, so a missing line would bring false back as true.
      contents = contents + "showTime " + this.showTime.ToString() + "\n";
      if (this.showOnlyYear)
        contents = contents + "showOnlyYear " + this.showOnlyYear.ToString() + "\n";
      if (!this.showExif)
        contents = contents + "showExif " + this.showExif.ToString() + "\n";
      if (!string.IsNullOrEmpty(this.aesPassword))
        contents = contents + "aesPassword " + this.aesPassword + "\n";
      if (!string.IsNullOrEmpty(this.aesInitVector))
        contents = contents + "aesInitVector " + this.aesInitVector + "\n";
      // Longitude and latitude get exactly six decimals, so 13.4050001 is written as 13.405000.
      // Altitude uses default invariant formatting. An all-zero vector counts as no position.
      if (this.gpsLongLatAltitude != Vector3.zero)
        contents = contents + "gpsLongLatAltitude " + this.gpsLongLatAltitude.x.ToString("F6", CultureInfo.InvariantCulture) + " " + this.gpsLongLatAltitude.y.ToString("F6", CultureInfo.InvariantCulture) + " " + this.gpsLongLatAltitude.z.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.compassDirection != 0.0)
        contents = contents + "compassDirection " + this.compassDirection.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.startRotationOffsetFor360 != 0.0)
        contents = contents + "startRotationOffsetFor360 " + this.startRotationOffsetFor360.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.blendMode != ImageDrariTec.BlendMode.None)
        contents = contents + "blendMode " + this.blendMode.ToString() + "\n";
      if (this.blendTime != 0.0)
        contents = contents + "blendTime " + this.blendTime.ToString(CultureInfo.InvariantCulture) + "\n";
      // Unlike the other blend values, the baseline for blendScale is 1, so only a non-unity scale
      // is written.
      if (this.blendScale != 1.0)
        contents = contents + "blendScale " + this.blendScale.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.blendOffset != 0.0)
        contents = contents + "blendOffset " + this.blendOffset.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.swapLeftRight)
        contents = contents + "swapLeftRight " + this.swapLeftRight.ToString() + "\n";
      if (this.forceKeepRotationOff)
        contents = contents + "forceKeepRotationOff " + this.forceKeepRotationOff.ToString() + "\n";
      if (this.disableImageSwitchSound)
        contents = contents + "disableImageSwitchSound " + this.disableImageSwitchSound.ToString() + "\n";
      if (this.minimumAgeRequiredToWatch != 0)
        contents = contents + "minimumAgeRequiredToWatch " + this.minimumAgeRequiredToWatch.ToString() + "\n";
      // A value of -1 marks a capture-time part as unknown. Each part is written on its own, so a
      // photo known only to its year produces only the captureTimeYear line.
      if (this.captureTimeSecond != -1)
        contents = contents + "captureTimeSecond " + this.captureTimeSecond.ToString() + "\n";
      if (this.captureTimeMinute != -1)
        contents = contents + "captureTimeMinute " + this.captureTimeMinute.ToString() + "\n";
      if (this.captureTimeHour != -1)
        contents = contents + "captureTimeHour " + this.captureTimeHour.ToString() + "\n";
      if (this.captureTimeDay != -1)
        contents = contents + "captureTimeDay " + this.captureTimeDay.ToString() + "\n";
      if (this.captureTimeMonth != -1)
        contents = contents + "captureTimeMonth " + this.captureTimeMonth.ToString() + "\n";
      if (this.captureTimeYear != -1)
        contents = contents + "captureTimeYear " + this.captureTimeYear.ToString() + "\n";
      // The image name and JPEG/HEIC metadata go only into a full save. A light save writes only
      // trimFilenameStart here, and only when it is set.
      if (!saveLight)
      {
        if (!string.IsNullOrEmpty(this.imageName))
          contents = contents + "imageName \"" + this.imageName + "\"\n";
        if (this.jpegWidth != 0)
          contents = contents + "jpegWidth " + this.jpegWidth.ToString() + "\n";
        if (this.jpegHeight != 0)
          contents = contents + "jpegHeight " + this.jpegHeight.ToString() + "\n";
        if (this.jpegOriginalWidth != 0)
          contents = contents + "jpegOriginalWidth " + this.jpegOriginalWidth.ToString() + "\n";
        if (this.jpegOriginalHeight != 0)
          contents = contents + "jpegOriginalHeight " + this.jpegOriginalHeight.ToString() + "\n";
        if (!string.IsNullOrEmpty(this.jpegCameraMake))
          contents = contents + "jpegCameraMake " + this.jpegCameraMake + "\n";
        if (!string.IsNullOrEmpty(this.jpegCameraModel))
          contents = contents + "jpegCameraModel " + this.jpegCameraModel + "\n";
        if (!string.IsNullOrEmpty(this.jpegLensModel))
          contents = contents + "jpegLensModel " + this.jpegLensModel + "\n";
        if (!string.IsNullOrEmpty(this.jpegExposureTime))
          contents = contents + "jpegExposureTime " + this.jpegExposureTime + "\n";
        if (!string.IsNullOrEmpty(this.jpegFNumber))
          contents = contents + "jpegFNumber " + this.jpegFNumber + "\n";
        if (!string.IsNullOrEmpty(this.jpegISO))
          contents = contents + "jpegISO " + this.jpegISO + "\n";
        if (!string.IsNullOrEmpty(this.jpegFocalLength))
          contents = contents + "jpegFocalLength " + this.jpegFocalLength + "\n";
        if (!string.IsNullOrEmpty(this.jpegGPSLatitudeRef))
          contents = contents + "jpegGPSLatitudeRef " + this.jpegGPSLatitudeRef + "\n";
        if (!string.IsNullOrEmpty(this.jpegGPSLongitudeRef))
          contents = contents + "jpegGPSLongitudeRef " + this.jpegGPSLongitudeRef + "\n";
        if (this.jpegGPSLatitude != 0.0)
          contents = contents + "jpegGPSLatitude " + this.jpegGPSLatitude.ToString(CultureInfo.InvariantCulture) + "\n";
        if (this.jpegGPSLongitude != 0.0)
          contents = contents + "jpegGPSLongitude " + this.jpegGPSLongitude.ToString(CultureInfo.InvariantCulture) + "\n";
        if (this.jpegGPSAltitude != 0.0)
          contents = contents + "jpegGPSAltitude " + this.jpegGPSAltitude.ToString(CultureInfo.InvariantCulture) + "\n";
        if (!string.IsNullOrEmpty(this.jpegGPSDate))
          contents = contents + "jpegGPSDate " + this.jpegGPSDate + "\n";
        if (!string.IsNullOrEmpty(this.jpegGPSTime))
          contents = contents + "jpegGPSTime " + this.jpegGPSTime + "\n";
        if (this.jpegFoundXMP)
          contents = contents + "jpegFoundXMP " + this.jpegFoundXMP.ToString() + "\n";
        if (this.jpegHasGAudio)
          contents = contents + "jpegHasGAudio " + this.jpegHasGAudio.ToString() + "\n";
        if (!string.IsNullOrEmpty(this.jpegXmpStereoMode))
          contents = contents + "jpegXmpStereoMode " + this.jpegXmpStereoMode + "\n";
        if (!string.IsNullOrEmpty(this.jpegXmpProjectionType))
          contents = contents + "jpegXmpProjectionType " + this.jpegXmpProjectionType + "\n";
        if (this.jpegXmpCroppedAreaImageWidth > 0)
          contents = contents + "jpegXmpCroppedAreaImageWidth " + this.jpegXmpCroppedAreaImageWidth.ToString() + "\n";
        if (this.jpegXmpCroppedAreaImageHeight > 0)
          contents = contents + "jpegXmpCroppedAreaImageHeight " + this.jpegXmpCroppedAreaImageHeight.ToString() + "\n";
        if (this.jpegFullPanoWidth > 0)
          contents = contents + "jpegFullPanoWidth " + this.jpegFullPanoWidth.ToString() + "\n";
        if (this.jpegFullPanoHeight > 0)
          contents = contents + "jpegFullPanoHeight " + this.jpegFullPanoHeight.ToString() + "\n";
        // The heading is written when its "has" flag is set or when it is nonzero. Together with
        // the separate flag line, this keeps a heading that was read as exactly 0 apart from one
        // that is absent.
        if (this.hasJpegPoseHeadingDegrees || this.jpegPoseHeadingDegrees != 0.0)
          contents = contents + "jpegPoseHeadingDegrees " + this.jpegPoseHeadingDegrees.ToString(CultureInfo.InvariantCulture) + "\n";
        // These flag lines are written as lowercase "true" literals, while the other booleans use
        // bool.ToString, which gives "True".
        if (this.hasJpegPoseHeadingDegrees)
          contents += "hasJpegPoseHeadingDegrees true\n";
        if (this.hasJpegInitialViewHeadingDegrees || this.jpegInitialViewHeadingDegrees != 0.0)
          contents = contents + "jpegInitialViewHeadingDegrees " + this.jpegInitialViewHeadingDegrees.ToString(CultureInfo.InvariantCulture) + "\n";
        if (this.hasJpegInitialViewHeadingDegrees)
          contents += "hasJpegInitialViewHeadingDegrees true\n";
        if (!string.IsNullOrEmpty(this.heicMainCameraView))
          contents = contents + "heicMainCameraView " + this.heicMainCameraView + "\n";
      }
      else if (this.trimFilenameStart)
        contents = contents + "trimFilenameStart " + this.trimFilenameStart.ToString() + "\n";
      if (this.cinemaWallOffset != 0.0)
        contents = contents + "cinemaWallOffset " + this.cinemaWallOffset.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.disabledBackgroundForLowFov)
        contents = contents + "disabledBackgroundForLowFov " + this.disabledBackgroundForLowFov.ToString() + "\n";
      if (this.allowMoreAliasing)
        contents = contents + "allowMoreAliasing " + this.allowMoreAliasing.ToString() + "\n";
      // A full save always writes this setting. A light save writes it only when a voice-over line
      // was written and the setting is true.
      if (!saveLight || writeVoiceOver && this.lowerMusicDuringVoiceover)
        contents = contents + "lowerMusicDuringVoiceover " + this.lowerMusicDuringVoiceover.ToString() + "\n";
      if (this.forceHighestResolution)
        contents = contents + "forceHighestResolution " + this.forceHighestResolution.ToString() + "\n";
      if (this.autoSwitchNextCountdownSet)
        contents = contents + "autoSwitchNextCountdownSet " + this.autoSwitchNextCountdownSet.ToString() + "\n";
      if (this.cylinderPanoramaHorizontalDegrees != 0.0)
        contents = contents + "cylinderPanoramaHorizontalDegrees " + this.cylinderPanoramaHorizontalDegrees.ToString(CultureInfo.InvariantCulture) + "\n";
      if (this.imageRotation != ImageDrariTec.ImageRotation.None)
        contents = contents + "imageRotation " + this.imageRotation.ToString() + "\n";
      // A name of 260 or more characters gets the Windows extended-length prefix \\?\, which lets
      // file APIs go past the classic MAX_PATH limit. Names that already carry the prefix are left
      // as they are. The log shows the original length.
      if (fileName.Length >= 260 && !fileName.StartsWith("\\\\?\\"))
      {
        int length = fileName.Length;
        fileName = "\\\\?\\" + fileName;
        UnityEngine.Debug.Log("Save. Changed fileName due to length (" + length.ToString() + "): " + fileName);
      }
      try
      {
        // FileMode.Create asks for an existing file to be replaced rather than appended to.
        // FileShare.ReadWrite allows other handles to read and write the file while it is open.
        using (FileStream stream = FileHelper.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
          // StreamWriter without an explicit encoding writes UTF-8 without a byte order mark.
          // Disposing it flushes the text before the stream is closed.
          using (StreamWriter streamWriter = new StreamWriter((Stream) stream))
            streamWriter.Write(contents);
        }
      }
      catch (Exception ex)
      {
        // Any failure while opening or writing is handled here, so the outer handlers see
        // exceptions from building the text instead.
        UnityEngine.Debug.LogError("Save. Exception for " + fileName + " " + ex.Message);
        return false;
      }
      return true;
    }
    catch (IOException ex)
    {
      // These outer handlers differ only in the log text they write. Each one returns false, so
      // callers can tell failure only from the return value.
      UnityEngine.Debug.LogError("Save. IOException for " + fileName + " " + ex.Message);
      return false;
    }
    catch (UnauthorizedAccessException ex)
    {
      UnityEngine.Debug.LogError("Save. UnauthorizedAccessException for " + fileName + " " + ex.Message);
      return false;
    }
    catch (Exception ex)
    {
      UnityEngine.Debug.LogError("Save. Exception for " + fileName + " " + ex.Message);
      return false;
    }
  }
}
