/*
 * Controls one thumbnail in a timeline scroll list: it toggles the thumbnail between active and
 * inactive, keeps the shared toolbar buttons and the toggle label in step with the list, and swaps
 * hover visuals. Start caches the thumbnail's own Button, and every other method reads it, so
 * Start must run first. Update calls RefreshButtonStates at most every 0.25 seconds. Static fields
 * are shared by all thumbnails, so only one of them scans the list for inactive buttons in a given
 * frame. Pointer enter shows the hovered thumbnail's imageURL in the gallery name field, and
 * pointer exit puts back the selected thumbnail's URL.
 */
using UnityEngine;
using SRF;
using SFB;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using SimpleFileBrowser;

public class ThumbnailButtons : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    [Help("timelineContent is the holder of all thumbnail GameObjects")]
    public GameObject timelineContent;
    [Help("The UI field where the path is shown")]
    public TMP_InputField displayImageName;
    [Help("The prefab that is instantiated asynchronously when loading an immer Gallery file")]
    public Button timelinePrefab;
    [Help("The button that calls the function ActivateAndDeactivateImage")]
    public Button statusButton;
    [Help("The Button that controls the close of all thumbnails")]
    public Button closeInactiveImages;
    [Help("The RawImage that shows the texture of the selected thumbnail")]
    public RawImage rawImage;
    [Help("The GameObject holding the wizard that needs to be enabled in order to display the import toolbox")]
    public GameObject importScreen;
    [Help("The Button that controls the close of all thumbnails")]
    public Button closeAllImages;
    private Animator animControl;
    private Button thisButton;
    [Header("Activate and deactivate button text variable")]
    public TextMeshProUGUI activateAndDeactivateButton;
    public SelectionManager selectionManager;

    /// <summary>
    /// Written by every instance's refresh, but its value depends only on the project path, so all
    /// instances agree.
    /// </summary>
    public static bool closeProjectShouldBeEnabled = true;
    /// <summary>
    /// Time.frameCount starts at 0, so -1 forces a scan on the first refresh.
    /// </summary>
    public static int lastFrameLookedForInactiveObjects = -1;
    /// <summary>
    /// Result of the most recent scan, reused by every thumbnail that refreshes later in the same
    /// frame.
    /// </summary>
    public static bool inactiveButtons;

    /// <summary>
    /// Closing is delegated to the selection manager, which receives this thumbnail's GameObject.
    /// </summary>
    public void CloseImage() {
        selectionManager.closeImage(this.gameObject);
    }

    // This function activates and deactivates the thumbnails
    public void ActivateAndDeactivateImage() {
        // If the thumbnail is active, deactivate it
        if (thisButton.interactable) {
            // The branch is chosen from the interactable state before the listeners run, so the
            // label and imageTimelineActive follow that earlier state.
            statusButton.onClick.Invoke();                  // This is not the same as activateAndDeactivateButton!
            activateAndDeactivateButton.text = "Activate image";
            this.GetComponent<ImageDrariTec>().imageTimelineActive = false;
            
        }
        // Otherwise activate it
        else {
            statusButton.onClick.Invoke();                  // This is not the same as activateAndDeactivateButton
            activateAndDeactivateButton.text = "Deactivate image";
            this.GetComponent<ImageDrariTec>().imageTimelineActive = true;
        }
        // The refresh then writes the label again from the current interactable state, so that
        // state decides the final text.
        RefreshButtonStates();
        // The component is optional, and Unity's null check skips the call when it is absent.
        RightSideHoverButtons rbut = GetComponent<RightSideHoverButtons>();
        if(rbut){
            rbut.RefreshStatus();
        }
    }

    private void RefreshButtonStates() {
        // A null or empty project path counts as no open project.
        if (string.IsNullOrEmpty(selectionManager.projectManager.projectFileNameAndPath)) {
            closeProjectShouldBeEnabled = false;
        }else {
            closeProjectShouldBeEnabled = true;
        }
        // If there are no thumbnails in the scroll view list, disable the buttons that close thumbnails
        if (timelineContent.transform.childCount == 0) {
            closeAllImages.interactable = false;
        }
        else {
            closeAllImages.interactable = true;
        }

        // The first thumbnail to refresh in a frame does the scan. For example, if 20 thumbnails
        // refresh in one frame, one scans and 19 reuse inactiveButtons.
        if(lastFrameLookedForInactiveObjects != Time.frameCount) {
            lastFrameLookedForInactiveObjects = Time.frameCount;
            inactiveButtons = false;
            foreach (Transform child in timelineContent.transform) {
                Button tButton = child.gameObject.GetComponent<Button>();
                // Children without a Button are ignored, and the loop stops at the first
                // non-interactable one.
                if (tButton && !tButton.interactable) {
                    inactiveButtons = true;
                    break;
                }
            }
        }
        
        if(inactiveButtons) {
            closeInactiveImages.interactable = true;
        } else{
            closeInactiveImages.interactable = false;
        }

        if(thisButton.interactable) {
            // Text is assigned only when it differs, so a periodic refresh does not rewrite an
            // unchanged label.
            if(activateAndDeactivateButton.text != "Deactivate image") activateAndDeactivateButton.text = "Deactivate image";
        }else {
            if(activateAndDeactivateButton.text != "Activate image") activateAndDeactivateButton.text = "Activate image";
        }
    }

    private const float refreshInterval = 0.25f;

    private float nextRefreshTime;

    public void Update() {
        // Unscaled time keeps refreshing even when Time.timeScale is 0. For example, a refresh at
        // 1.00 s schedules the next one for 1.25 s.
        if (Time.unscaledTime < nextRefreshTime) return;
        nextRefreshTime = Time.unscaledTime + refreshInterval;

        RefreshButtonStates();
    }

    public void Start() {
        // RefreshButtonStates also sets this button, so this line only gives it a starting value.
        closeInactiveImages.interactable = false;
        // Must come before RefreshButtonStates, which reads thisButton.
        thisButton = GetComponent<Button>();
        RefreshButtonStates();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Only activate onhover effects if the current thumbnail is active (= 'interactable')
        if(!thisButton.interactable) return;
        ImageDrariTec imageDrariTec = this.GetComponent<ImageDrariTec>();
        if(imageDrariTec) selectionManager.projectManager.localGallery.displayImageName.text = imageDrariTec.imageURL;

        // Finds all the Image components in child
        var images = this.gameObject.GetComponentsInChildren<Image>(false); 
        bool isSelected = false;
        // Only the first image named "Selected" is checked. If it is enabled, the thumbnail is
        // selected and its hover visuals stay as they are.
        for(int i = 0; i < images.Length; i++) {
            if(images[i].gameObject.name == "Selected") {
                if(images[i].enabled == false) {
                    break;
                }else {
                    isSelected = true;
                    break;
                }
            }
        }

        // Enables and disables relative Image components
        for(int i = 0; i < images.Length; i++) {
            // On hover, the "Normal" image is swapped for the "Highlighted" one.
            if(images[i].gameObject.name == "Highlighted" && !isSelected) {
                images[i].enabled = true;
            }else if(images[i].gameObject.name == "Normal" && !isSelected) {
                images[i].enabled = false;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        // Finds all the Image components in child
        var images = this.gameObject.GetComponentsInChildren<Image>(false); 
        // Unlike pointer enter, exit does not check interactable, so it restores the visuals on
        // inactive thumbnails too.
        if(selectionManager.currentSelectedGameObject) selectionManager.projectManager.localGallery.displayImageName.text = selectionManager.currentSelectedGameObject.GetComponent<ImageDrariTec>().imageURL;
        bool isSelected = false;
        for(int i = 0; i < images.Length; i++) {
            if(images[i].gameObject.name == "Selected") {
                if(images[i].enabled == false) {
                    break;
                }else {
                    isSelected = true;
                    break;
                }
            }
        }

        // Enables and disables relative Image components
        for(int i = 0; i < images.Length; i++) {
            // This reverses the hover swap, hiding "Highlighted" and showing "Normal" again.
            if(images[i].gameObject.name == "Highlighted" && !isSelected) {
                images[i].enabled = false;
            }else if(images[i].gameObject.name == "Normal" && !isSelected) {
                images[i].enabled = true;
            }
        }
    }
}
