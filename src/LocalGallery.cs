using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The timeline: creates one thumbnail per imported file under timelineContent, tracks the current
/// item and shows it in the preview when its thumbnail is clicked.
/// </summary>
public class LocalGallery : MonoBehaviour
{
    /// <summary>
    /// The item shown in the preview, whose properties the panel edits.
    /// </summary>
    public static ImageDrariTec currentImageDrariTec = null;
    public static readonly string[] supportedVideoExtensions = new string[] { ".mp4", ".mkv" };
    /// <summary>
    /// Thumbnails whose picture is still loading; the export buttons wait for it to reach 0.
    /// </summary>
    public static int numLoadingImages = 0;
    /// <summary>
    /// Set when an import starts with nothing loading; ExportButton logs the load time and resets it.
    /// </summary>
    public static float timeProjectLoadingStarted = 0.0f;

    public Button timelinePrefab;
    public GameObject timelineContent;
    public SelectionManager selectionManager;
    public MetadataInspector metadataInspector;
    public VideoPlayerGeneral videoPlayerGeneral;
    public GrayOutButtons grayOutButtons;
    public TMP_InputField displayImageName;
    public RawImage rawImage;
    public GameObject importWarningScreen;

    public static bool isVideo(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
            return false;
        foreach (string extension in supportedVideoExtensions)
        {
            if (fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Adds a thumbnail for every file, at the end of the timeline or right after the selected
    /// thumbnail. Each thumbnail becomes interactable once its picture is loaded; the first one
    /// loaded is shown when nothing is shown yet.
    /// </summary>
    public void CreateTimelineThumbnails(string[] files, bool insertAfterSelection)
    {
        if (numLoadingImages == 0)
            timeProjectLoadingStarted = Time.realtimeSinceStartup;

        int insertIndex = -1;
        if (insertAfterSelection && selectionManager.currentSelectedGameObject)
            insertIndex = selectionManager.currentSelectedGameObject.transform.GetSiblingIndex() + 1;

        foreach (string file in files)
        {
            Button thumb = Instantiate(timelinePrefab, timelineContent.transform);
            if (insertIndex >= 0)
                thumb.transform.SetSiblingIndex(insertIndex++);
            thumb.gameObject.SetActive(true);
            thumb.interactable = false;
            GameObject thumbObject = thumb.gameObject;
            // The status light turns the item inactive or active; its sidecar keeps that.
            thumb.GetComponent<ThumbnailButtons>().statusButton.onClick.AddListener(() =>
            {
                selectionManager.ClickedStatusButton(thumbObject);
                thumbObject.GetComponent<ImageDrariTec>().imageTimelineActive = thumbObject.GetComponent<Button>().interactable;
            });
            ImageDrariTec imageDrariTec = thumb.GetComponent<ImageDrariTec>();
            imageDrariTec.imageURL = file;
            imageDrariTec.imageName = Path.GetFileNameWithoutExtension(file);
            numLoadingImages++;
            StartCoroutine(LoadThumbnail(thumb, imageDrariTec, file));
        }
    }

    IEnumerator LoadThumbnail(Button thumb, ImageDrariTec imageDrariTec, string file)
    {
        Texture2D texture = null;
        bool loaded = false;
        if (!FileHelper.Exists(file))
        {
            Debug.LogError("CreateTimelineThumbnails. File not found: " + file);
        }
        else if (isVideo(file))
        {
            yield return videoPlayerGeneral.GenerateVideoThumbnail(file, result => texture = result,
                resolution => imageDrariTec.imageResolution = new Vector2(resolution.x, resolution.y));
            loaded = texture != null;
        }
        else
        {
            // The metadata comes first: ImageLoader picks its decode scale from the original size and orientation.
            metadataInspector.LoadMetadataFromPath(file, imageDrariTec, false);
            yield return ImageLoader.loadImageIntoTextureSimple(result => texture = result, file, imageDrariTec);
            // A failed load hands back the non-readable placeholder texture.
            loaded = texture != null && texture.isReadable;
        }
        numLoadingImages--;
        // Once the last thumbnail of an opened project has loaded, edits count as changes again (after this frame,
        // in which the opening still checks what changed while it ran).
        if (numLoadingImages == 0 && ProjectManager.justOpenedAProject)
            Invoke(nameof(EndOpeningProject), 0f);

        if (!thumb)
        {
            if (texture != null) Destroy(texture);
            yield break;
        }
        // A file that fails to decode keeps the placeholder picture and stays unusable.
        if (texture != null)
        {
            imageDrariTec.SetImageAndReleaseOld(texture, true);
            foreach (RawImage picture in thumb.GetComponentsInChildren<RawImage>(true))
            {
                if (picture.gameObject.name == "Image")
                    picture.texture = texture;
            }
        }
        if (!loaded)
        {
            ProjectManager.errorWhileImportingFiles = true;
            yield break;
        }
        thumb.interactable = true;
        // An item saved inactive comes back inactive.
        if (!imageDrariTec.imageTimelineActive)
        {
            selectionManager.ClickedStatusButton(thumb.gameObject);
            yield break;
        }

        if (currentImageDrariTec == null)
            thumb.GetComponent<ImageSelector>().OnClickDown();
    }

    void EndOpeningProject()
    {
        ProjectManager.justOpenedAProject = false;
        MenuHandler.somethingChangeDuringOpeningProject = false;
    }

    /// <summary>
    /// Makes the clicked thumbnail's item the current one: shows its picture and path, marks the
    /// thumbnail selected and fills the property panel with the item's values.
    /// </summary>
    public void clickedButton(Button button, string url)
    {
        if (!button)
            return;
        ImageDrariTec imageDrariTec = button.GetComponent<ImageDrariTec>();
        currentImageDrariTec = imageDrariTec;
        selectionManager.selectClickedObject(button.gameObject);
        displayImageName.text = url;
        rawImage.texture = imageDrariTec.image;
        rawImage.enabled = imageDrariTec.image != null;
        // The panel's fields write into every selected item when they change: while they are filled
        // with this item's values, only this item is selected, so the others keep their own values.
        ImageDrariTec[] selection = new ImageDrariTec[ImageSelector.currentlySelected.Count];
        ImageSelector.currentlySelected.CopyTo(selection);
        ImageSelector.currentlySelected.Clear();
        ImageSelector.currentlySelected.Add(imageDrariTec);
        grayOutButtons.UpdateImageDrariTecAfterImageSwitch();
        ImageSelector.currentlySelected.Clear();
        ImageSelector.currentlySelected.UnionWith(selection);
    }
}
