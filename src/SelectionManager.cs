using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/* 
 * This class ensures that only one thumbnail in time line can be clicked at once, acting as a controller for thumbnails.
 * Each image thumb has 5 states that control certain aspects, which is used for the functionality of only being able to select one thumbnail at a time.
 * States are selected, normal, disabled, lightIcon, and highlighted. So only one (or zero) thumb can be selected at the same,
 * the thumbnail UI button has a background image indicating if the thumbnail is selected.
 * The light icon of a thumb is indicating whether the thumb is active or disabled (currently not allowed to select).
 */
public class SelectionManager : MonoBehaviour {

    public GameObject timelineContent;

    [HideInInspector]
    public GameObject currentSelectedGameObject;
    public TMP_InputField displayImageName;
    public RawImage rawImage;
    public Texture2D textureBlack;
    public GameObject importScreen;
    public ProjectManager projectManager;

    /* Clicks the next interactable thumb after the provided one, otherwise the previous one.
     * If no thumb is left, the preview is cleared and the import screen is shown.
     */
    void executeClickOnNextViableThumb(GameObject thumb) {

        // Sibling order under timelineContent is the timeline order, so the search runs forward
        // from this index first and only then backward.
        int currentTimelineChildPosition = thumb.transform.GetSiblingIndex();
        GameObject nextViableThumb = null;
        for (int i = currentTimelineChildPosition + 1; i < timelineContent.transform.childCount; i++) {
            GameObject thumbGameObject = timelineContent.transform.GetChild(i).gameObject;
            bool isInteractable = isThumbInteractable(thumbGameObject);
            Debug.Log("looking for next thumbnail to click. image at " + i + " isInteractable " + isInteractable);

            if (isInteractable) {
                nextViableThumb = thumbGameObject;
                break;
            }
        }
        // Falls back to earlier thumbs only when nothing after the given one is interactable; with
        // a single thumb both loops find nothing.
        if (!nextViableThumb) {
            for (int i = currentTimelineChildPosition - 1; i >= 0; i--) {
                GameObject thumbGameObject = timelineContent.transform.GetChild(i).gameObject;
                if (isThumbInteractable(thumbGameObject)) {
                    nextViableThumb = thumbGameObject;
                    break;
                }
            }
        }

        // With no interactable thumb left, the name field is emptied, the preview hidden and set
        // to the black texture, and the import screen shown.
        if (!nextViableThumb) {
            Debug.Log("ExecuteClickOnNextViableThumb. No viable thumb active anymore!");
            displayImageName.text = "";
            rawImage.enabled = false;
            Debug.Log("disabling RawImage for some reason1");
            rawImage.texture = textureBlack;
            importScreen.SetActive(true);
        }

        if (nextViableThumb) {
            nextViableThumb.GetComponent<ImageSelector>().OnClickDown();
        }
    }

    /* parameter: the timeline position of the thumb that was closed.
     * Clicks the next interactable, not yet selected thumb after that position, otherwise the previous one.
     * If no thumb is left, the preview is cleared and the import screen is shown.
     */
    void executeClickOnNextViableThumb(int currentTimelineChildPosition) {

        GameObject nextViableThumb = null;
        for (int i = currentTimelineChildPosition + 1; i < timelineContent.transform.childCount; i++) {
            GameObject thumbGameObject = timelineContent.transform.GetChild(i).gameObject;

            // Skipping thumbs still marked selected keeps the search off thumbs that are being
            // closed in this same frame.
            if (isThumbInteractable(thumbGameObject) &&
                    thumbGameObject.GetComponent<ImageSelector>() != null &&
                    thumbGameObject.GetComponent<ImageSelector>().selected == false) {
                nextViableThumb = thumbGameObject;
                break;
            }
        }
        if (!nextViableThumb) {
            for (int i = currentTimelineChildPosition - 1; i >= 0; i--) {
                GameObject thumbGameObject = timelineContent.transform.GetChild(i).gameObject;
                if (isThumbInteractable(thumbGameObject) &&
                    thumbGameObject.GetComponent<ImageSelector>() != null &&
                        thumbGameObject.GetComponent<ImageSelector>().selected == false) {
                    nextViableThumb = thumbGameObject;
                    break;
                }
            }
        }

        if (!nextViableThumb) {
            Debug.Log("ExecuteClickOnNextViableThumb. No viable thumb active anymore! disabling RawImage");
            displayImageName.text = "";
            rawImage.enabled = false;
            rawImage.texture = textureBlack;
            importScreen.SetActive(true);
        }

        if (nextViableThumb) {
            nextViableThumb.GetComponent<ImageSelector>().OnClickDown();
        }
    }

