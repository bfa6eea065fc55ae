/*
 * Lets the user draw, place and remove colored rectangles that mark phobia types over the RawImage
 * that is this object's parent, and converts them to and from coordinates expressed as fractions
 * of that image. A template instance clones itself: CreatingDrawableRectangle makes a clone that
 * Update turns into a mouse-dragged box, which on release is recorded in the static
 * currentActiveRects list and as a PhobiaElement on LocalGallery.currentImageDrariTec.
 * CreatingFinshedRectangle makes an already-placed clone from stored values.
 * NormalizeRectangleBottomLeft and DenormalizeToCenter are inverses, so saved rectangles reappear
 * where they were drawn. DeleteRectangle removes one rectangle of a type from both records, while
 * CleanRectList only destroys the tracked objects.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PhobiaRect : MonoBehaviour
{
    
    /// <summary>
    /// Shared by every instance and holds the rectangle objects currently shown, so they can be
    /// found by type or destroyed together. Zero-size drawings are never added.
    /// </summary>
    public static List<GameObject> currentActiveRects = new List<GameObject>();
    // cleaner list method
    public static void CleanRectList()
    {
        foreach (GameObject item in currentActiveRects)
        {
            Destroy(item);
        }
        // Clearing after the loop drops the references to the destroyed objects; the list cannot
        // be modified inside the foreach itself.
        currentActiveRects.Clear();
    }
    

    /// <summary>
    /// Clones this object under the same parent and shows it as a finished rectangle. x and y are
    /// the bottom-left corner and width and height are sizes, all as fractions of the parent
    /// RawImage, the layout that NormalizeRectangleBottomLeft produces.
    /// </summary>
    public void CreatingFinshedRectangle(PhobiaType phobiaType, float x, float y, float width, float height)
    {
        var newRectObject = Instantiate(gameObject, transform.parent);
        var newRect = newRectObject.GetComponent<PhobiaRect>();
        if (newRect == null)
        {
            Debug.LogError("newRect does not have a PhobiaRect component!");
            return;
        }
        // InstantiateNewRect runs Start at once, so the clone's rectTransform and rectImage are
        // set before they are used below.
        newRect.InstantiateNewRect(phobiaType, true);

        var rawImage = transform.parent.GetComponent<RawImage>();
        if (rawImage == null)
        {
            Debug.LogError("Parent does not have a RawImage component!");
            return;
        }
        Vector4 normCoords4 = DenormalizeToCenter(new Vector4(x, y, width, height), rawImage);

        RectTransform rt = newRect.rectTransform;
        rt.anchoredPosition = new Vector2(normCoords4.x, normCoords4.y);
        rt.sizeDelta = new Vector2(normCoords4.z, normCoords4.w);
        newRect.rectImage.enabled = true;
        
        currentActiveRects.Add(newRectObject);
    }

    /// <summary>
    /// Sets the clone's mode: finished rectangles are placed and ignore the mouse, unfinished ones
    /// wait for a drag in Update. Start is called directly to cache components and build the
    /// colored sprite now instead of waiting for Unity's own Start call.
    /// </summary>
    public void InstantiateNewRect(PhobiaType phobiaType, bool isFinished)
    {
        if (isFinished)
        {
            isDrawable = false;
            isPlaced = true;
        }
        else
        {
            isDrawable = true;
            isPlaced = false;
        }
        currentPhobiaType = phobiaType;
        Start();
    }

    /// <summary>
    /// While drawable, a left-button press starts a drag, holding resizes the box each frame and
    /// release finishes it. After release isDrawable is false, so each clone is drawn only once.
    /// </summary>
    private void Update()
    {
        if (isDrawable)
        {
            if (Input.GetMouseButtonDown(0))
            {
                startMousePosition = Input.mousePosition;
                isDragging = true;
                rectImage.enabled = true;
            }
            if (Input.GetMouseButton(0) && isDragging)
            {
                endMousePosition = Input.mousePosition;

                UpdateDrawnRectangle();
            }
            if (Input.GetMouseButtonUp(0) && isDragging)
            {
                endMousePosition = Input.mousePosition;
                isDrawable = false;
                isDragging = false;
                UpdateDrawnRectangle();

                var rawImage = transform.parent.GetComponent<RawImage>();
                PhobiaButtonColorChanger.ResetAllPhobiasButtons();
                if (rawImage == null)
                {
                    if (debugMode)
                        Debug.Log("PhobiaRect: rawImage is null!");
                    return;
                }
                // A click without dragging gives zero width or height; such a rectangle is
                // destroyed instead of being stored.
                if (rectTransform.sizeDelta.x == 0f || rectTransform.sizeDelta.y == 0f)
                {
                    Destroy(gameObject);
                    return;
                }
                currentActiveRects.Add(gameObject);
                Vector4 normalizedRect = NormalizeRectangleBottomLeft(rectTransform, rawImage);
                // The element stores the type name in lower case; DeleteRectangle compares names
                // ignoring case so it still matches.
                LocalGallery.currentImageDrariTec.phobiaElements.Add(new PhobiaElement(currentPhobiaType.ToString().ToLower(), normalizedRect.x, normalizedRect.y, normalizedRect.z, normalizedRect.w, false));
            }
        }
        // Logs both normalizations every frame while debug mode is on.
        if (debugMode)
        {
            Debug.Log("PhobiaRect: NormalizeRectangle: " + NormalizeRectangleMiddlePoint(rectTransform, transform.parent.GetComponent<RawImage>()).ToString());
            Debug.Log("PhobiaRect: NormalizeRectangleBottomLeft: " + NormalizeRectangleBottomLeft(rectTransform, transform.parent.GetComponent<RawImage>()).ToString());
        }
    }

    /// <summary>
    /// Public so InstantiateNewRect can call it; Unity calls it as well. Only drawable or placed
    /// rectangles get a color sprite, so the template keeps its own sprite. The sprite is one pixel
    /// of the type's color stretched over the Image.
    /// </summary>
    public void Start()
    {
        rectImage = GetComponent<Image>();
        rectTransform = rectImage.GetComponent<RectTransform>();
        if (isDrawable || isPlaced)
        {
            Color rectColor = GetPhobiaColor(currentPhobiaType);
            Texture2D texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, rectColor);
            texture.Apply();
            rectSprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
            rectImage.sprite = rectSprite;
        }
    }

    /// <summary>
    /// Removes one rectangle of the given type: the last matching PhobiaElement whose area is not
    /// Rect.zero, and the last tracked object of that type. Both loops run backwards so the most
    /// recently added entry goes first, and each stops after one removal.
    /// </summary>
    public void DeleteRectangle(PhobiaType phobiaType)
    {
        var filter = new PhobiaTypeFilter();
        filter.phobiaRectType = phobiaType;
        // FindAll returns a new list, so removing from phobiaElements inside the loop below does
        // not disturb the iteration.
        List<PhobiaElement> matchingElements = LocalGallery.currentImageDrariTec.phobiaElements.FindAll(filter.MatchesPhobiaType);

        for (int elementIndex = matchingElements.Count - 1; elementIndex >= 0; elementIndex--)
        {
            if (!matchingElements[elementIndex].area.Equals(Rect.zero))
            {
                LocalGallery.currentImageDrariTec.phobiaElements.Remove(matchingElements[elementIndex]);
                break;
            }
        }
        for (int rectIndex = currentActiveRects.Count - 1; rectIndex >= 0; rectIndex--)
        {
            var activeRect = currentActiveRects[rectIndex].GetComponent<PhobiaRect>();
            if (activeRect != null)
            {
                if (activeRect.currentPhobiaType.Equals(filter.phobiaRectType))
                {
                    var rectObject = currentActiveRects[rectIndex];
                    currentActiveRects.Remove(rectObject);
                    Destroy(rectObject);
                    return;
                }

            }
        }
    }

    /// <summary>
    /// Clones this object as a drawable rectangle; the drag handled in the clone's Update then sets
    /// its size and position.
    /// </summary>
    public void CreatingDrawableRectangle(PhobiaType phobiaType)
    {
        var newRectObject = Instantiate(gameObject, transform.parent);
        var newRect = newRectObject.GetComponent<PhobiaRect>();

        newRect.InstantiateNewRect(phobiaType, false);
    }

    /// <summary>
    /// Divides the center offset and size by the image size, giving a result relative to the image
    /// center; only the debug log in Update uses it. Returns Vector4.zero when the image has no
    /// width or height, avoiding division by zero.
    /// </summary>
    public Vector4 NormalizeRectangleMiddlePoint(RectTransform targetRect, RawImage rawImage)
    {
        var imageWidth = rawImage.rectTransform.rect.width; 
        var imageHeight = rawImage.rectTransform.rect.height;

        if (imageWidth == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleMiddlePoint. imageWidth is 0.0f");
            return Vector4.zero;
        }
        if (imageHeight == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleMiddlePoint. imageHeight is 0.0f");
            return Vector4.zero;
        }

        float rectX = targetRect.anchoredPosition.x;
        float rectY = targetRect.anchoredPosition.y;
        float rectWidth = targetRect.rect.width;
        float rectHeight = targetRect.rect.height;

        float normalizedX = rectX / imageWidth;
        float normalizedY = rectY / imageHeight;
        float normalizedWidth = rectWidth / imageWidth;
        float normalizedHeight = rectHeight / imageHeight;

        return new Vector4(normalizedX, normalizedY, normalizedWidth, normalizedHeight);
    }

    /// <summary>
    /// Keeps a dragged point inside the parent's local rect, so a drawn box cannot extend past the
    /// image.
    /// </summary>
    private Vector2 ClampToRect(Vector2 point, Rect bounds)
    {
        float clampedX = Mathf.Clamp(point.x, bounds.xMin, bounds.xMax);
        float clampedY = Mathf.Clamp(point.y, bounds.yMin, bounds.yMax);
        return new Vector2(clampedX, clampedY);
    }

    /// <summary>
    /// Reads anchoredPosition as the rectangle's center measured from the image center and turns it
    /// into a bottom-left corner in image fractions. Example: image 800x600, center (100, 50), size
    /// 200x100 gives left 0 and bottom 0, so x = (0 + 400) / 800 = 0.5, y = (0 + 300) / 600 = 0.5,
    /// width 0.25, height about 0.167.
    /// </summary>
    public Vector4 NormalizeRectangleBottomLeft(RectTransform targetRect, RawImage rawImage)
    {
        float imageWidth = rawImage.rectTransform.rect.width; 
        float imageHeight = rawImage.rectTransform.rect.height;

        if (imageWidth == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleBottomLeft. imageWidth is 0.0f");
            return Vector4.zero;
        }
        if (imageHeight == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleBottomLeft. imageHeight is 0.0f");
            return Vector4.zero;
        }

        float rectX = targetRect.anchoredPosition.x;
        float rectY = targetRect.anchoredPosition.y;
        float rectWidth = targetRect.rect.width;
        float rectHeight = targetRect.rect.height;

        float left = rectX - rectWidth / 2f;
        float bottom = rectY - rectHeight / 2f;

        float normalizedX = (left + imageWidth / 2f) / imageWidth;
        float normalizedY = (bottom + imageHeight / 2f) / imageHeight;

        float normalizedWidth = rectWidth / imageWidth;
        float normalizedHeight = rectHeight / imageHeight;

        return new Vector4(normalizedX, normalizedY, normalizedWidth, normalizedHeight);
    }

    /// <summary>
    /// Maps both mouse points into the parent's local space, with a null camera as for a
    /// screen-space overlay canvas. Absolute differences and the midpoint let a drag go in any
    /// direction: start (10, 20) and end (-30, 60) give size (40, 40) and center (-10, 40).
    /// </summary>
    private void UpdateDrawnRectangle()
    {
        RectTransform parentRect = rectTransform.parent.GetComponent<RectTransform>();
        Vector2 localStart;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, startMousePosition, null, out localStart);
        Vector2 localEnd;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, endMousePosition, null, out localEnd);
        localStart = ClampToRect(localStart, parentRect.rect);
        localEnd = ClampToRect(localEnd, parentRect.rect);
        Vector2 size = new Vector2(Mathf.Abs(localStart.x - localEnd.x), Mathf.Abs(localStart.y - localEnd.y));

        Vector2 center = (localStart + localEnd) / 2;
        rectTransform.sizeDelta = size;
        rectTransform.anchoredPosition = center;
    }

    /// <summary>
    /// Returns the inspector color for currentPhobiaType; None falls through to a default Color
    /// with every component zero, which is fully transparent.
    /// </summary>
    private Color GetPhobiaColor(PhobiaType phobiaType)
    {
        Color rectColor;
        rectColor = new Color();
        switch (currentPhobiaType)
        {
            case PhobiaType.Arachnophobia:
                rectColor = arachnophobiaColor;
                break;
            case PhobiaType.Carnophobia:
                rectColor = carnophobiaColor;
                break;
            case PhobiaType.Cynophobia:
                rectColor = cynophobiaColor;
                break;
            case PhobiaType.Entomophobia:
                rectColor = entomophobiaColor;
                break;
            case PhobiaType.Hematophobia:
                rectColor = hematophobiaColor;
                break;
            case PhobiaType.None:
                break;
        }
        return rectColor;
    }

    /// <summary>
    /// Inverse of NormalizeRectangleBottomLeft: scales fractions back to pixels and moves the
    /// bottom-left corner to a center offset from the image center. Continuing that example, (0.5,
    /// 0.5, 0.25, 0.1667) on 800x600 gives width 200, height 100, centerX = 400 - 400 + 100 = 100
    /// and centerY = 300 - 300 + 50 = 50.
    /// </summary>
    public Vector4 DenormalizeToCenter(Vector4 normalizedRect, RawImage rawImage)
    {
        float imageWidth = rawImage.rectTransform.rect.width;
        float imageHeight = rawImage.rectTransform.rect.height;

        if (imageWidth == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleBottomLeft. imageWidth is 0.0f");
            return Vector4.zero;
        }
        if (imageHeight == 0)
        {
            if (debugMode)
                Debug.Log("NormalizeRectangleBottomLeft. imageHeight is 0.0f");
            return Vector4.zero;
        }

        float normalizedX = normalizedRect.x;
        float normalizedY = normalizedRect.y;
        float normalizedWidth = normalizedRect.z;
        float normalizedHeight = normalizedRect.w;

        float width = normalizedWidth * imageWidth;
        float height = normalizedHeight * imageHeight;

        float centerX = normalizedX * imageWidth - imageWidth / 2f + width / 2f;
        float centerY = normalizedY * imageHeight - imageHeight / 2f + height / 2f;

        return new Vector4(centerX, centerY, width, height);
    }

    /// <summary>
    /// A drawable clone reacts to the mouse until release; a placed one only shows its color. The
    /// template has neither flag set.
    /// </summary>
    private bool isDrawable;
    private bool isPlaced;
    private Vector2 startMousePosition;
    private Vector2 endMousePosition;
    public enum PhobiaType
    {
        Arachnophobia,
        Carnophobia,
        Entomophobia,
        Cynophobia,
        Hematophobia,
        None
    }
    /// <summary>
    /// Per-type colors read by GetPhobiaColor when a rectangle's sprite is built in Start.
    /// </summary>
    public Color arachnophobiaColor;
    public Color carnophobiaColor;
    public Color entomophobiaColor;
    public Color cynophobiaColor;
    public Color hematophobiaColor;
    /// <summary>
    /// Stays None until InstantiateNewRect sets it.
    /// </summary>
    private PhobiaType currentPhobiaType = PhobiaType.None;
    private Image rectImage;
    private Sprite rectSprite;
    private RectTransform rectTransform;
    /// <summary>
    /// True only between a press and its release while drawable, so a button already held when the
    /// rectangle became drawable does not resize it.
    /// </summary>
    private bool isDragging;
    /// <summary>
    /// Turns on the per-frame logging and the messages for a missing or zero-size image.
    /// </summary>
    private bool debugMode;

    /// <summary>
    /// Holds the type to match, so its method can serve as the FindAll predicate in
    /// DeleteRectangle.
    /// </summary>
    private sealed class PhobiaTypeFilter
    {
        public PhobiaType phobiaRectType;

        internal bool MatchesPhobiaType(PhobiaElement element)
        {
            return string.Equals(element.phobiaName, phobiaRectType.ToString(), StringComparison.OrdinalIgnoreCase);
        }
        public PhobiaTypeFilter()
        {
        }
    }
}
