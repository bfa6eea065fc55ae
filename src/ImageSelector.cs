/*
 * Handles selection, keyboard navigation and drag-reordering for a row of thumbnails, with one
 * ImageSelector on each thumbnail. The static sets allMySelectables and currentlySelected and the
 * static flags are shared by every instance, so the whole row has one selection state, and each
 * instance's `selected` flag has to be kept in step with currentlySelected. A click runs through
 * OnPointerClick to OnClickDown, which does a single, Ctrl-toggle or Shift-range selection and
 * then passes the shown thumbnail's Button and slash-normalised imageURL to
 * localGallery.clickedButton. HandleKeyboardInput reads per-frame Input state, so it has to run
 * every frame, and only the instance the selection manager reports as current acts on it. A drag
 * moves every selected thumbnail sideways and shows drop indicators; when the drag ends,
 * MoveSibling reorders the siblings by x position and the project is marked as changed.
 */
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class ImageSelector : MonoBehaviour, IPointerClickHandler,ISelectHandler, IDragHandler, IEndDragHandler
{

    public LocalGallery localGallery;
    public ProjectManager projectManager;
    public GameObject timelineContent;
    /// <summary>
    /// Each instance adds its ImageDrariTec here in Awake.
    /// </summary>
    public static HashSet<ImageDrariTec> allMySelectables = new HashSet<ImageDrariTec>();
    /// <summary>
    /// This is the shared selection. Any code that changes it must also set the matching instance's
    /// `selected` flag, because the range methods read the flags in sibling order and do not read
    /// this set.
    /// </summary>
    public static HashSet<ImageDrariTec> currentlySelected = new HashSet<ImageDrariTec>();
    public bool selected = false;
    /// <summary>
    /// Set by a Shift-click in ThumbnailClicked and OnClickDown, and cleared only at the end of
    /// OnClickDown.
    /// </summary>
    public static bool shiftPressed = false;
    private RectTransform myRectTransform;
    public InputFieldNavigation inputManager;
    public ThumbnailSorter thumbnailSorter;
    private Canvas myCanvas;
    private int myIndex;
    public Scrollbar timelineScroll;
    /// <summary>
    /// Recomputed at the start of every HandleKeyboardInput call.
    /// </summary>
    private bool isSelected;
    /// <summary>
    /// Kept per instance so a held Delete key fires once, until that instance sees the key
    /// released.
    /// </summary>
    private bool pressedDelete = false;

    /// <summary>
    /// True from the first OnDrag call until OnEndDrag.
    /// </summary>
    public static bool draggingThumbnails = false;

    /// <summary>
    /// This is static. After one instance moves the selection with an arrow, Home or End, any other
    /// instance that handles input later in the same frame skips the arrow keys, so one key release
    /// moves one step. It stays set until ResetKeyboardInputForNextFrame runs.
    /// </summary>
    private static bool disableArrowKeysBecauseOfTextInput = false;
    private static bool disableArrowKeysBecauseOfPopUpInputSelection = false;
    /// <summary>
    /// While this is false, the next and previous navigation stops at the last and first thumbnail
    /// instead of wrapping around.
    /// </summary>
    private static bool loopbackAtTheEnd = false;
    /// <summary>
    /// Shared frame stamp, so only one instance acts on Delete per frame. The start value of -1
    /// never equals Time.frameCount.
    /// </summary>
    private static int LastFrameTimeOfPressingDelete = -1;

    /// <summary>
    /// Clears only the text-input block. The pop-up block is changed only through
    /// SetDisableArrowKeysBecauseOfPopUpInputSelection.
    /// </summary>
    public static void ResetKeyboardInputForNextFrame()
    {
        disableArrowKeysBecauseOfTextInput = false;
    }

    public void HandleKeyboardInput()
    {
        

        // Only the thumbnail that is the selection manager's current GameObject handles the keys
        // below, so one key press is not handled by every thumbnail.
        isSelected = localGallery.selectionManager.currentSelectedGameObject == gameObject;

       
        if (isSelected)
        {

            // The arrows act on key release (GetKeyUp) and are skipped while any of the three
            // blocking conditions holds.
            if (!disableArrowKeysBecauseOfTextInput &&  !inputManager.LrSwitchShouldBeDisabled() && !disableArrowKeysBecauseOfPopUpInputSelection)
            {
                if (Input.GetKeyUp(KeyCode.RightArrow))
                {
                    ClickNextImage();
                }
                else if (Input.GetKeyUp(KeyCode.LeftArrow))
                {
                    ClickPreviousImage();
                }
            }

            // Shift+End extends the selection from the nearest selected thumbnail to the last
            // child. A plain End jumps to the last child only.
            if (Input.GetKeyDown(KeyCode.End) && !inputManager.anyInputFieldFocused())
            {
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                {
                    AddAllImagesFromTo(timelineContent.transform.childCount-1);
                    timelineScroll.value = 1f;
                }
                else
                {
                    ClickLastImage();
                    timelineScroll.value = 1f;
                }
                
            }

            if (Input.GetKeyDown(KeyCode.Home) && !inputManager.anyInputFieldFocused())
            {
                if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
                {
                    AddAllImagesFromTo(0);
                    timelineScroll.value = 0f;
                }
                else
                {
                    ClickFirstImage();
                    timelineScroll.value = 0f;
                }
                
            }

            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                if (Input.GetKeyDown(KeyCode.A) && !inputManager.anyInputFieldFocused())
                {
                    Debug.Log("ctrl + A was pressed");
                    SelectAll();
                }
            }

            // For example, if two instances both run in frame 120, the first stores 120 and the
            // second sees the same frame count and skips. pressedDelete also blocks repeats on
            // later frames while the key is held.
            if (!pressedDelete && Input.GetKeyDown(KeyCode.Delete) && !inputManager.anyInputFieldFocused() && Time.frameCount != LastFrameTimeOfPressingDelete)
            {

                LastFrameTimeOfPressingDelete = Time.frameCount;
                pressedDelete = true;
                Debug.Log("pressed Delete at frame " + Time.frameCount +", pressedDelete is " + pressedDelete+". I am " +gameObject.name+" with parent: " + gameObject.transform.parent.gameObject.name);
                localGallery.selectionManager.closeSelectedImages();
            }


            // A release of Delete re-arms this instance's Delete handling.
            if (Input.GetKeyUp(KeyCode.Delete))
            {
                Debug.Log("GetKeyUp of Delete was called, pressedDelete is switched back to false");
                pressedDelete = false;
            }
        }

    }

    public static void SetDisableArrowKeysBecauseOfPopUpInputSelection(bool value)
    {
        disableArrowKeysBecauseOfPopUpInputSelection = value;
    }

    /// <summary>
    /// Starts from the first selected child i in sibling order. If index &lt; i, it selects
    /// index..i. If i &lt; index, it finds the last selected child before index and selects from
    /// that child through index. For example, with {2,5} selected and index 7, children 5..7 are
    /// selected; with index 0, children 0..2 are selected. If nothing is selected, or the first
    /// selected child is index itself, nothing changes.
    /// </summary>
    public void AddAllImagesFromTo(int index)
    {
        GameObject thumbsParent = transform.parent.gameObject;

        // Children are read from this thumbnail's own parent, so every child must carry an
        // ImageSelector, or GetComponent returns null here.
        for (int i = 0; i < thumbsParent.transform.childCount; i++)
        {
            if (thumbsParent.transform.GetChild(i).gameObject.GetComponent<ImageSelector>().selected && index < i)
            {
                for (int j = index; j <= i; j++)
                {
                    currentlySelected.Add(thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageDrariTec>());
                    thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected = true;
                    selected = true;
                    // The true argument includes inactive children, so the Selected, Normal and
                    // Highlighted images are reached even when hidden.
                    Image[] images2 = thumbsParent.transform.GetChild(j).gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                    UseAllImagesChild_isSelectedImages(images2);
                }
                break;
            }
            else if (thumbsParent.transform.GetChild(i).gameObject.GetComponent<ImageSelector>().selected && i < index)
            {
                int start = i;
                // This scan ends before index, so a child already selected at index is not chosen
                // as the start.
                for (int j = i; j < index; j++)
                {
                    if (thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected)
                    {
                        start = j;

                    }
                }

                for (int j = start + 0; j <= index; j++)
                {

                    currentlySelected.Add(thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageDrariTec>());
                    thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected = true;
                    selected = true;
                    Image[] images2 = thumbsParent.transform.GetChild(j).gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                    UseAllImagesChild_isSelectedImages(images2);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Works like AddAllImagesFromTo, with this thumbnail's sibling index as the target. When the
    /// selection lies below it, the fill starts one past the last selected child at or before it.
    /// For example, with {1,3} selected and a click on 6, children 4..6 are added. With {1,6}
    /// selected and a click on 6, nothing is added.
    /// </summary>
    public void SelectFromClickedTo()
    {
        GameObject thumbsParent = transform.parent.gameObject;
        int mindex = transform.GetSiblingIndex(); ;
        for (int i = 0; i < thumbsParent.transform.childCount; i++)
        {
            if (thumbsParent.transform.GetChild(i).gameObject.GetComponent<ImageSelector>().selected && mindex < i)
            {
                for (int j = mindex; j <= i; j++)
                {
                    currentlySelected.Add(thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageDrariTec>());
                    thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected = true;
                    selected = true;
                    Image[] images2 = thumbsParent.transform.GetChild(j).gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                    UseAllImagesChild_isSelectedImages(images2);
                }
                break;
            }
            else if (thumbsParent.transform.GetChild(i).gameObject.GetComponent<ImageSelector>().selected && i < mindex)
            {
                int start = i;
                for (int j = i; j <= mindex; j++)
                {
                    if (thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected)
                    {
                        start = j;

                    }
                }

                for (int j = start + 1; j <= mindex; j++)
                {

                    currentlySelected.Add(thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageDrariTec>());
                    thumbsParent.transform.GetChild(j).gameObject.GetComponent<ImageSelector>().selected = true;
                    selected = true;
                    Image[] images2 = thumbsParent.transform.GetChild(j).gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                    UseAllImagesChild_isSelectedImages(images2);
                }
                break;
            }
        }
    }

    /// <summary>
    /// One wheel notch (delta 1) moves the scrollbar by 0.1. Scrollbar.value is clamped to 0..1.
    /// </summary>
    public void ScrollThroughTheImages()
    {
        float mouseScrollWheel = Input.mouseScrollDelta.y;
        timelineScroll.value += mouseScrollWheel * 0.1f;
    }


    private void Awake()
    {
        allMySelectables.Add(gameObject.GetComponent<ImageDrariTec>());
        myRectTransform = GetComponent<RectTransform>();
        myCanvas = GetComponentInParent<Canvas>();
        myIndex = transform.GetSiblingIndex();
    }

    /// <summary>
    /// Only the flag is cleared. The caller removes the entry from currentlySelected and swaps the
    /// images when needed.
    /// </summary>
    public void Deselect()
    {
        selected = false;
    }

    /// <summary>
    /// Shift without Ctrl rebuilds the selection from one anchor: the last selected child at or
    /// before the click, or, if there is none, the first selected child after it. For example, with
    /// {2,4,9} selected and a click on 6, the anchor is 4, so the result is {4,5,6}; with {8,9}
    /// selected and a click on 3, the anchor is 8. Shift with Ctrl extends the current selection
    /// without clearing it.
    /// </summary>
    public void ThumbnailClicked(PointerEventData eventData)
    {
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            shiftPressed = true;
            if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
            {
                Transform thumbs = transform.parent;
                int clickedIndex = transform.GetSiblingIndex();
                int anchor = -1;
                for (int i = 0; i < thumbs.childCount; i++)
                {
                    // The anchor == -1 test lets a child after the click become the anchor only
                    // while no earlier selected child has been found.
                    if (thumbs.GetChild(i).GetComponent<ImageSelector>().selected && (i <= clickedIndex || anchor == -1))
                    {
                        anchor = i;
                    }
                }
                // DeselectAll runs before the anchor is re-marked, so SelectFromClickedTo sees
                // exactly one selected child.
                DeselectAll();
                if (anchor >= 0)
                {
                    thumbs.GetChild(anchor).GetComponent<ImageSelector>().selected = true;
                    currentlySelected.Add(thumbs.GetChild(anchor).GetComponent<ImageDrariTec>());
                }
                SelectFromClickedTo();
            }
            else
            {
                SelectFromClickedTo();
            }
            Debug.Log("OnSelect the sibling index of this object is " + transform.GetSiblingIndex() + ", shiftPressed is set to " + shiftPressed);
        }
        if (!Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl) && !shiftPressed)
        {
            Debug.Log("no control or shift was pressed in OnSelect");
            return;
        }
    }

    /// <summary>
    /// Matches child images by GameObject name. Images with any other name are left as they are.
    /// </summary>
    private void UseAllImagesChild_isSelectedImages(UnityEngine.UI.Image[] images)
    {
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i].gameObject.name == "Selected")
            {
                images[i].enabled = true;
            }
            else if (images[i].gameObject.name == "Normal")
            {
                images[i].enabled = false;
            }
            else if (images[i].gameObject.name == "Highlighted")
            {
                images[i].enabled = false;
            }
        }
    }

    private void UseAllImagesChild_isDeselectedImages(UnityEngine.UI.Image[] images)
    {
        for (int i = 0; i < images.Length; i++)
        {


            if (images[i].gameObject.name == "Selected")
            {
                images[i].enabled = false;
            }
            else if (images[i].gameObject.name == "Normal")
            {
                images[i].enabled = true;
            }
            else if (images[i].gameObject.name == "Highlighted")
            {
                images[i].enabled = false;
            }
        }
    }


    /// <summary>
    /// The current position is this thumbnail's sibling index, which is why HandleKeyboardInput
    /// calls this only on the current thumbnail.
    /// </summary>
    public void ClickNextImage()
    {
        if (timelineContent.transform.childCount <= 0)
        {
            return;
        }

        int nextSibling = this.gameObject.transform.GetSiblingIndex() + 1;
        if (nextSibling >= timelineContent.transform.childCount)
        {
            if (!loopbackAtTheEnd)
            {
                return;
            }
            nextSibling = 0;
        }
        disableArrowKeysBecauseOfTextInput = true;

        DeselectAll();

        GameObject g = timelineContent.transform.GetChild(nextSibling).gameObject;
        g.GetComponent<ImageSelector>().selected = true;
        currentlySelected.Add(g.GetComponent<ImageDrariTec>());
        localGallery.clickedButton(g.GetComponent<UnityEngine.UI.Button>(), g.GetComponent<ImageDrariTec>().imageURL.Replace("\\", "/"));
        if (nextSibling == 0)
        {
            timelineScroll.value = 0f;
        }
        else
        {
            // Each step moves the scrollbar by one child's share. With 10 children, every step
            // adds 0.1.
            timelineScroll.value += 1f / timelineContent.transform.childCount;
        }
    }


    public void ClickPreviousImage()
    {
        if (timelineContent.transform.childCount <= 0)
        {
            return;
        }
        // Mirrors ClickNextImage. A wrap to the last child sets the scrollbar to 1, and any other
        // step moves it back by 1/childCount.
        int previousSibling = this.gameObject.transform.GetSiblingIndex() - 1;
        if (previousSibling < 0)
        {
            if (!loopbackAtTheEnd)
            {
                return;
            }
            previousSibling = timelineContent.transform.childCount - 1;
        }
        disableArrowKeysBecauseOfTextInput = true;
        DeselectAll();

        GameObject g = timelineContent.transform.GetChild(previousSibling).gameObject;
        g.GetComponent<ImageSelector>().selected = true;
        currentlySelected.Add(g.GetComponent<ImageDrariTec>());
        localGallery.clickedButton(g.GetComponent<UnityEngine.UI.Button>(), g.GetComponent<ImageDrariTec>().imageURL.Replace("\\", "/"));
        if (previousSibling == timelineContent.transform.childCount - 1)
        {
            timelineScroll.value = 1f;
        }
        else
        {
            timelineScroll.value -= 1f / timelineContent.transform.childCount;
        }
    }


    /// <summary>
    /// The selection is replaced by the last child alone, and that child is passed to
    /// localGallery.clickedButton.
    /// </summary>
    public void ClickLastImage()
    {
        if (timelineContent.transform.childCount <= 0)
        {
            return;
        }
        disableArrowKeysBecauseOfTextInput = true;
        DeselectAll();

        GameObject g = timelineContent.transform.GetChild(timelineContent.transform.childCount-1).gameObject;
        g.GetComponent<ImageSelector>().selected = true;
        currentlySelected.Add(g.GetComponent<ImageDrariTec>());
        localGallery.clickedButton(g.GetComponent<UnityEngine.UI.Button>(), g.GetComponent<ImageDrariTec>().imageURL.Replace("\\","/"));
        
        timelineScroll.value = 1f;
    }


    public void ClickFirstImage()
    {
        if (timelineContent.transform.childCount <= 0)
        {
            return;
        }
        disableArrowKeysBecauseOfTextInput = true;
        DeselectAll();

        GameObject g = timelineContent.transform.GetChild(0).gameObject;
        g.GetComponent<ImageSelector>().selected = true;
        currentlySelected.Add(g.GetComponent<ImageDrariTec>());
        localGallery.clickedButton(g.GetComponent<UnityEngine.UI.Button>(), g.GetComponent<ImageDrariTec>().imageURL.Replace("\\", "/"));
        timelineScroll.value = 0f;

    }



    /// <summary>
    /// Marks every thumbnail and turns on its Selected image, but does not call
    /// localGallery.clickedButton.
    /// </summary>
    public void SelectAll()
    {
        GameObject thumbsParent = transform.parent.gameObject;

        // GetComponentsInChildren also includes the parent itself if it has an ImageDrariTec.
        foreach (ImageDrariTec g in thumbsParent.GetComponentsInChildren<ImageDrariTec>())
        {

            currentlySelected.Add(g);
            g.gameObject.GetComponent<ImageSelector>().selected = true;
            selected = true;
            Image[] images2 = g.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
            UseAllImagesChild_isSelectedImages(images2);
        }
    }

    /// <summary>
    /// Clears the flags of the set's members, then empties the set. The images are not swapped
    /// here.
    /// </summary>
    public void DeselectAll()
    {
        foreach (ImageDrariTec selectableO in currentlySelected)
        {
            // An entry whose component has been destroyed compares equal to null under Unity's ==
            // overload, so it is skipped here and removed by Clear.
            if (selectableO != null)
            {
                selectableO.gameObject.GetComponent<ImageSelector>().Deselect();
            }
        }
        currentlySelected.Clear();
    }

    /// <summary>
    /// Left empty. The interface requires it, and selection is handled by the click methods.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
    }

    /// <summary>
    /// First applies the on-screen x order, because OnDrag has moved the selected thumbnails. It
    /// then lifts the selected ones out and reinserts them as a block before the first remaining
    /// sibling whose x is greater than the mouse x. For example, with A B C D at x 0, 100, 200,
    /// 300, B and C selected and the mouse at 350, no remaining sibling lies to the right, so the
    /// order becomes A D B C.
    /// </summary>
    public void MoveSibling(GameObject thumbnail, Vector3 mousePosition)
    {
        // Get all siblings
        List<Transform> siblings = new List<Transform>();
        // Holds the order from before the sort, so the final comparison also counts a change made
        // by the x sort itself.
        List<Transform> siblingsCopy = new List<Transform>();

        for (int i = 0; i < thumbnail.transform.parent.childCount; i++)
        {
            siblings.Add(thumbnail.transform.parent.GetChild(i));
            siblingsCopy.Add(thumbnail.transform.parent.GetChild(i));
        }

        

        // Sort the siblings based on their position in world space
        siblings.Sort((a, b) => a.position.x.CompareTo(b.position.x));

        // Reorder the siblings in the hierarchy
        for (int i = 0; i < siblings.Count; i++)
        {
            siblings[i].SetSiblingIndex(i);
        }

        // Ensure the dragged thumbnail is in the list
        if (siblings.FindIndex(t => t == thumbnail.transform) == -1)
        {
            Debug.LogError("Dragged thumbnail not found in the list");
            return;
        }

        // Get a list of selected children using Linq
        var selectedSiblings = siblings.Where(t => t.gameObject.GetComponent<ImageSelector>().selected).ToList();

        // Remove the selected children before reinserting them
        foreach (var child in selectedSiblings)
        {
            // selectedSiblings keeps the x-sorted order, so the inserted block keeps its
            // left-to-right order.
            siblings.Remove(child);
        }
        

              // Add children back into the list based on the mouse position
        int newSiblingIndex = siblings.FindIndex(t => t.position.x > mousePosition.x);
        if (newSiblingIndex == -1)
        {
            newSiblingIndex = siblings.Count; // Add at the end if not found
        }
        else
        {
            newSiblingIndex = Mathf.Clamp(newSiblingIndex, 0, siblings.Count);
        }

        siblings.InsertRange(newSiblingIndex, selectedSiblings);


        // Reorder the siblings in the hierarchy
        for (int i = 0; i < siblings.Count; i++)
        {
            siblings[i].SetSiblingIndex(i);
        }

       

        // If the order has changed, reset the sorting checkmarks
        for (int i = 0; i < siblingsCopy.Count; i++)
        {
            // Any difference in position means the order changed, so the sort checkmarks are reset
            // once.
            if (!siblingsCopy[i].Equals(siblings[i]))
            {
                thumbnailSorter.resetSortingCheckmarksAndBools();
                break;
            }

        }

        // Makes any layout component on the parent recompute the child positions now, instead of
        // at the next canvas update.
        LayoutRebuilder.ForceRebuildLayoutImmediate(thumbnail.transform.parent.GetComponent<RectTransform>());

    }

