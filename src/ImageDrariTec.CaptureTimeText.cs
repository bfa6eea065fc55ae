/*
 * Turns an ImageDrariTec's settings into one text of Key=value pairs and writes it to a sidecar
 * file, and also formats the capture-time fields as display text. WriteMetadataFile5 appends its
 * keys in a fixed order, each ending with LocalGallery.imageFileSeparator, and leaves out most
 * values that match a LocalGallery default or an unset value. The isResource flag switches between
 * two sets of keys: file names and the extracted EXIF/XMP values for regular images, or a version
 * header, resource audio names and TrimFilenameStart for resources. Floating-point values are
 * formatted with the invariant culture. BuildCaptureTimeText reads the same captureTime fields
 * that the writer stores under its TimeForImage keys.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Extensions;

//Holds a single image (jpg or png) with all possible metadata values
public partial class ImageDrariTec : MonoBehaviour
{
	//write the metadata string to a sidecar file
    public bool WriteMetadataFile5(string path, bool isResource = false, string audioVoiceOverFileToUse = null, string imageVoiceOverFileToUse = null)
    {
        // The inner try further down wraps only the file write, so the catches at the end of this
        // try handle exceptions raised while the string is being built.
        try
        {
			string exifString = string.Empty;

            if (!isResource)
            {
				//add base image path and filename
                exifString = exifString + "FileName=" + Path.GetFileName(imageURL) + LocalGallery.imageFileSeparator;
				//add depth image path and filename
                if (!String.IsNullOrEmpty(depthImageURL))
				{
					// FileName keeps only the file part of imageURL, while the depth and thumbnail
					// entries store their URLs exactly as held.
					exifString = exifString + "DepthFileName=" + depthImageURL + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(imageThumbURL))
                {
                    exifString = exifString + "ThumbFileName=" + imageThumbURL + LocalGallery.imageFileSeparator;
                }
				if (!String.IsNullOrEmpty(imageThumbMediumURL))
				{
					exifString = exifString + "ThumbMediumFileName=" + imageThumbMediumURL + LocalGallery.imageFileSeparator;
				}
				// In this branch, ImageTimelineActive is written whatever its value, as True or
				// False from bool.ToString.
				exifString = exifString + "ImageTimelineActive=" + imageTimelineActive.ToString() + LocalGallery.imageFileSeparator;
			}
            else
            {
				exifString = exifString + "draritec://" + Application.version + LocalGallery.imageFileSeparator;
            }

			// A resource given an audioVoiceOverFileToUse override uses that override as its
			// background audio entry. In every other case audioBackgroundFile is used.
			string audioBackgroundUsed = (isResource && audioVoiceOverFileToUse != null) ? audioVoiceOverFileToUse : audioBackgroundFile;
			if (!String.IsNullOrEmpty(audioBackgroundUsed))
            {
				// Non-resources, overridden resources and background files that
				// FileHelper.isResourceFile accepts keep their full path under AudioFileName. Any
				// other resource keeps only the file name with .jpg added under
				// AudioResourceFileName, e.g. a/b/music.mp3 becomes music.mp3.jpg.
				if (!isResource || audioVoiceOverFileToUse != null || FileHelper.isResourceFile(audioBackgroundUsed))
				{
					// The audio file's extension is swapped for .jpg, so music.mp3 is written as
					// music.jpg.
					exifString = exifString + "AudioFileName=" + audioBackgroundUsed.Replace(Path.GetExtension(audioBackgroundUsed), ".jpg") + LocalGallery.imageFileSeparator;
				}
				else
				{
					string fileOnly = Path.GetFileName(audioBackgroundUsed);
					exifString = exifString + "AudioResourceFileName=" + fileOnly + ".jpg" + LocalGallery.imageFileSeparator;
				}

				// The volume is fixed to three decimals in the invariant culture, so 0.5 is
				// written as 0.500 with a dot on every device locale.
				exifString = exifString + "BackgroundVolume=" + scaleAudioBackgroundVolume.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
				// Background looping is recorded only when it is switched off, while voice-over
				// looping further down is recorded only when it is switched on.
				if (!loopAudioBackground)
				{
					exifString = exifString + "LoopBackground=" + loopAudioBackground.ToString() + LocalGallery.imageFileSeparator;
				}

				// A zero delay is left out, and any other delay, negative included, is written.
				if (delayAudioBackgroundPlaybackMs != 0)
				{
					exifString = exifString + "DelayBackgroundMs=" + delayAudioBackgroundPlaybackMs.ToString() + LocalGallery.imageFileSeparator;
				}
			}

			// The voice-over follows the background logic: a resource may use
			// imageVoiceOverFileToUse in place of audioVoiceOverFile.
			string voiceOverUsed = (isResource && imageVoiceOverFileToUse != null) ? imageVoiceOverFileToUse : audioVoiceOverFile;
			// Despite its name, this flag is true only when a voice-over is set and
			// FileHelper.isResourceFile rejects it. It also decides whether
			// LowerMusicDuringVoiceover is written for resources near the end.
			bool audioVoiceOverFile_IsResourceFile = !String.IsNullOrEmpty(voiceOverUsed) && !FileHelper.isResourceFile(voiceOverUsed);
			if (audioVoiceOverFile_IsResourceFile)
			{
				// Non-resources and overridden resources keep the full path with the extension
				// changed to .png. Other resources keep only the file name with .png appended,
				// e.g. talk.wav becomes talk.wav.png.
				if (!isResource || imageVoiceOverFileToUse != null)
				{
					exifString = exifString + "VoiceOverFileName=" + voiceOverUsed.Replace(Path.GetExtension(voiceOverUsed), ".png") + LocalGallery.imageFileSeparator;
				}
				else
				{
					string fileOnly = Path.GetFileName(voiceOverUsed);
					exifString = exifString + "VoiceOverResourceFileName=" + fileOnly + ".png" + LocalGallery.imageFileSeparator;
				}

				exifString = exifString + "VoiceOverVolume=" + scaleAudioVoiceOverVolume.ToString("F3", System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
				if (loopAudioVoiceOver)
				{
					exifString = exifString + "LoopVoiceOver=" + loopAudioVoiceOver.ToString() + LocalGallery.imageFileSeparator;
				}

				if (delayAudioVoiceOverPlaybackMs != 0)
				{
					exifString = exifString + "DelayVoiceOverMs=" + delayAudioVoiceOverPlaybackMs.ToString() + LocalGallery.imageFileSeparator;
				}
			} else if (FileHelper.isResourceFile(voiceOverUsed)){
				Debug.LogError("Did not add AudioVoiceOverResourceFileName as it was not found: " + voiceOverUsed);
			}

			// From here on, most settings are compared with their LocalGallery default or unset
			// value and left out when equal, so the file lists only the settings that differ.
			if (autoSwitchToNextImageSeconds != LocalGallery.autoSwitchDefaultValue)
            {
                exifString = exifString + "AutoSwitchToNextImageSeconds=" + autoSwitchToNextImageSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
            }

            if (mapProvided)
            {
                exifString = exifString + "MapProvided=" + mapProvided.ToString() + LocalGallery.imageFileSeparator;
            }

            if (imageFormat != ImageFormat.Unknown)
            {
                exifString = exifString + "ImageFormat=" + imageFormat.ToString() + LocalGallery.imageFileSeparator;
			}

			//write imageResolution only for non video resource files
			bool isVideoFile = !isResource || String.IsNullOrEmpty(imageURL) || LocalGallery.isVideo(imageURL);
			// isVideoFile is true for every non-resource and for resources whose imageURL is empty
			// or a video. WidthHeight is therefore written only for resources with a non-video
			// imageURL and a non-zero resolution, e.g. 1920x1080.
			if (imageResolution != Vector2.zero && !isVideoFile)
			{
				exifString = exifString + "WidthHeight=" + imageResolution.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + "x" + imageResolution.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}


			if (imageFilter != ImageFilter.None)
            {
                exifString = exifString + "ImageFilter=" + imageFilter.ToString() + LocalGallery.imageFileSeparator;
            }

            if (imageEnvironment != ImageEnvironment.None)
            {
                exifString = exifString + "ImageEnvironment=" + imageEnvironment.ToString() + LocalGallery.imageFileSeparator;

                // Only these four environments store an effect color, and only when it differs
                // from LocalGallery.environmentEffectDefaultColor.
                if (imageEnvironment == ImageEnvironment.GhostHouse ||
                    imageEnvironment == ImageEnvironment.HotAirBalloonsOnlyEgo ||
                    imageEnvironment == ImageEnvironment.SnowyPineForest ||
                    imageEnvironment == ImageEnvironment.HotAirBalloons)
                {
                    if (imageEnvironmentEffectColor != LocalGallery.environmentEffectDefaultColor)
                    {
                        Color32 environmentEffectColor = imageEnvironmentEffectColor;
                        // The color is written as its Color32 byte components joined by dots, so
                        // pure red becomes 255.0.0.
                        exifString = exifString + "ImageEnvironmentEffectColorRGB=" + environmentEffectColor.r.ToString() + "." +
                                         environmentEffectColor.g.ToString() + "." + environmentEffectColor.b.ToString() + LocalGallery.imageFileSeparator;
                    }
                }
            }

            //handle multiple phobia shader elements
            if (phobiaElements.Count > 0)
			{
				// Elements are written when there is at least one. An element with a zero
				// Area stores its shader type; any other element stores its area as
				// XxYxWidthxHeight.
				foreach (PhobiaElement element in phobiaElements)
                {
                    if (element.Area.Equals(Rect.zero))
                    {
                        // The element title is part of the key, so a title of Spider gives
                        // PhobicShaderElementSpider=ShaderType=... Two elements with the same
                        // title produce two entries with the same key.
                        exifString = exifString + "PhobicShaderElement" + element.Title + "=ShaderType=" + element.ShaderType.ToString() + LocalGallery.imageFileSeparator;
                    }
                    else
                    {
						//NOTE! If you add more fields to either type (Phobic or Highlight, 
						//ImageScripts.readFromString must be modified accordingly
						exifString = exifString + "PhobicShaderElement" + element.Title + 
							"=XYWidthHeight=" + element.Area.x.ToString() + "x" + element.Area.y.ToString() + "x" +
                            element.Area.width.ToString() + "x" + element.Area.height.ToString() + LocalGallery.imageFileSeparator;
                    }
                }
            }

			// The trimmed description is stored back into the field, so this method changes the
			// object even when the later write fails.
			description = (description ?? string.Empty).TrimEnd();
			//only process exif data if it exists
			if (!String.IsNullOrEmpty(description))
            {
                // Separators and equals signs inside the description become the words
                // FileSeparatorReplace and EqualSignReplace, so the text cannot add extra
                // separators or = signs to the pair. For example, a=b is written as
                // aEqualSignReplaceb.
                string descriptionTovalidate = description.Replace(LocalGallery.imageFileSeparator, "FileSeparatorReplace");
                descriptionTovalidate = descriptionTovalidate.Replace("=", "EqualSignReplace");
                descriptionTovalidate = descriptionTovalidate.Replace("\u007f", "-");
                // This key comes from LocalGallery.titleTextString instead of a literal like the
                // other keys.
                exifString = exifString + LocalGallery.titleTextString + "=" + descriptionTovalidate + LocalGallery.imageFileSeparator;
            }

			if (!String.IsNullOrEmpty(metaData))
			{
				exifString = exifString + "MetaData=" + metaData + LocalGallery.imageFileSeparator;
			}
			if (!String.IsNullOrEmpty(copyright))
			{
				exifString = exifString + "ShowCopyright=" + showCopyright.ToString() + LocalGallery.imageFileSeparator;
				exifString = exifString + "Copyright=" + copyright + LocalGallery.imageFileSeparator;
			}

			// Each display flag is written in one state only: ShowGPS, ShowDate, ShowTime and
			// ShowExif when false, and ShowOnlyYear when true.
			if (!showGPS)
			{
				exifString = exifString + "ShowGPS=" + showGPS.ToString() + LocalGallery.imageFileSeparator;
			}
			if (!showDate)
			{
				exifString = exifString + "ShowDate=" + showDate.ToString() + LocalGallery.imageFileSeparator;
			}
			if (!showTime)
			{
				exifString = exifString + "ShowTime=" + showTime.ToString() + LocalGallery.imageFileSeparator;
			}
			if (showOnlyYear)
			{
				exifString = exifString + "ShowOnlyYear=" + showOnlyYear.ToString() + LocalGallery.imageFileSeparator;
			}
			if (!showExif)
			{
				exifString = exifString + "ShowExif=" + showExif.ToString() + LocalGallery.imageFileSeparator;
			}
            if(!String.IsNullOrEmpty(aesPassword))
            {
				exifString = exifString + "AESPassword=" + aesPassword + LocalGallery.imageFileSeparator;
			}
			if (!String.IsNullOrEmpty(aesInitVector))
			{
				exifString = exifString + "AESInitVector=" + aesInitVector + LocalGallery.imageFileSeparator;
			}

			// GPS is skipped only when all three components are zero. Otherwise x and y get six
			// invariant decimals and z the plain invariant format, e.g. (12.5, 48.25, 300) becomes
			// 12.500000,48.250000,300.
			if (gpsLongLatAltitude != Vector3.zero)
			{
				exifString = exifString + "GPS=" + gpsLongLatAltitude.x.ToString("F6", System.Globalization.CultureInfo.InvariantCulture) + "," +
								 gpsLongLatAltitude.y.ToString("F6", System.Globalization.CultureInfo.InvariantCulture) + "," +
								 gpsLongLatAltitude.z.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}

			if (compassDirection != LocalGallery.compassDefaultValue)
			{
				exifString = exifString + "CompassDirection=" + compassDirection.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}

			if (startRotationOffsetFor360 != LocalGallery.startRotationHorizontalDefaultValue)
			{
				exifString = exifString + "StartRotationOffsetFor360=" + startRotationOffsetFor360.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}

			//write blend settings if set
			if (blendMode != BlendMode.None)
            {
                exifString = exifString + "BlendMode=" + blendMode.ToString() + LocalGallery.imageFileSeparator;
            }

            if (blendTime != LocalGallery.blendModeTimeDefaultValue)
            {
                exifString = exifString + "BlendTime=" + blendTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
            }
            if (blendScale != LocalGallery.blendModeScaleDefaultValue)
            {
                exifString = exifString + "BlendScale=" + blendScale.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
            }

            if (blendOffset != LocalGallery.blendModeOffsetDefaultValue)
            {
                exifString = exifString + "BlendOffset=" + blendOffset.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
            }

            //write swap and force keep rotation settings
            if (swapLeftRight)
            {
                // SwapLeftRight, ForceKeepRotationOff and DisableImageSwitchSound are written only
                // when true, so each appears as True or not at all.
                exifString = exifString + "SwapLeftRight=" + swapLeftRight.ToString() + LocalGallery.imageFileSeparator;
            }

            if (forceKeepRotationOff)
            {
                exifString = exifString + "ForceKeepRotationOff=" + forceKeepRotationOff.ToString() + LocalGallery.imageFileSeparator;
            }

			//NEW: disableImageSwitchSound
			if (disableImageSwitchSound)
			{
				exifString = exifString + "DisableImageSwitchSound=" + disableImageSwitchSound.ToString() + LocalGallery.imageFileSeparator;
			}

			//NEW2021: TimesForImage added for hiding images for certain hours, days, months or years
			if (minimumAgeRequiredToWatch != LocalGallery.minimumAgeRequiredToWatchMin)
            {
                exifString = exifString + "MinimumAgeRequiredToWatch=" + minimumAgeRequiredToWatch.ToString() + LocalGallery.imageFileSeparator;
            }
            // Each capture-time part gets its own TimeForImage key only when it differs from
            // LocalGallery.CaptureTimeGreaterEq, the same value BuildCaptureTimeText treats as
            // unset.
            if (captureTimeSecond != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageSecond=" + captureTimeSecond.ToString() + LocalGallery.imageFileSeparator;
            }
            if (captureTimeMinute != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageMinute=" + captureTimeMinute.ToString() + LocalGallery.imageFileSeparator;
            }
            if (captureTimeHour != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageHour=" + captureTimeHour.ToString() + LocalGallery.imageFileSeparator;
            }
            if (captureTimeDay != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageDay=" + captureTimeDay.ToString() + LocalGallery.imageFileSeparator;
            }
            if (captureTimeMonth != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageMonth=" + captureTimeMonth.ToString() + LocalGallery.imageFileSeparator;
            }
            if (captureTimeYear != LocalGallery.CaptureTimeGreaterEq)
            {
                exifString = exifString + "TimeForImageYear=" + captureTimeYear.ToString() + LocalGallery.imageFileSeparator;
            }

            // Only non-resources carry ImageName and the jpeg and heic values below. Resources get
            // TrimFilenameStart instead.
            if (!isResource)
            {
                if (!String.IsNullOrEmpty(imageName))
                {
                    exifString = exifString + "ImageName=" + imageName + LocalGallery.imageFileSeparator;
				}

				//exif we processed from the original jpeg
				if (jpegWidth != 0)
				{
					// A width or height of zero counts as unknown and is left out; the original
					// sizes follow the same rule.
					exifString = exifString + "EXIFWidth=" + jpegWidth.ToString() + LocalGallery.imageFileSeparator;
				}
				if (jpegHeight != 0)
				{
					exifString = exifString + "EXIFHeight=" + jpegHeight.ToString() + LocalGallery.imageFileSeparator;
				}

				if (jpegOriginalWidth != 0)
				{
					exifString = exifString + "EXIF_OriginalWidth=" + jpegOriginalWidth.ToString() + LocalGallery.imageFileSeparator;
				}
				if (jpegOriginalHeight != 0)
				{
					exifString = exifString + "EXIF_OriginalHeight=" + jpegOriginalHeight.ToString() + LocalGallery.imageFileSeparator;
				}

				if (!String.IsNullOrEmpty(jpegCameraMake))
				{
					exifString = exifString + "EXIF_CameraMake=" + jpegCameraMake + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegCameraModel))
				{
					exifString = exifString + "EXIF_CameraModel=" + jpegCameraModel + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegLensModel))
				{
					exifString = exifString + "EXIF_LensModel=" + jpegLensModel + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegExposureTime))
				{
					exifString = exifString + "EXIF_ExposureTime=" + jpegExposureTime + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegFNumber))
				{
					exifString = exifString + "EXIF_FNumber=" + jpegFNumber + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegISO))
				{
					exifString = exifString + "EXIF_ISO=" + jpegISO + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegFocalLength))
				{
					exifString = exifString + "EXIF_FocalLength=" + jpegFocalLength + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegGPSLatitudeRef))
				{
					exifString = exifString + "EXIF_GPSLatitudeRef=" + jpegGPSLatitudeRef + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegGPSLongitudeRef))
				{
					exifString = exifString + "EXIF_GPSLongitudeRef=" + jpegGPSLongitudeRef + LocalGallery.imageFileSeparator;
				}
				// A coordinate equal to LocalGallery.noGPSValue counts as missing and gets no
				// entry.
				if (jpegGPSLatitude != LocalGallery.noGPSValue)
				{
					exifString = exifString + "EXIF_GPSLatitude=" + jpegGPSLatitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
				}
				if (jpegGPSLongitude != LocalGallery.noGPSValue)
				{
					exifString = exifString + "EXIF_GPSLongitude=" + jpegGPSLongitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
				}
				if (jpegGPSAltitude != LocalGallery.noGPSValue)
				{
					exifString = exifString + "EXIF_GPSAltitude=" + jpegGPSAltitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegGPSDate))
				{
					exifString = exifString + "EXIF_GPSDate=" + jpegGPSDate + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegGPSTime))
				{
					exifString = exifString + "EXIF_GPSTime=" + jpegGPSTime + "." + LocalGallery.imageFileSeparator;
				}
				if (jpegFoundXMP)
				{
					exifString = exifString + "jpegFoundXMP=" + jpegFoundXMP.ToString() + LocalGallery.imageFileSeparator;
				}

				if (jpegHasGAudio)
				{
					exifString = exifString + "jpegHasGAudio=" + jpegHasGAudio.ToString() + LocalGallery.imageFileSeparator;
				}

				if (!String.IsNullOrEmpty(jpegXmpStereoMode))
				{
					exifString = exifString + "XMPStereoMode=" + jpegXmpStereoMode + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(jpegXmpProjectionType))
				{
					exifString = exifString + "XMPProjectionType=" + jpegXmpProjectionType + LocalGallery.imageFileSeparator;
				}
				// The cropped-area sizes and the pano height must be greater than 1, and the pano
				// width greater than 0, before they are written.
				if (jpegXmpCroppedAreaImageWidth > 1)
				{
					exifString = exifString + "XMPCroppedAreaImageWidth=" + jpegXmpCroppedAreaImageWidth.ToString() + LocalGallery.imageFileSeparator;
				}
				if (jpegXmpCroppedAreaImageHeight > 1)
				{
					exifString = exifString + "XMPCroppedAreaImageHeight=" + jpegXmpCroppedAreaImageHeight.ToString() + LocalGallery.imageFileSeparator;
				}
				if (jpegFullPanoWidth > 0)
				{
					exifString = exifString + "FullPanoWidth=" + jpegFullPanoWidth.ToString() + LocalGallery.imageFileSeparator;
				}
				if (jpegFullPanoHeight > 1)
				{
					exifString = exifString + "FullPanoHeight=" + jpegFullPanoHeight.ToString() + LocalGallery.imageFileSeparator;
				}

				// The heading is written when its flag is set or when it is non-zero. The separate
				// hasJpegPoseHeadingDegrees=1 entry lets a real heading of 0 be told apart from an
				// absent one.
				if (hasJpegPoseHeadingDegrees || jpegPoseHeadingDegrees != 0.0f)
				{
					exifString = exifString + "jpegPoseHeadingDegrees=" + jpegPoseHeadingDegrees.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + LocalGallery.imageFileSeparator;
				}
				if (hasJpegPoseHeadingDegrees)
				{
					exifString += "hasJpegPoseHeadingDegrees=1" + LocalGallery.imageFileSeparator;
				}

				// The initial view heading uses the same pairing of value and has-flag as the pose
				// heading above.
				if (hasJpegInitialViewHeadingDegrees || jpegInitialViewHeadingDegrees != 0.0f)
				{
					exifString = exifString + "jpegInitialViewHeadingDegrees=" + jpegInitialViewHeadingDegrees.ToString(System.Globalization.CultureInfo.InvariantCulture) + "." + LocalGallery.imageFileSeparator;
				}
				if (hasJpegInitialViewHeadingDegrees)
				{
					exifString += "hasJpegInitialViewHeadingDegrees=1" + LocalGallery.imageFileSeparator;
				}
				if (!String.IsNullOrEmpty(heicMainCameraView))
				{
					exifString = exifString + "heicMainCameraView=" + heicMainCameraView + "." + LocalGallery.imageFileSeparator;
				}
			} else
            {
				//NEW2024: TrimFilenameStart added to trim the filename start in the project name
				if (trimFilenameStart)
				{
					exifString = exifString + "TrimFilenameStart=" + trimFilenameStart.ToString() + LocalGallery.imageFileSeparator;
				}
			}

			//CinemaWall offset 360 deg for target 0 deg
			if (cinemaWallOffset != LocalGallery.cinemaWallOffsetDefaultValue)
			{
				exifString = exifString + "CinemaWallOffset=" + cinemaWallOffset.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}

			//NEW2021: disabledBackgroundForLowFov
			if (disabledBackgroundForLowFov)
			{
				exifString = exifString + "DisabledBackgroundForLowFov=" + disabledBackgroundForLowFov.ToString() + LocalGallery.imageFileSeparator;
			}

			//NEW2021: allowMoreAliasing
			if (allowMoreAliasing)
			{
				exifString = exifString + "AllowMoreAliasing=" + allowMoreAliasing.ToString() + LocalGallery.imageFileSeparator;
			}

			//lowerMusicDuringVoiceover
			if (!isResource || (audioVoiceOverFile_IsResourceFile && lowerMusicDuringVoiceover))
			{
				// For non-resources this key is always written, as True or False. A resource
				// writes it only when it is True and the voice-over section above was written.
				exifString = exifString + "LowerMusicDuringVoiceover=" + lowerMusicDuringVoiceover.ToString() + LocalGallery.imageFileSeparator;
			}

			//NEW2021: force highest resolution
			if (forceHighestResolution)
			{
				exifString = exifString + LocalGallery.imageFileSeparator + "ForceHighestResolution=" + forceHighestResolution.ToString() + LocalGallery.imageFileSeparator;
			}

			//add autoSwitchNextCountdownSet
			if (autoSwitchNextCountdownSet)
			{
				exifString = exifString + LocalGallery.imageFileSeparator + "AutoSwitchNextCountdownSet=" + autoSwitchNextCountdownSet.ToString() + LocalGallery.imageFileSeparator;
			}

			//2024: Add cylinder panorama horizontal degrees
			if (cylinderPanoramaHorizontalDegrees != LocalGallery.cylinderPanoramaHorizontalDegreesDefaultValue)
			{
				exifString = exifString + "CylinderPanoramaHorizontal=" + cylinderPanoramaHorizontalDegrees.ToString(System.Globalization.CultureInfo.InvariantCulture) + LocalGallery.imageFileSeparator;
			}

			//2024: Add imageRotation
			if (imageRotation != ImageRotation.Rotation0)
			{
				exifString = exifString + "ImageRotation=" + imageRotation.ToString() + LocalGallery.imageFileSeparator;
			}

			// Removes a leading separator from the path, e.g. separator + "a.txt"
			// becomes "a.txt".
			if (path.StartsWith(LocalGallery.imageFileSeparator))
			{
				int lengthBeforeStart = path.Length;
				path = path.Substring(LocalGallery.imageFileSeparator.ToString().Length);
				Debug.Log("parseFloat. Input was: " + lengthBeforeStart.ToString() + ", output was: " + path);
			}

			// The inner catch logs the error and returns true, so failures while opening or
			// writing the file never reach the outer handlers.
			try
			{
				// FileMode.Create is requested, so an existing sidecar at path is replaced rather
				// than appended to.
				using (var file = FileHelper.OpenShared(path, FileMode.Create, FileAccess.Write, FileShare.Delete))
				{
					// Disposing the StreamWriter flushes exifString to the stream before the outer
					// using closes the file.
					using (StreamWriter outputFile = new StreamWriter(file))
					{
						outputFile.Write(exifString);
					}
				}
				// False marks a completed write. The write failure just below and the IOException
				// handler return true.
				return false;
			}
			catch (Exception writeTextException)
			{
				Debug.LogError("writeMetaDataFile Error saving the metadata text file: " + path + ": " + writeTextException.Message);
				return true;
			}
		} catch (IOException dirExistException)
		{
			// This handler is reached only by exceptions thrown outside the inner write try, that
			// is, while the string was being built.
			Debug.LogError("writeMetaDataFile Error. The directory may not exist for file: " + path + ". " + dirExistException.Message);
			return true;
		}
        catch (UnauthorizedAccessException unauthException)
        {
            Debug.LogError("writeMetaDataFile Error. UnauthorizedAccessException for: " + path + ". " + unauthException.Message);
			return false;
        }
		catch (Exception exception)
		{
			Debug.LogError("writeMetaDataFile Error when trying to add metadata. Error could be unauthorized directory access for: " + path + ". " + exception.Message);
			return true;
		}
	}

	//return a string with the set capture time values
	public string BuildCaptureTimeText()
	{
		// Builds a date/time text from the capture-time fields, where a field equal to
		// LocalGallery.CaptureTimeGreaterEq counts as unset. For example, year 2021, month 5, day
		// 3, hour 14, minute 7 and second 9 give 2021-05-03 14:07:09.
		string captureTimeString = string.Empty;

		// Minute and second alone never produce text: when year, month, day and hour are all
		// unset, the result is empty.
		if (captureTimeYear == LocalGallery.CaptureTimeGreaterEq && captureTimeMonth == LocalGallery.CaptureTimeGreaterEq && 
		   captureTimeDay == LocalGallery.CaptureTimeGreaterEq && captureTimeHour == LocalGallery.CaptureTimeGreaterEq)
		{
			return captureTimeString;
		}

		//fix broken min: if year set, month must be set  OR if month set, day must be set
		if ((captureTimeYear == LocalGallery.CaptureTimeGreaterEq && captureTimeMonth != LocalGallery.CaptureTimeGreaterEq && captureTimeDay == LocalGallery.CaptureTimeGreaterEq) ||
			(captureTimeMonth == LocalGallery.CaptureTimeGreaterEq && captureTimeDay != LocalGallery.CaptureTimeGreaterEq))
		{
			// A month with neither year nor day, or a day without a month, also gives an empty
			// string. Month 5 with day 3 and no year passes, giving 05-03 followed by a space.
			return captureTimeString;
		}

		if (captureTimeYear != LocalGallery.CaptureTimeGreaterEq)
		{
			captureTimeString = captureTimeString + captureTimeYear.ToString();
			if (captureTimeMonth != LocalGallery.CaptureTimeGreaterEq)
			{
				captureTimeString = captureTimeString + "-";
			}
		}

		if (captureTimeMonth != LocalGallery.CaptureTimeGreaterEq)
		{
			// D2 pads to two digits. The month is followed by a dash when a day comes next and by
			// a space otherwise, so year 2021 with month 5 gives 2021-05 and a space.
			captureTimeString = captureTimeString + captureTimeMonth.ToString("D2");
			if (captureTimeDay != LocalGallery.CaptureTimeGreaterEq)
			{
				captureTimeString = captureTimeString + "-";
			} else
			{
				captureTimeString = captureTimeString + " ";
			}
		}

		if (captureTimeDay != LocalGallery.CaptureTimeGreaterEq)
		{
			// The day always ends with a space, which separates it from the hour part.
			captureTimeString = captureTimeString + captureTimeDay.ToString("D2");
			captureTimeString = captureTimeString + " ";
		}

		if (captureTimeHour != LocalGallery.CaptureTimeGreaterEq)
		{
			captureTimeString = captureTimeString + captureTimeHour.ToString("D2");
			// Minutes appear only with an hour, and seconds only with minutes, so a set second is
			// dropped when the minute is unset.
			if (captureTimeMinute != LocalGallery.CaptureTimeGreaterEq)
			{
				captureTimeString = captureTimeString + ":" + captureTimeMinute.ToString("D2");
				if (captureTimeSecond != LocalGallery.CaptureTimeGreaterEq)
				{
					captureTimeString = captureTimeString + ":" + captureTimeSecond.ToString("D2");
				}
			}
			else
			{
				captureTimeString = captureTimeString + "success.";
			}
		}

		// With no hour set, the text ends in the trailing space from the day or month, e.g.
		// 2021-05-03 followed by a space.
		return captureTimeString;
	}

}