    void unselectAllImages(GameObject exceptThumb) { // all except the provided one
        for (int i = 0; i < timelineContent.transform.childCount; i++) {
            GameObject child = timelineContent.transform.GetChild(i).gameObject;
            if (child != exceptThumb) {

                // Includes inactive children, so a thumb whose "Selected" object is inactive still
                // gets reset to the normal state.
                Image[] images = child.GetComponentsInChildren<Image>(true);
                foreach (Image img in images) {
                    if (img.gameObject.name == "Selected") {
                        enableOnlyNormalState(child);
                    }
                }

            }
        }
    }

    /*
     * Disables the selected Image.
     * Enables the normal image for the provided thumbnail.
     */
    void enableOnlyNormalState(GameObject thumb) {

        Image[] images = thumb.GetComponentsInChildren<Image>(false);
        for (int i = 0; i < images.Length; i++) {
            if (images[i].gameObject.name == "Selected") {
                images[i].enabled = false;
            } else if (images[i].gameObject.name == "Normal") {
                images[i].enabled = true;
            } else if (images[i].gameObject.name == "Disabled") {
                // Leaves the Disabled image as it was, so a disabled thumb keeps its disabled look
                // after losing the selection.
                if (images[i].enabled == true) {
                    images[i].enabled = true;
                } else {
                    images[i].enabled = false;
                }
            } else if (images[i].gameObject.name == "Highlighted") {
                images[i].enabled = false;
            }
        }
    }

    public void closeImage(GameObject thumb) {

        /*first hide the hovering images, if present: */
        RightSideHoverButtons hoverButtons = thumb.GetComponent<RightSideHoverButtons>();
        if (hoverButtons != null) {
            hoverButtons.HideHoverPanel();
        }

        // The selection must move on before the thumb is destroyed, because the search starts from
        // this thumb's sibling index.
        if (hasThumbCertainState(thumb, "Selected")) {
            executeClickOnNextViableThumb(thumb);
        }

        // Removes the entries from both static lists so that ImageSelector no longer reaches a
        // destroyed thumb.
        ImageSelector.allMySelectables.Remove(thumb.GetComponent<ImageDrariTec>());
        ImageSelector.currentlySelected.Remove(thumb.GetComponent<ImageDrariTec>());
        Destroy(thumb);
        projectManager.SetUnsavedChangesTrue();
    }

    public void selectClickedObject(GameObject clickedThumb) {

        // Clears the EventSystem selection first, so the Button's own selection highlight does not
        // compete with the "Selected" image.
        clearTimelineSelection();

        currentSelectedGameObject = clickedThumb;

        /*first select the clicked one, then unselect all other images: */
        enableOnlySelectedState(clickedThumb);
        unselectAllImages(clickedThumb);
    }

    /* 
     * returns true if the thumb has a button that is interactable
     */
    public bool isThumbInteractable(GameObject thumb) {
        // Takes the first Button in the thumb or its children; a thumb without a Button counts as
        // not interactable.
        Button thumbButton = thumb.GetComponentInChildren<Button>();
        if (thumbButton != null) {
            if (thumbButton.interactable)
                return true;
        }
        return false;
    }

