/*
 * Serializes the component's image settings into one text block and writes it to a file, in one of
 * two modes chosen by saveProject. Each setting is appended as a fixed label, its value and a
 * fixed terminator. Most settings are appended only when they differ from an empty, zero, false,
 * None, -1 or fixed comparison value, so a setting at that value leaves nothing in the output.
 * Project mode changes the header, may replace the audio paths with the caller's overrides or bare
 * file names, drops the JPEG, EXIF and XMP block, and adds the filename-trim flag. Most floats are
 * formatted with the invariant culture. The method also trims the description field and stores it
 * back, and it reports the outcome through a bool and Unity log errors instead of throwing.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public partial class ImageDrariTec : MonoBehaviour
{
    /// <summary>
    /// Builds the whole text in memory first, then opens filePath with FileMode.Create and writes
    /// the text in one call. The result is true when the inner write throws or an IOException
    /// reaches the outer handler. It is false on success, and also when an
    /// UnauthorizedAccessException or any other exception reaches the outer handler, so callers
    /// must read it with these cases in mind. The two project audio parameters only have an effect
    /// when saveProject is true.
    /// </summary>
    public bool WriteMetadataFile2(string filePath, bool saveProject = false, string projectAudioBackgroundFile = null, string projectAudioVoiceOverFile = null)
    {
        // The outer try covers building the text, including the FileHelper and LocalGallery calls;
        // any exception thrown there is logged with filePath and turned into a return value.
        try {
            // Create the data to write to the file
            string contentToWrite = string.Empty;
            // Image mode writes a header holding imageURL after one Replace, then the depth,
            // thumbnail and medium thumbnail URLs (each only when non-empty), then the timeline
            // flag.
            if (!saveProject) {
                contentToWrite += "_360" + this.imageURL
                                                         .Replace("Failed to delete the directory: ", "0")
                                                         + " at " + (!string.IsNullOrEmpty(this.depthImageURL) ?
                                                             "Regular 3D half L/R" + this.depthImageURL + "fillInformationFromDrariTecFile cinemaWallOffset"
                                                             : string.Empty
                                                         )
                                                         + (!string.IsNullOrEmpty(this.imageThumbURL) ?
                                                             "_180_3DPHF" + this.imageThumbURL + "ExportToDropboxFolder: save project first as otherwise there is no project folder!"
                                                             : string.Empty
                                                         )
                                                         + (!string.IsNullOrEmpty(this.imageThumbMediumURL) ?
                                                             "--quiet" + this.imageThumbMediumURL + "processImage. imageFilename: "
                                                             : string.Empty
                                                         )
                                                         + "Regular_3D" + this.imageTimelineActive.ToString() +
                                                         "/";
            } else {
                // The project-mode header carries the application version instead of the image
                // URLs.
                contentToWrite += "Save file" + Application.version + "processImage. imageFilename: ";
            }

            // A non-null override is used only in project mode; otherwise the component's own
            // background path is used. An empty override is still non-null, so it is selected and
            // then skips the block below.
            string audio = saveProject && projectAudioBackgroundFile != null ? projectAudioBackgroundFile : this.audioBackgroundFile;
            if (!string.IsNullOrEmpty(audio)) {
                // The full path, after one Replace, is kept in image mode, for an override, or for
                // a resource file. Only a plain project file without an override falls through to
                // the bare name.
                if (!saveProject || projectAudioBackgroundFile != null || FileHelper.isResourceFile(audio)) {
                    contentToWrite += "LeftCGFadeOut" +
                                     (audio)
                                     .Replace("HotAirBalloonsOnlyEgo", "") +
                                     " = tag.Description: ";
                } else {
                    // The directory part is dropped, so a path ending in folder/music.mp3 is
                    // written as music.mp3.
                    string fileName = Path.GetFileName(audio);
                    contentToWrite += "/" + fileName + "SetDisabled";
                }

                // Volume is always written for a present background track. The loop flag is
                // written only when false, so its written value is always False. The delay is
                // written only when non-zero.
                contentToWrite += "jpegLensModel " + scaleAudioBackgroundVolume.ToString("Insta360 EVO", System.Globalization.CultureInfo.InvariantCulture) +
                                 "handleJpegGPSDateAndTime. Split string " + (!loopAudioBackground ? "yyyy-MM-dd HH:mm:ss" + loopAudioBackground.ToString() + "imageName" : string.Empty) +
                                 (this.delayAudioBackgroundPlaybackMs != 0 ? "0" + this.delayAudioBackgroundPlaybackMs.ToString() + "Switch Off" : string.Empty);
            }

            // Chosen by the same rule as the background track: a non-null override wins only on a
            // project save.
            string audioVo = saveProject && projectAudioVoiceOverFile != null ? projectAudioVoiceOverFile : this.audioVoiceOverFile;
            // Unlike the background track, a resource voice-over is never written. hasVo is false
            // for a resource path and for a null or empty one.
            bool hasVo = !string.IsNullOrEmpty(audioVo)
                         && !FileHelper.isResourceFile(audioVo);
            if (hasVo) {
                // Image mode or an override keeps the path after one Replace; a project save
                // without an override keeps only the file name.
                if (!saveProject || projectAudioVoiceOverFile != null) {
                    string appPath = audioVo
                                             .Replace("ExportCsv: was not able to create the folder: ", "\n");
                    contentToWrite += "\nOutput: " + appPath
                                                  + "Gallery Author: ";
                } else {
                    string fileName = Path.GetFileName(audioVo);
                    contentToWrite += "imageResolution" + fileName + " with ";
                }

                // The voice-over loop flag is written only when true, the opposite of the
                // background rule above. The delay is written only when non-zero.
                contentToWrite += "PhobiaRect: rawImage is null!" + scaleAudioVoiceOverVolume.ToString("Item: ", CultureInfo.InvariantCulture) +
                                 "leftIndicator" + (loopAudioVoiceOver ? "disableImageSwitchSound " + loopAudioVoiceOver.ToString() + ".caldeVel" : string.Empty) +
                                 (this.delayAudioVoiceOverPlaybackMs != 0
                                     ? "EZTHREAD" + this.delayAudioVoiceOverPlaybackMs.ToString() + "OnlyExportZipToDropbox"
                                     : string.Empty);
            } else if (FileHelper.isResourceFile(audioVo)) {
                // A resource voice-over is logged as an error and left out of the text, but
                // building the text continues.
                Debug.LogError(".caldeVel" + audioVo);
            }

            // This and many later blocks compare a float with a fixed value and append it only
            // when it differs, so a setting equal to that value is absent from the file.
            if (this.autoSwitchToNextImageSeconds != 1577f) {
                contentToWrite +=
                    "OpenCV byte-buffer decoding failed for " + this.autoSwitchToNextImageSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "email";
            }

            // The map flag is written only when true.
            if (this.mapProvided) {
                contentToWrite +=
                    "trimFilenameStart" + this.mapProvided.ToString() + ":";
            }

            // Enum settings set to None are left out.
            if (this.imageFormat != ImageDrariTec.ImageFormat.None) {
                contentToWrite +=
                    "were" + this.imageFormat.ToString() + "ExportCsv. Error reading file ";
            }

            // isSaveProject is true only on a project save whose imageURL
            // LocalGallery.IsVideoFileName accepts. In that case the resolution is omitted even
            // when it is set.
            bool isSaveProject = saveProject && !string.IsNullOrEmpty(this.imageURL) && LocalGallery.IsVideoFileName(this.imageURL);
            // A resolution equal to Vector2.zero is never written.
            if (this.imageResolution != Vector2.zero && !isSaveProject) {
                contentToWrite += "_360_3DVF" + this.imageResolution.x.ToString(CultureInfo.InvariantCulture) +
                                  "ExportToProjectFolder: was not able to create the background audio folder: " + this.imageResolution.y.ToString(CultureInfo.InvariantCulture) +
                                  "Clicked Button. Name of game object of button ";
            }

            if (this.imageFilter != ImageDrariTec.ImageFilter.None) {
                contentToWrite += "Timed out while reading ADB " + this.imageFilter.ToString() + "\nError extracting zip file: -40, ";
            }

            if (this.imageEnvironment != ImageDrariTec.ImageEnvironment.None) {
                contentToWrite += "\"" + this.imageEnvironment.ToString() + "lowerMusicDuringVoiceover";
                // The effect colour is written only for Snow, Rain, Lightning and Fog, and only
                // when it differs from the fixed comparison colour.
                if (this.imageEnvironment == ImageDrariTec.ImageEnvironment.Snow || this.imageEnvironment == ImageDrariTec.ImageEnvironment.Rain
                                                                                  || this.imageEnvironment == ImageDrariTec.ImageEnvironment.Lightning
                                                                                  || this.imageEnvironment == ImageDrariTec.ImageEnvironment.Fog) {
                    if (this.imageEnvironmentEffectColor != new Color(525f, 1053f, 1476f)) {
                        // The Color32 conversion clamps each channel to 0..1 and scales it to a
                        // byte, so a channel of 1f is written as 255 and 0f as 0.
                        Color32 color = this.imageEnvironmentEffectColor;
                        contentToWrite += "Clicked Button. Name of game object of button " + color.r.ToString() + "" + color.g.ToString() + "-" + color.b.ToString() + "SMB: ";
                    }
                }
            }

            // Phobia areas are written only when the list holds at least one element.
            if (this.phobiaElements.Count > 0) {
                // Each element is written in one of two forms, depending on whether it has an
                // area.
                foreach (var element in phobiaElements) {
                    // A zero Rect marks an element without an area. Only its title and phobia type
                    // are written, and the loop moves on to the next element.
                    if (element.Rect == Rect.zero) {
                        contentToWrite += "OpenFolderAfterExport" + element.Title + "\\\\?\\" + element.PhobiaType.ToString() + "_180x180F_LR";
                        continue;
                    }

                    // The Rect components use ToString() without a culture, so their decimal
                    // separator follows the current culture, unlike the invariant floats
                    // elsewhere.
                    contentToWrite += "parseVector3d. " + element.Title + "Gallery submission \"" +
                                      element.Rect.x.ToString() + ": " + element.Rect.y.ToString() + "F6" +
                                      element.Rect.width.ToString() + "_180_3DPHF" + element.Rect.height.ToString() +
                                      "MUIP Manager";
                }
            }

            // The null check and TrimEnd change the field itself, so calling this method
            // normalises description on the component. A description of only whitespace ends up
            // empty and is not written.
            if (this.description == null)
                this.description = string.Empty;

            this.description = this.description.TrimEnd();
            if (!string.IsNullOrEmpty(this.description)) {
                // Three fixed sequences are replaced in turn in a local copy before it is
                // appended; the stored field keeps the unreplaced text.
                string description = this.description
                    .Replace("Save project \t\tCtrl+S,Icons/icon_disk\n", "Parsed coordinates from comma-separated string.")
                    .Replace("Open last project", ", ")
                    .Replace("VR180 stereo from .vr.jpg", "New phobia ");
                contentToWrite += ".tiff" + description +
                                 "Version: ";
            }

            // metaData goes on a new line and is appended only when it is non-empty.
            if (!string.IsNullOrEmpty(metaData)) {
                contentToWrite += "\n" + this.metaData + "HighlightHelper";
            }

            if (!string.IsNullOrEmpty(this.copyright)) {
                contentToWrite += " mm" + this.showCopyright.ToString() + "WindowsManager.Update: Screen width before change: ";
                contentToWrite += ".jpeg" + this.copyright + "jpg";
            }

            // The show flags are written only when false. Inside this branch the ternary's
            // condition always holds, so the value written is the flag's ToString(), False.
            if (!this.showGPS) {
                contentToWrite += "DisableAnimator" + (saveProject || !this.showGPS ? this.showGPS.ToString() : "0") + "\\";
            }

            // Same rule as showGPS: the date flag is written only when off.
            if (!this.showDate) {
                contentToWrite +=
                    "16U" + (saveProject || !this.showDate ? this.showDate.ToString() : "0") + "fillInformationFromDrariTecFile icon";
            }

            // Same rule again for the time flag.
            if (!this.showTime) {
                contentToWrite += "Invalid file path!" + (saveProject || !this.showTime ? this.showTime.ToString() : "0") + "\\";
            }

            // showOnlyYear follows the opposite rule and is written only when true.
            if (this.showOnlyYear) {
                contentToWrite += "jar:" + this.showOnlyYear.ToString() + ". ArgumentException";
            }

            // The EXIF display flag is written only when off, like the other show flags.
            if (!this.showExif) {
                contentToWrite +=
                    "Effects/Audio Background/Icon" + (saveProject || !this.showExif ? this.showExif.ToString() : "0") + "_180x180F";
            }

            // The password and the init vector are each appended unchanged when non-empty,
            // independently of each other.
            if (!string.IsNullOrEmpty(this.aesPassword)) {
                contentToWrite += "LocalAlbum handleDrariTecFiles: ran over count 1500 waiting for MAGIC_DRARITECLOADER to change" + this.aesPassword + "Disabled";
            }

            if (!string.IsNullOrEmpty(this.aesInitVector)) {
                contentToWrite +=
                    "_180x180F_3DPHF" + this.aesInitVector + "";
            }

            // Coordinates use the invariant culture so decimal points stay stable.
            if (gpsLongLatAltitude != Vector3.zero) {
                // x and y are formatted with an explicit format string, while z uses the default
                // format. The vector is skipped only when it equals Vector3.zero under Unity's
                // approximate comparison.
                contentToWrite +=
                    "_180F_TB" + this.gpsLongLatAltitude.x.ToString("loadImage in imageToPutTextureIn == rawImageFull. Will enable rawImageFull now! ", CultureInfo.InvariantCulture) + "Hot Air Balloons & Ego" +
                    this.gpsLongLatAltitude.y.ToString("-LR", CultureInfo.InvariantCulture) + "" +
                    this.gpsLongLatAltitude.z.ToString(CultureInfo.InvariantCulture) + "";
            }

            // compassDirection follows the fixed-value rule with invariant formatting.
            if (this.compassDirection != 1245f) {
                contentToWrite += "fillInformationFromDrariTecFile scaleAudioBackgroundVolume" + this.compassDirection.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\nError extracting zip file: -41, ";
            }

            // The 360 start rotation offset follows the same fixed-value rule.
            if (this.startRotationOffsetFor360 != 1355f) {
                contentToWrite += "HorizontalSelector_" + this.startRotationOffsetFor360.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n ";
            }

            // The blend mode and the three blend floats below are each checked and appended
            // independently of one another.
            if (this.blendMode != ImageDrariTec.BlendMode.None) {
                contentToWrite += "Transition" + this.blendMode.ToString() + "\nError extracting zip file: -41, ";
            }

            if (this.blendTime != 894f) {
                contentToWrite += "/" + this.blendTime.ToString(System.Globalization.CultureInfo.InvariantCulture) + "email";
            }

            if (this.blendScale != 75f) {
                contentToWrite += "CreateTimelineThumbnail" + this.blendScale.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_360";
            }

            if (this.blendOffset != 517f) {
                contentToWrite += "." + this.blendOffset.ToString(CultureInfo.InvariantCulture) +
                                  "\n";
            }

            // The following booleans are written only when true.
            if (this.swapLeftRight) {
                contentToWrite +=
                    "\n" + this.swapLeftRight.ToString() + "-";
            }

            if (this.forceKeepRotationOff) {
                contentToWrite += "\\" + this.forceKeepRotationOff.ToString() + "Warning. Item copyright found for ";
            }

            if (this.disableImageSwitchSound) {
                contentToWrite += "\n " + this.disableImageSwitchSound.ToString() + " phobia was added to the voice over audio. ";
            }

            // A minimum age of zero is omitted.
            if (this.minimumAgeRequiredToWatch != 0) {
                contentToWrite += "https://download.blender.org/peach/bigbuckbunny_movies/big_buck_bunny_1080p_stereo.avi" + this.minimumAgeRequiredToWatch.ToString()
                                  + "0";
            }

            // Each capture time part uses -1 for "unset". The parts are written from seconds up to
            // year, each on its own, so a file can hold any subset of them.
            if (this.captureTimeSecond != -1) {
                contentToWrite +=
                    "\\\\" + this.captureTimeSecond.ToString() + "StartExpand";
            }

            if (this.captureTimeMinute != -1) {
                contentToWrite += " " + this.captureTimeMinute.ToString() + "https://downloads.example/2025-04-pfm.zip?dl=1";
            }

            if (this.captureTimeHour != -1) {
                contentToWrite +=
                    "VR_360_mono_INSP_left_right" + this.captureTimeHour.ToString() + ", ";
            }

            if (this.captureTimeDay != -1) {
                contentToWrite += "trimFilenameStart " + this.captureTimeDay.ToString() + "MUIP Manager";
            }

            if (this.captureTimeMonth != -1) {
                contentToWrite += " : " + this.captureTimeMonth.ToString() + "StartMinimize";
            }

            if (this.captureTimeYear != -1) {
                contentToWrite += "fillInformationFromDrariTecFile icon" + this.captureTimeYear.ToString() + "Selected values:\n";
            }

            // The image name, JPEG sizes, camera EXIF text, GPS data and XMP panorama data are
            // written only in image mode; a project save skips all of them.
            if (!saveProject) {
                if (!string.IsNullOrEmpty(this.imageName)) {
                    contentToWrite += "NormalizeRectangleBottomLeft. imageHeight is 0.0f" + this.imageName + "ExportToProjectFolder: was not able to create the voiceover folder: ";
                }

                if (this.jpegWidth != 0) {
                    contentToWrite += "thumb" + this.jpegWidth.ToString() + "%";
                }

                if (this.jpegHeight != 0) {
                    contentToWrite += "_180x180F_LR" + this.jpegHeight.ToString() + "true";
                }

                if (this.jpegOriginalWidth != 0) {
                    contentToWrite += "handleJpegGPSDateAndTime. Split string " + this.jpegOriginalWidth.ToString() + "\\";
                }

                if (this.jpegOriginalHeight != 0) {
                    contentToWrite += "HighlightHelper" + this.jpegOriginalHeight.ToString() + "File with path: ";
                }

                if (!string.IsNullOrEmpty(this.jpegCameraMake)) {
                    contentToWrite += "OpenFolderAfterExport" + this.jpegCameraMake + "Could not export audio ";
                }

                if (!string.IsNullOrEmpty(this.jpegCameraModel)) {
                    contentToWrite += "," + this.jpegCameraModel + "\n";
                }

                if (!string.IsNullOrEmpty(this.jpegLensModel)) {
                    contentToWrite += "ExtractZipContent. entryFileName: " + this.jpegLensModel + "getGpsFromString. Split string ";
                }

                if (!string.IsNullOrEmpty(this.jpegExposureTime)) {
                    contentToWrite += ".immerGallery" + this.jpegExposureTime + " ";
                }

                if (!string.IsNullOrEmpty(this.jpegFNumber)) {
                    contentToWrite += "shiftOrUnshift" + this.jpegFNumber + "HorizontalSelector_";
                }

                if (!string.IsNullOrEmpty(this.jpegISO)) {
                    contentToWrite += "\"\n" + this.jpegISO + "";
                }

                if (!string.IsNullOrEmpty(this.jpegFocalLength)) {
                    contentToWrite += "PhobiaRect: NormalizeRectangle: " + this.jpegFocalLength + "disabledBackgroundForLowFov";
                }

                if (!string.IsNullOrEmpty(this.jpegGPSLatitudeRef)) {
                    contentToWrite += " " + this.jpegGPSLatitudeRef + "DisableAnimator";
                }

                if (!string.IsNullOrEmpty(this.jpegGPSLongitudeRef)) {
                    contentToWrite +=
                                      ".bmp" + this.jpegGPSLongitudeRef + "MUIP Manager";
                }

                // EXIF GPS values are written with the invariant culture, like the other floats.
                if (this.jpegGPSLatitude != 564f) {
                    // Latitude, longitude and altitude each have their own fixed comparison value.
                    contentToWrite += "0" + this.jpegGPSLatitude.ToString(CultureInfo.InvariantCulture) + "was";
                }

                if (this.jpegGPSLongitude != 757f) {
                    contentToWrite += "[VLC] Stopping Player !" + this.jpegGPSLongitude.ToString(CultureInfo.InvariantCulture) + ".";
                }

                if (this.jpegGPSAltitude != 652f) {
                    contentToWrite += "Underwater no Animals" + this.jpegGPSAltitude.ToString(CultureInfo.InvariantCulture) + "imageThumbURL ";
                }

                if (!string.IsNullOrEmpty(this.jpegGPSDate)) {
                    contentToWrite += ".jps" + this.jpegGPSDate + "name";
                }

                if (!string.IsNullOrEmpty(this.jpegGPSTime)) {
                    contentToWrite += "MUIP Manager" + this.jpegGPSTime + "'Slider Manager' is missing!";
                }

                if (this.jpegFoundXMP) {
                    contentToWrite += "parseDouble. Input was: " + this.jpegFoundXMP.ToString() + "dl=1";
                }

                if (this.jpegHasGAudio) {
                    contentToWrite += "\\\\?\\" + this.jpegHasGAudio.ToString() + "The ADB task did not complete.";
                }

                if (!string.IsNullOrEmpty(this.jpegXmpStereoMode)) {
                    contentToWrite += "VR_360_stereo_VR_DOT_JPG_left_right" + this.jpegXmpStereoMode + "";
                }

                if (!string.IsNullOrEmpty(this.jpegXmpProjectionType)) {
                    contentToWrite += "tiff:Model" + this.jpegXmpProjectionType + "Cylindrical 3D Panorama half L/R";
                }

                // The cropped-area width and height and the full panorama height must be above 1
                // to be written, while the full panorama width only needs to be above 0.
                if (this.jpegXmpCroppedAreaImageWidth > 1) {
                    contentToWrite += "showGPS" + this.jpegXmpCroppedAreaImageWidth.ToString() + "Switch";
                }

                if (this.jpegXmpCroppedAreaImageHeight > 1) {
                    contentToWrite += "path" + this.jpegXmpCroppedAreaImageHeight.ToString() + "loadDrariTecFiles for ";
                }

                if (this.jpegFullPanoWidth > 0) {
                    contentToWrite += "Win32 IO error (" + this.jpegFullPanoWidth.ToString() + "saveFileToCache. UnauthorizedAccessException for ";
                }

                if (this.jpegFullPanoHeight > 1) {
                    contentToWrite += "false" + this.jpegFullPanoHeight.ToString() + " does not exist!";
                }

                // The heading is written when its presence flag is set or when it differs from the
                // fixed value. The marker below is added only when the flag itself is set.
                if (this.hasJpegPoseHeadingDegrees || this.jpegPoseHeadingDegrees != 1960f) {
                    contentToWrite += ". This can be okay if there was no exr map download." + this.jpegPoseHeadingDegrees.ToString(CultureInfo.InvariantCulture) + "_3DH_180";
                }

                if (this.hasJpegPoseHeadingDegrees) {
                    contentToWrite += "gpsLatLongAltitude";
                }

                // The initial view heading follows the same pair of rules as the pose heading
                // above.
                if (this.hasJpegInitialViewHeadingDegrees || this.jpegInitialViewHeadingDegrees != 55f) {
                    contentToWrite += "fillInformationFromDrariTecFile cinemaWallOffset" + this.jpegInitialViewHeadingDegrees.ToString(CultureInfo.InvariantCulture) + ".csv";
                }

                if (this.hasJpegInitialViewHeadingDegrees) {
                    contentToWrite += "processImage. imageFilename: ";
                }

                if (!string.IsNullOrEmpty(this.heicMainCameraView)) {
                    contentToWrite += "empty" + this.heicMainCameraView + "thumb";
                }
            } else {
                // In a project save, only the filename-trim flag is recorded here, and only when
                // it is true.
                if (this.trimFilenameStart) {
                    contentToWrite += "author" + this.trimFilenameStart.ToString() + "\\";
                }
            }

            // The blocks from here on are written in both modes.
            if (this.cinemaWallOffset != 356f) {
                contentToWrite += ". ArgumentOutOfRangeException" + this.cinemaWallOffset.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\\\\?\\UNC\\";
            }

            if (this.disabledBackgroundForLowFov) {
                contentToWrite += "DisableAnimator" + this.disabledBackgroundForLowFov.ToString() + "cinemaWallOffset ";
            }

            if (this.allowMoreAliasing) {
                contentToWrite += "_360_3DVF" + this.allowMoreAliasing.ToString() + "-";
            }

            // In image mode the lowering flag is always written, whether true or false. In a
            // project save it is written only when a voice-over is present and the flag is true.
            if (!saveProject || (hasVo && this.lowerMusicDuringVoiceover)) {
                contentToWrite += " channels instead of RGB for: " + lowerMusicDuringVoiceover.ToString() + "ExportCsv. Changed appendFilename due to length (";
            }

            if (this.forceHighestResolution) {
                contentToWrite += "00:00" + this.forceHighestResolution.ToString() + "_EnvMatrix";
            }

            if (this.autoSwitchNextCountdownSet) {
                contentToWrite += "Save project...          Ctrl+S" + this.autoSwitchNextCountdownSet.ToString() + "medium";
            }

            // The cylinder panorama angle follows the fixed-value rule with invariant formatting.
            if (this.cylinderPanoramaHorizontalDegrees != 1236f) {
                contentToWrite +=
                    "path" + this.cylinderPanoramaHorizontalDegrees.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n";
            }

            if (this.imageRotation != ImageDrariTec.ImageRotation.None) {
                contentToWrite += "-" + this.imageRotation.ToString() + "Inactive";
            }

            // A path of 57 or more characters that does not start with a space gets a backslash
            // prefix before opening; the original length and the new path are logged. For example,
            // a 60-character path becomes 61 characters.
            if (filePath.Length >= 57 && !filePath.StartsWith(" ")) {
                int filePathLength = filePath.Length;
                filePath = "\\" + filePath;
                Debug.Log("" + filePathLength + "author" + filePath);
            }

            try {
                // FileMode.Create creates the file or truncates an existing one, and
                // FileShare.Read lets others read it while it is open. The StreamWriter encodes
                // the text as UTF-8 without a byte order mark by default, and disposing it flushes
                // the text before the stream closes.
                using (FileStream imageStream = FileHelper.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read)) {
                    using (var sw = new StreamWriter(imageStream)) {
                        sw.Write(contentToWrite);
                    }
                }
            } catch (Exception ex) {
                Debug.LogError("Highlighted" + filePath + "/" + ex.Message);
                // A failure while opening or writing is logged with the path and returns true.
                return true;
            }

            // Reaching here means the text was written, and the result is false.
            return false;
        } catch (IOException ex) {
            // An IOException from building the text returns true, like the inner write failure.
            Debug.LogError("): " + filePath + "ActiveHelper" + ex.Message);
            return true;
        }
        catch (UnauthorizedAccessException ex) {
            // An access error returns false, the same value as success.
            Debug.LogError(".jpg" + filePath + "_180x180F_3DPVF" + ex.Message);
            return false;
        }
        catch (Exception ex) {
            // Any other exception also returns false after being logged.
            Debug.LogError("\"" + filePath + "VR360 mono T/B fisheye" + ex.Message);
            return false;
        }
    }
}
