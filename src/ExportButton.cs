/*
 * Polls the timeline's child buttons at most five times a second and counts the interactable ones.
 * When that count or LocalGallery's loading counter changes, it updates the count label and the
 * ITEM/ITEMS wording, and toggles both export buttons, the static export flag and the phobia
 * buttons. Once nothing is loading, it calls projectManager.ImportFinished and clears the
 * project-opening flags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExportButton : MonoBehaviour {
    public ProjectManager projectManager;
    public TextMeshProUGUI numberOfImagesText;
    public GameObject timelineContent;
    public TextMeshProUGUI imagesText;
    Button exportButton;
    public Button exportButtonFileMenu;
    const float updateInterval = 0.2f; // How long to wait between running the update code. Save some performance
    float nextUpdateTime = 0.0f;

    public static bool shouldExportBeEnabled;

    /// <summary>
    /// The -1 starting values can never equal a real count, so the first poll always applies UI
    /// state, even for an empty gallery.
    /// </summary>
    int lastNumberOfImages = -1;
    int lastNumberOfLoadingImages = -1;


    // Start is called before the first frame update
    void Start() {
        exportButton = GetComponentInChildren<Button>();
        if (!exportButton) {
            Debug.Log("ExportButton.Start: cannot find component button");
        }

        numberOfImagesText.gameObject.SetActive(false);
        exportButton.interactable = false;
        exportButtonFileMenu.interactable = false;

        // This static flag lets other code ask whether export is allowed; it mirrors the file menu
        // button's state.
        shouldExportBeEnabled = false;
    }

    // Update is called once per frame
    void Update() {
        // Unscaled time keeps the throttle running even when Time.timeScale is zero.
        if (Time.unscaledTime < nextUpdateTime) {
            return;
        }

        nextUpdateTime = Time.unscaledTime + updateInterval;

        //number of images in gallery
        int numberOfImagesInGallery = 0;
        foreach (Transform itemTransform in timelineContent.transform) {
            bool interactable = itemTransform.GetComponent<Button>().interactable;
            // Only interactable children count, so a gallery of 5 with 2 disabled items reports 3.
            if (interactable) // false if image not loaded or image is disabled from import
            {
                numberOfImagesInGallery += 1;
            }
        }

        int numberOfLoadingImages = LocalGallery.numLoadingImages;

        // Nothing is reapplied unless a value changed. For example, 3 images with loading going
        // from 1 to 0 runs the finish branch once, and later polls return here.
        if (numberOfImagesInGallery == lastNumberOfImages && numberOfLoadingImages == lastNumberOfLoadingImages) {
            return;
        }
        lastNumberOfImages = numberOfImagesInGallery;
        lastNumberOfLoadingImages = numberOfLoadingImages;



        // With no usable images, the count is hidden and every export path and phobia button is
        // disabled.
        if (numberOfImagesInGallery == 0) {
            PhobiaButtonColorChanger.DisableAllPhobiasButtons();

            numberOfImagesText.gameObject.SetActive(false);
            imagesText.text = "ITEMS";
            exportButton.interactable = false;
            shouldExportBeEnabled = false;
            exportButtonFileMenu.interactable = false;
        } else if (numberOfImagesInGallery == 1)
          {
            PhobiaButtonColorChanger.EnableAllPhobiasButtons();

            numberOfImagesText.gameObject.SetActive(true);
            numberOfImagesText.text = numberOfImagesInGallery.ToString();
            imagesText.text = "ITEM";
            // Export stays off until every image has loaded, and the project keeps counting as
            // just opened.
            if (numberOfLoadingImages == 0) {
                exportButton.interactable = true;
                projectManager.ImportFinished();
                ProjectManager.justOpenedAProject = false;
                MenuHandler.somethingChangeDuringOpeningProject = false;
            }
            else // there are still images loading
            {
                exportButton.interactable = false;
                ProjectManager.justOpenedAProject = true;
            }
            shouldExportBeEnabled = true;
            exportButtonFileMenu.interactable = true;
        } else {
            PhobiaButtonColorChanger.EnableAllPhobiasButtons();
            numberOfImagesText.gameObject.SetActive(true);
            numberOfImagesText.text = numberOfImagesInGallery.ToString();
            imagesText.text = "ITEMS";
            if (numberOfLoadingImages == 0) {
                exportButton.interactable = true;
                projectManager.ImportFinished();
                ProjectManager.justOpenedAProject = false;
                MenuHandler.somethingChangeDuringOpeningProject = false;

                // A zero start time means no timing is pending; resetting it after logging keeps
                // the message to one per project load.
                if (LocalGallery.timeProjectLoadingStarted != 0.0f) {
                    Debug.Log(
                    "Performance. Took "
                    + (Time.realtimeSinceStartup - LocalGallery.timeProjectLoadingStarted).ToString()
                    + " seconds to fully load the project with all images."
                    );
                    LocalGallery.timeProjectLoadingStarted = 0.0f;
                }
            } else // there are still images loading
            {
                exportButton.interactable = false;
                ProjectManager.justOpenedAProject = true;
            }
            shouldExportBeEnabled = true;
            exportButtonFileMenu.interactable = true;
        }
    }
}
