/*
 * Makes a tooltip follow the mouse and flips its content to the other side of the cursor near the
 * edges. Awake stretches this object over its parent, sets the content pivot to bottom-left, finds
 * the canvas and camera, and caches the rect transforms. Those caches must exist before
 * UpdatePosition runs. While allowUpdating is set, each frame reads the tooltip position, lets
 * CheckForBounds pick an offset and pivot, puts the tooltip at the cursor, and moves the content
 * to that offset by damping or snapping. preferredPos and velocity carry over between frames.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.MUIP
{
    public class TooltipManager : MonoBehaviour
    {
        // Content
        public Canvas mainCanvas;
        public GameObject tooltipObject;
        public GameObject tooltipContent;
        public Camera targetCamera;

        // Settings
        public bool allowUpdating;
        [Range(0.01f, 0.5f)] public float tooltipSmoothness = 0.1f;
        [Range(5, 10)] public float dampSpeed = 10;
        public float preferredWidth = 375;
        public CameraChoice cameraSource;
        public TransitionStyle transitionMode;

        // Hidden variables
        [Range(-50, 50)] public int vBorderTop = -15;
        [Range(-50, 50)] public int vBorderBottom = 10;
        [Range(-50, 50)] public int hBorderLeft = 20;
        [Range(-50, 50)] public int hBorderRight = -15;
        /// <summary>
        /// Thresholds are compared with the tooltip's anchored position. For example, x = 450 is at
        /// least xRight (400), so the offset becomes hBorderRight and the pivot x becomes 1. The
        /// content then extends left of the cursor.
        /// </summary>
        [SerializeField] int xLeft = -400, xRight = 400, yTop = -325, yBottom = 325;
        Vector2 mousePos;
        Vector3 mousePos0;
        Vector3 preferredPos = new Vector3(0, 0, 0);
        Vector3 velocity = Vector3.zero;
        RectTransform contentRTR, tooltipObjRTR;
        [HideInInspector] public LayoutElement contentLE;

        public enum CameraChoice { Main, Custom }
        public enum TransitionStyle { Damp, Snap }

        void Awake()
        {
            RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
            // Without a RectTransform the rest of setup is skipped, so the cached transforms stay
            // unset.
            if (rectTransform == null) { Debug.LogError("<b>[Tooltip]</b> Rect Transform is missing from the object.", this); return; }
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.offsetMin = new Vector2(0, 0);
            rectTransform.offsetMax = new Vector2(0, 0);
            // Together with the next line, this sets the pivot to (0, 0), one axis at a time.
            tooltipContent.GetComponent<RectTransform>().pivot = new Vector2(0, tooltipContent.GetComponent<RectTransform>().pivot.y);
            tooltipContent.GetComponent<RectTransform>().pivot = new Vector2(tooltipContent.GetComponent<RectTransform>().pivot.x, 0);
            if (mainCanvas == null) { mainCanvas = gameObject.GetComponentInParent<Canvas>(); }
            if (cameraSource == CameraChoice.Main) { targetCamera = Camera.main; }
            contentRTR = tooltipContent.GetComponentInParent<RectTransform>();
            tooltipObjRTR = tooltipObject.GetComponent<RectTransform>();
            // This is the starting offset. Each axis keeps it until CheckForBounds crosses a
            // threshold on that axis.
            preferredPos = new Vector3(vBorderTop, hBorderLeft, 0);
            // Moving this object last among its siblings makes it draw above them.
            gameObject.transform.SetAsLastSibling();
        }

        void Update()
        {
            if (allowUpdating == false) { return; }
            UpdatePosition();
        }

        void CheckForBounds()
        {
            // Between the two thresholds nothing changes, so the offset and pivot chosen most
            // recently stay in effect.
            if (mousePos.x <= xLeft) { preferredPos = new Vector3(hBorderLeft, preferredPos.y, 0); contentRTR.pivot = new Vector2(0, contentRTR.pivot.y); }
            else if (mousePos.x >= xRight) { preferredPos = new Vector3(hBorderRight, preferredPos.y, 0); contentRTR.pivot = new Vector2(1, contentRTR.pivot.y); }
            if (mousePos.y <= yTop) { preferredPos = new Vector3(preferredPos.x, vBorderBottom, 0); contentRTR.pivot = new Vector2(contentRTR.pivot.x, 0); }
            else if (mousePos.y >= yBottom) { preferredPos = new Vector3(preferredPos.x, vBorderTop, 0); contentRTR.pivot = new Vector2(contentRTR.pivot.x, 1); }
        }

        void UpdatePosition()
        {
            mousePos0 = Input.mousePosition;
            // This is read before the tooltip is moved this frame, so the bounds check uses last
            // frame's placement rather than the current cursor.
            mousePos = tooltipObjRTR.anchoredPosition;
            CheckForBounds();

            if (mainCanvas.renderMode == RenderMode.ScreenSpaceCamera || mainCanvas.renderMode == RenderMode.WorldSpace)
            {
                // Converts the screen cursor into the parent's local space through targetCamera,
                // as camera and world canvases need.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(tooltipObjRTR.parent.GetComponent<RectTransform>(), Input.mousePosition, targetCamera, out Vector2 position);
                tooltipObjRTR.localPosition = position;

                // The maximum speed is dampSpeed times 1000; at 10 that is 10000 units per second.
                // Using unscaled time keeps the motion going when Time.timeScale is 0. Here
                // preferredPos is a local offset.
                if (transitionMode == TransitionStyle.Damp) { tooltipContent.transform.localPosition = Vector3.SmoothDamp(tooltipContent.transform.localPosition, preferredPos, ref velocity, tooltipSmoothness, dampSpeed * 1000, Time.unscaledDeltaTime); }
                else { tooltipContent.transform.localPosition = preferredPos; }
            }

            else if (mainCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                // On an overlay canvas, screen pixels are world positions, so the cursor is used
                // directly and the content target is the cursor plus the offset.
                tooltipObjRTR.position = mousePos0;

                if (transitionMode == TransitionStyle.Damp) { tooltipContent.transform.position = Vector3.SmoothDamp(tooltipContent.transform.position, mousePos0 + preferredPos, ref velocity, tooltipSmoothness, dampSpeed * 1000, Time.unscaledDeltaTime); }
                else { tooltipContent.transform.position = mousePos0 + preferredPos; }
            }
        }
    }
}