/// <summary>
/// The first selected sibling, counted in sibling order, is passed to MoveSibling. If none is
/// selected, the dragged object is used. The unsaved-changes flag is set even when the order stays
/// the same.
/// </summary>
public void OnEndDrag(PointerEventData eventData)
    {
        draggingThumbnails = false;

        GameObject thumbnail = eventData.pointerDrag.gameObject;

        // Use the first selected sibling as the dragged thumbnail
        for (int i = 0; i < thumbnail.transform.parent.childCount; i ++)
        {
            ImageSelector sib = thumbnail.transform.parent.GetChild(i).GetComponent<ImageSelector>();
            if (sib != null && sib.selected)
            {
                 thumbnail = thumbnail.transform.parent.GetChild(i).gameObject;
                break;
            }
        }


        MoveSibling(thumbnail, Input.mousePosition);

        projectManager.SetUnsavedChangesTrue();


        // Hides every left and right drop indicator, found by name among the RawImages under
        // timelineContent, including inactive ones.
        foreach (ImageDrariTec selectableO in timelineContent.transform.GetComponentsInChildren<ImageDrariTec>())
        {
            foreach (RawImage rt in selectableO.GetComponentsInChildren<RawImage>(true))
            {
                if (rt.gameObject.name.Equals("leftIndicator") || rt.gameObject.name.Equals("rightIndicator"))
                {
                    rt.enabled = false;
                }

            }
        }
    }


    /// <summary>
    /// Dragging an unselected thumbnail first selects it as a click would, so a plain drag carries
    /// only that thumbnail.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        draggingThumbnails = true;
        if (!eventData.pointerDrag.gameObject.GetComponent<ImageSelector>().selected)
        {
            OnClickDown();
        }
        foreach (ImageDrariTec selectableO in currentlySelected)
        {
            // eventData.delta is in screen pixels, and anchoredPosition is in canvas units. With a
            // scaleFactor of 2, a 10-pixel mouse move shifts each thumbnail by 5 units along x
            // only.
            selectableO.gameObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(eventData.delta.x / myCanvas.scaleFactor, 0);

        }
        ShowDropIndicators(gameObject.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Relies on fixed child positions in every thumbnail: child 9 is the left indicator, child 10
    /// the right indicator and child 11 the hover area. Reordering a thumbnail's children changes
    /// which objects this reads.
    /// </summary>
    private void ShowDropIndicators(RectTransform draggedRectTransform)
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            Transform thumb = transform.parent.GetChild(i);
            RectTransform hoverArea = thumb.GetChild(11).GetComponent<RectTransform>();
            RawImage leftIndicator = thumb.GetChild(9).GetComponent<RawImage>();
            RawImage rightIndicator = thumb.GetChild(10).GetComponent<RawImage>();

            if (RectTransformUtility.RectangleContainsScreenPoint(hoverArea, Input.mousePosition) && hoverArea.parent.GetComponent<RectTransform>() != draggedRectTransform)
            {
                // The sign of the offset from the hover area's position picks the side. A mouse 20
                // pixels to its left shows the left indicator. Dividing by a positive lossyScale
                // does not change the sign.
                Vector2 offset = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - new Vector2(hoverArea.position.x, hoverArea.position.y);
                offset = new Vector2(offset.x / hoverArea.lossyScale.x, offset.y / hoverArea.lossyScale.y);
                if (offset.x < 0f)
                {
                    leftIndicator.enabled = true;
                    rightIndicator.enabled = false;
                }
                else
                {
                    leftIndicator.enabled = false;
                    rightIndicator.enabled = true;
                }
            }
            else
            {
                leftIndicator.enabled = false;
                rightIndicator.enabled = false;
            }
        }
    }

    /// <summary>
    /// Skips the click event that ends a drag, so a drop does not also change the selection.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging)
        {
            return;
        }
        OnClickDown();
    }
        
    void Start()
    {

    }





    /// <summary>
    /// Shift runs the range fill up to this thumbnail, and because shiftPressed is then true, it
    /// falls through to the final branch, which adds this thumbnail too. No modifier replaces the
    /// selection with this thumbnail. Ctrl on a selected thumbnail removes it only when at least
    /// one other thumbnail stays selected. Ctrl otherwise adds this thumbnail.
    /// </summary>
    public void OnClickDown()
    {
        if (Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift))
        {
            shiftPressed = true;
            AddAllImagesFromTo(transform.GetSiblingIndex());
        }
        if (!Input.GetKey(KeyCode.RightControl) && !Input.GetKey(KeyCode.LeftControl) && !shiftPressed)
        {
            DeselectAll();
            selected = true; currentlySelected.Add(gameObject.GetComponent<ImageDrariTec>());
        }
        else if (!shiftPressed && selected && currentlySelected.Count > 1)
        {
            currentlySelected.Remove(gameObject.GetComponent<ImageDrariTec>());
            Deselect();

            Image[] images2 = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
            UseAllImagesChild_isDeselectedImages(images2);


        }
        else
        {
            currentlySelected.Add(gameObject.GetComponent<ImageDrariTec>());
            Image[] images2 = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true);
            UseAllImagesChild_isSelectedImages(images2);
            selected = true;

        }

        // A Ctrl-click that deselects this thumbnail shows one that stays selected.
        ImageDrariTec shown = selected ? gameObject.GetComponent<ImageDrariTec>() : currentlySelected.First();
        localGallery.clickedButton(shown.GetComponent<UnityEngine.UI.Button>(), shown.imageURL.Replace("\\", "/"));


        // Cleared so the next click is judged only by the keys held at that moment.
        shiftPressed = false;

    }

}
