/*
 * Keeps the game window from being smaller than a minimum size and offers window controls. Each
 * frame, Update checks the screen size. If it is too small, Update resizes the window up to the
 * minimum, writes debug text and moves the window back to its earlier position. Update, Start and
 * ToggleWindowMode share lastWidth, lastHeight and lastFullScreen, which ApplyScreenSettings
 * passes to a non-public Screen method. debugTextMesh must be assigned, because Start and both
 * resize paths write to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WindowsManager : MonoBehaviour
{

    [SerializeField]private int minWidth = 1280;
    [SerializeField]private int minHeight = 720;
    private int lastWidth;
    private int lastHeight;
    private bool lastFullScreen;
    public TMPro.TextMeshProUGUI debugTextMesh;

    private void Update() {
        int width = UnityEngine.Screen.width;
        int height = UnityEngine.Screen.height;
        UnityEngine.Vector2Int windowPosition = new UnityEngine.Vector2Int();
        System.Collections.Generic.List<UnityEngine.DisplayInfo> displays = null;
        // The window position and display layout are read before SetResolution so the window can
        // be put back afterwards. When no resize is needed, displays stays null and the move steps
        // are skipped.
        if(width < minWidth || height < minHeight) {
            windowPosition = UnityEngine.Screen.mainWindowPosition;
            displays = new System.Collections.Generic.List<UnityEngine.DisplayInfo>();
            UnityEngine.Screen.GetDisplayLayout(displays);
        }
        if(width < minWidth) {
            // Inside this branch Mathf.Max always returns minWidth. For example, a width of 1000
            // with a minimum of 1280 becomes 1280, and the height is passed through unchanged.
            debugTextMesh.text = "WindowsManager.Update: Screen width before change: " + width + " Min width " + minWidth + " screenPos: " + windowPosition + "\n"; width = UnityEngine.Mathf.Max(width, minWidth); UnityEngine.Screen.SetResolution(width, height, UnityEngine.Screen.fullScreen);
// The window is always moved onto the first display in the layout, whichever display it was on
// before.
debugTextMesh.text += "WindowsManager.Update: Screen Width after change" + width + " screenPos after: " + UnityEngine.Screen.mainWindowPosition; if(displays != null && displays.Count > 0) { UnityEngine.Screen.MoveMainWindowTo(displays[0], windowPosition); }
        }
        // This runs after the width branch has clamped width, so when both sides are too small the
        // second SetResolution uses both minimums. The "=" here replaces the width debug text.
        if(height < minHeight) {
            debugTextMesh.text = "WindowsManager.Update: Screen height before change: " + height + " Min height " + minHeight + " screenPos: " + windowPosition + "\n"; height = UnityEngine.Mathf.Max(height, minHeight); UnityEngine.Screen.SetResolution(width, height, UnityEngine.Screen.fullScreen);
debugTextMesh.text += "WindowsManager.Update: Screen height before change: " + height + " Min height " + minHeight + " screenPos: " + windowPosition; if(displays != null && displays.Count > 0) { UnityEngine.Screen.MoveMainWindowTo(displays[0], windowPosition); }
        }
        // The remembered size holds the clamped values. For example, 1000x600 with minimums of
        // 1280x720 is stored as 1280x720, which is the size ToggleWindowMode restores. Only the windowed size is kept.
        if(!UnityEngine.Screen.fullScreen && (width != lastWidth || height != lastHeight || lastFullScreen != UnityEngine.Screen.fullScreen)) {
            lastWidth = width;
            lastHeight = height;
            lastFullScreen = UnityEngine.Screen.fullScreen;
        }
    }
    public void CloseWindow() {
        UnityEngine.Application.Quit();
    }
    /// <summary>
    /// Going to full screen saves the current windowed size first and uses the monitor's current
    /// resolution. Leaving full screen restores the saved size.
    /// </summary>
    public void ToggleWindowMode() {
        if(UnityEngine.Screen.fullScreen) {
            UnityEngine.Screen.fullScreen = false;
            UnityEngine.Screen.SetResolution(lastWidth, lastHeight, false);
        } else {
            lastWidth = UnityEngine.Screen.width;
            lastHeight = UnityEngine.Screen.height;
            UnityEngine.Screen.fullScreen = true;
            UnityEngine.Screen.SetResolution(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height, true);
        }
        ApplyScreenSettings();
    }
    public void MinimizeWindow() {
   }
    private void ApplyScreenSettings() {
        // The methods are found by name through reflection. GetMethod returns null when no match
        // exists, and that step is then skipped.
        System.Reflection.MethodInfo showCursorMethod = typeof(UnityEngine.Screen).GetMethod("SetShowCursorDuringFullScreen", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        if(showCursorMethod != null) {
            showCursorMethod.Invoke(null, new object[]{false});
        }
        System.Reflection.MethodInfo setResolutionMethod = typeof(UnityEngine.Screen).GetMethod("SetResolution", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        if(setResolutionMethod != null) {
            setResolutionMethod.Invoke(null, new object[]{lastWidth, lastHeight, lastFullScreen});
        }
    }
    /// <summary>
    /// The last* fields are seeded here before ApplyScreenSettings reads them. The debug text then
    /// lists each display's name, width and height, one per line.
    /// </summary>
    private void Start() {
        lastWidth = UnityEngine.Screen.width;
        lastHeight = UnityEngine.Screen.height;
        lastFullScreen = UnityEngine.Screen.fullScreen;
        ApplyScreenSettings();
        List<DisplayInfo> layout = new List<DisplayInfo>();
        UnityEngine.Screen.GetDisplayLayout(layout);
        debugTextMesh.text = "";
        for (int i = 0; i < layout.Count; i++)
        {
            debugTextMesh.text += layout[i].name + " " + layout[i].width + " " + layout[i].height + "\n";
        }
    }
}
