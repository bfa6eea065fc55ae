/*
 * Lets the user draw a selection rectangle on a UI canvas. Start finds the parent canvas and
 * creates one hidden rectangle from the prefab. Pointer down records a start point in canvas-local
 * coordinates, each drag resizes the rectangle between that point and the pointer, and pointer up
 * stops resizing. ToggleRectangleTool shows or hides that same instance, so Start must run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RectangleSelectionManager : MonoBehaviour
{
    public GameObject rectanglePrefab;
    public RawImage mainImage;
    private RectTransform canvasRectTransform;
    private RectTransform rectangleInstance;
    private Vector2 startPoint;
    private bool isDragging = false;

    void Start()
    {
        canvasRectTransform = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        InstantiateRectangle();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        startPoint = GetLocalPoint();
        isDragging = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            Vector2 endPoint = GetLocalPoint();
            // Dragging from (0,0) to (40,20) gives size (40,20).
            Vector2 size = endPoint - startPoint;
            rectangleInstance.sizeDelta = size;
            // With that size the centre is (20,10), which spans both points only when the prefab's
            // pivot and anchors are centred.
            rectangleInstance.anchoredPosition = startPoint + size / 2;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDragging = false;
    }

    private void InstantiateRectangle()
    {
        GameObject rectObj = Instantiate(rectanglePrefab, transform);
        rectangleInstance = rectObj.GetComponent<RectTransform>();
        rectObj.SetActive(false);  // Initially hide the rectangle
    }

    private Vector2 GetLocalPoint()
    {
        Vector2 localPoint;
        // Reads the live mouse position through Camera.main rather than the position carried by
        // the event.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, Input.mousePosition, Camera.main, out localPoint);
        return localPoint;
    }

    public void ToggleRectangleTool(bool state)
    {
        if (state)
        {
            // Show rectangle
            rectangleInstance.gameObject.SetActive(true);
            // Both branches set the default cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        else
        {
            // Hide rectangle
            rectangleInstance.gameObject.SetActive(false);
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto); // Reset cursor to default
        }
    }
}