    /* closes every thumb whose button is not interactable
     */
    public void CloseInactiveImages() {
        foreach (Transform child in timelineContent.transform) {
            // Reads the Button on the thumb root itself, so every child of timelineContent must
            // carry a Button here.
            bool isThumbViable = child.gameObject.GetComponent<Button>().interactable;
            if (!isThumbViable) {
                closeImage(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Also returns true for an empty timeline.
    /// </summary>
    public bool areCurrenltlyAllThumbsDisabled() {

        foreach (Transform timelineElement in timelineContent.transform) {
            GameObject thumbInTimeline = timelineElement.gameObject;


            /* excludes the thumbs that are not allowed to be enabled
             */
            bool isThumbEnableable = isThumbInteractable(thumbInTimeline);

            if (isThumbEnableable) {
                return false;
            }

        }
        return true;
    }

    /* closes all currently selected thumbs and clicks the next viable one
     */
    public void closeSelectedImages() {
        // Copies the set first, because the loop removes entries from
        // ImageSelector.currentlySelected.
        List<GameObject> selected_images = new List<GameObject> { };
        foreach (ImageDrariTec obj in ImageSelector.currentlySelected) {
            selected_images.Add(obj.gameObject);
        }
        int currentTimelineChildPosition = 0;
        foreach (GameObject gobj in selected_images) {

            /*first hide the hovering images, if present: */
            RightSideHoverButtons hoverButtons = gobj.GetComponent<RightSideHoverButtons>();
            if (hoverButtons != null) {
                hoverButtons.HideHoverPanel();
            }

            ImageDrariTec thumbImageChild = gobj.GetComponent<ImageDrariTec>();
            ImageSelector.allMySelectables.Remove(thumbImageChild);
            ImageSelector.currentlySelected.Remove(thumbImageChild);
            thumbImageChild.ReleaseImageTexture();
            Destroy(gobj);

            // Destroy is deferred, so gobj still has its sibling index here; only the index of the
            // last closed thumb is used.
            currentTimelineChildPosition = gobj.transform.GetSiblingIndex();
        }

        projectManager.SetUnsavedChangesTrue(); /* make it affect document state anyway */

        // Runs once after all selected thumbs are gone, starting from the last closed position.
        executeClickOnNextViableThumb(currentTimelineChildPosition);
    }

    void Start() {

    }

    void Update() {

        // Runs every frame, so a timeline thumb never stays selected in the EventSystem.
        clearTimelineSelection();

        if (currentSelectedGameObject) {
            ImageSelector objectSelectableInstance = currentSelectedGameObject.GetComponent<ImageSelector>();
            if (objectSelectableInstance) {
                objectSelectableInstance.HandleKeyboardInput();
            }
        }
    }

    /* detect by using the images of each thumb: 
     */
    public bool hasThumbCertainState(GameObject thumb, string stateName) {

        // Only active children are searched, and the first image with the name decides; a state
        // missing on the thumb counts as off.
        Image[] images = thumb.GetComponentsInChildren<Image>(false);
        for (int i = 0; i < images.Length; i++) {
            if (images[i].gameObject.name == stateName) {
                if (images[i].enabled) {
                    return true;
                } else {
                    return false;
                }
            }
        }

        return false;
    }

    /*
     * Parameter: the thumbnail whose status (light icon) button was clicked.
     * enableOnlySelectedState or enableOnlyNormalState (which also has highlighted = false) are in close relation, 
     * but there is a light icon that goes green/red as well.
     * 
     * Disabled and not selected:
     * 
Img1	Normal	false
Img2	Selected	false
Img3	Disabled	true
Img4	Light icon	red
Img5	Highlighted	false

Active:

Img1	Normal	true
Img2	Selected	false
Img3	Disabled	false
Img4	Light icon	green
Img5	Highlighted	false

    */
    public void ClickedStatusButton(GameObject thumb) {

        clearTimelineSelection();

        // Must be read before this click changes the thumb's interactable state, because the last
        // block depends on the state before the click.
        bool areCurrenltlyAllThumbsDisabled = this.areCurrenltlyAllThumbsDisabled();


        Image[] imagesInBudget = thumb.GetComponentsInChildren<Image>(false);
        Button thumbButton = thumb.GetComponent<Button>();


        /* evaluated state, not a resulting state */
        bool isThumbStatusButtonClicked = !hasThumbCertainState(thumb, "Disabled");
        bool isThumbCurrentlySelected = hasThumbCertainState(thumb, "Selected");

        RawImage[] rawImages = thumb.GetComponentsInChildren<RawImage>(false);




        if (isThumbStatusButtonClicked) {
            for (int i = 0; i < imagesInBudget.Length; i++) {


                if (imagesInBudget[i].gameObject.name == "Selected") {
                    imagesInBudget[i].enabled = false;



                } else if (imagesInBudget[i].gameObject.name == "Normal") {
                    imagesInBudget[i].enabled = false;



                } else if (imagesInBudget[i].gameObject.name == "Disabled") {
                    imagesInBudget[i].enabled = true;
                    // A non-interactable button is what isThumbInteractable and
                    // areCurrenltlyAllThumbsDisabled read as a disabled thumb.
                    thumbButton.interactable = false;



                } else if (imagesInBudget[i].gameObject.name == "Light icon") {
                    imagesInBudget[i].color = Color.red;



                } else if (imagesInBudget[i].gameObject.name == "Highlighted") {
                    imagesInBudget[i].enabled = false;

                }
            }
            for (int i = 0; i < rawImages.Length; i++) {
                if (rawImages[i].gameObject.name == "Image") {
                    // The thumbnail picture named "Image" is greyed while disabled and set back to
                    // white when it is enabled again.
                    rawImages[i].color = Color.gray;
                }
            }

        }
        /* enabled: 
         */
        else {
            for (int i = 0; i < imagesInBudget.Length; i++) {


                if (imagesInBudget[i].gameObject.name == "Selected") {
                    imagesInBudget[i].enabled = false;



                } else if (imagesInBudget[i].gameObject.name == "Normal") {
                    imagesInBudget[i].enabled = true;



                } else if (imagesInBudget[i].gameObject.name == "Disabled") {
                    imagesInBudget[i].enabled = false;
                    thumbButton.interactable = true;



                } else if (imagesInBudget[i].gameObject.name == "Light icon") {
                    imagesInBudget[i].color = Color.green;



                } else if (imagesInBudget[i].gameObject.name == "Highlighted") {
                    imagesInBudget[i].enabled = false;
                }
            }
            for (int i = 0; i < rawImages.Length; i++) {
                if (rawImages[i].gameObject.name == "Image") {
                    rawImages[i].color = Color.white;
                }
            }
        }

        /* a selected thumb that gets disabled hands the selection on to the next viable thumb
         */
        if (isThumbStatusButtonClicked && isThumbCurrentlySelected) {
            executeClickOnNextViableThumb(thumb);
        }


        /* all thumbs were disabled and this one gets enabled again: show the preview and select it
         */
        if (areCurrenltlyAllThumbsDisabled && !isThumbStatusButtonClicked) {
            rawImage.enabled = true;
            importScreen.SetActive(false);

            // thumbButton is the Button on the thumb root.
            if (thumbButton) {
                thumb.GetComponent<ImageSelector>().OnClickDown();
            }
        }
    }

    void enableOnlySelectedState(GameObject thumb) {

        // Includes inactive children, unlike enableOnlyNormalState, which only sees active ones.
        Image[] images = thumb.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < images.Length; i++) {
            if (images[i].gameObject.name == "Selected") {
                images[i].enabled = true;
            } else if (images[i].gameObject.name == "Normal") {
                images[i].enabled = false;
            } else if (images[i].gameObject.name == "Disabled") {
                if (images[i].enabled == true) {
                    images[i].enabled = true;
                } else {
                    images[i].enabled = false;
                }
            } else if (images[i].gameObject.name == "Highlighted") {
                images[i].enabled = false;
            }
        }
    }

    /* clears the EventSystem selection when it is a thumb of the timeline
     */
    void clearTimelineSelection() {
        if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject == null) {
            return;
        }
        // Only direct children of timelineContent are cleared; other UI keeps its EventSystem
        // selection.
        if (EventSystem.current.currentSelectedGameObject.transform.parent == timelineContent.transform) {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    void LateUpdate() {
        // In LateUpdate so every Update has read the keyboard input for this frame before it is
        // reset.
        ImageSelector.ResetKeyboardInputForNextFrame();//Static method to reset keyboard input once at the end of frame seeing all update methods done
    }

    public void CloseAllImages() {
        foreach (Transform child in timelineContent.transform) {
            // closeImage removes these entries again; removing them a second time has no effect
            // because they are already gone.
            ImageSelector.allMySelectables.Remove(child.gameObject.GetComponent<ImageDrariTec>());
            ImageSelector.currentlySelected.Remove(child.gameObject.GetComponent<ImageDrariTec>());

            // Destroy is deferred, so iterating the transform while closing children still visits
            // every thumb.
            closeImage(child.gameObject);
            rawImage.enabled = false;
            Debug.Log("disabling rawImage for some reason2");
            importScreen.SetActive(true);
            displayImageName.text = "";
        }
    }

}
