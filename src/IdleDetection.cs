/*
 * Lowers frame and render rates when the app is not in use. Each frame, Update counts mouse
 * movement, held keys or scrolling as activity. UpdateEffectiveState then picks one state by
 * priority: an open native file dialog, then lost focus, then ten seconds without input, otherwise
 * interactive. ApplyEffectiveState changes Unity's vSync, target frame rate and render interval
 * only when the state changes. Start and complete events from the file browser singleton keep a
 * counter, so the dialog state wins over the others while any dialog is open.
 */
using UnityEngine;
using UnityEngine.Rendering;
using Crosstales.Common.Util;
using Crosstales.FB;

public class IdleDetection : MonoBehaviour
{
    const float IDLE_SECONDS = 10f;

    const int IDLE_FPS = 30;
    /// <summary>
    /// Renders every third frame of the 30 fps loop, so the screen redraws about 10 times a second
    /// while idle.
    /// </summary>
    const int IDLE_FRAME_INTERVAL = 3;

    const int BACKGROUND_FPS = 20;
    /// <summary>
    /// At 20 fps with every fourth frame rendered, the unfocused app redraws about 5 times a
    /// second.
    /// </summary>
    const int BACKGROUND_FRAME_INTERVAL = 4;

    enum ActivityState
    {
        Interactive,
        Idle,
        Background,
        NativeDialog,
    }

    float lastActivity;
    Vector3 lastMousePosition;
    ActivityState appliedState;
    bool hasFocus;
    /// <summary>
    /// Counts dialogs open at once, so overlapping dialogs keep the NativeDialog state until the
    /// last one completes.
    /// </summary>
    int nativeOpenCount;
    FileBrowser fb;
    bool subscribed;

    void OnDisable()
    {
        Unsubscribe();
        nativeOpenCount = 0;
        ApplyDisplayPolicy(1, -1, 1);
        // An out-of-range value matches no state, so the next ApplyEffectiveState call always
        // applies its policy.
        appliedState = (ActivityState)(-1);
    }

    void OnEnable()
    {
        lastActivity = Time.realtimeSinceStartup;
        lastMousePosition = Input.mousePosition;
        hasFocus = Application.isFocused;
        nativeOpenCount = 0;
        appliedState = (ActivityState)(-1);
        SubscribeBrowser();
        UpdateEffectiveState();
    }

    void SubscribeBrowser()
    {
        if (subscribed) return;
        fb = Singleton<FileBrowser>.Instance;
        // Without a file browser instance the component runs without dialog tracking, and
        // subscribed stays false so a later OnEnable tries again.
        if (fb == null) return;

        fb.OnOpenFilesStart += NativeOpenStart;
        fb.OnOpenFilesComplete += FileBrowserFilesComplete;
        fb.OnOpenFoldersStart += NativeOpenStart;
        fb.OnOpenFoldersComplete += FileBrowserFoldersComplete;
        fb.OnSaveFileStart += NativeOpenStart;
        fb.OnSaveFileComplete += FileBrowserSaveComplete;
        subscribed = true;
    }

    void Unsubscribe()
    {
        if (!subscribed || fb == null)
        {
            subscribed = false;
            fb = null;
            return;
        }

        fb.OnOpenFilesStart -= NativeOpenStart;
        fb.OnOpenFilesComplete -= FileBrowserFilesComplete;
        fb.OnOpenFoldersStart -= NativeOpenStart;
        fb.OnOpenFoldersComplete -= FileBrowserFoldersComplete;
        fb.OnSaveFileStart -= NativeOpenStart;
        fb.OnSaveFileComplete -= FileBrowserSaveComplete;
        subscribed = false;
        fb = null;
    }

    void FileBrowserFilesComplete(bool s, string m, string[] data) => NativeOpenComplete();
    void FileBrowserFoldersComplete(bool s, string m, string[] data) => NativeOpenComplete();
    void FileBrowserSaveComplete(bool s, string d) => NativeOpenComplete();

    void NativeOpenStart()
    {
        nativeOpenCount++;
        // Applies the dialog policy right away instead of waiting for the next Update.
        ApplyEffectiveState(ActivityState.NativeDialog);
    }

    void NativeOpenComplete()
    {
        // Clamped at zero so a complete event without a matching start cannot make the count
        // negative.
        if (nativeOpenCount > 0) nativeOpenCount--;
        UpdateEffectiveState();
    }

    void OnApplicationFocus(bool focus)
    {
        hasFocus = focus;
        if (focus)
        {
            // Regaining focus restarts the idle timer, so the app comes back as Interactive
            // instead of going straight to Idle.
            lastActivity = Time.realtimeSinceStartup;
            lastMousePosition = Input.mousePosition;
        }
        UpdateEffectiveState();
    }

    void Update()
    {
        // The mouse position is compared with the last one seen, so a pointer that does not move
        // counts as no activity.
        if (Input.mousePosition != lastMousePosition || Input.anyKey || Input.mouseScrollDelta.sqrMagnitude > 0f)
        {
            lastActivity = Time.realtimeSinceStartup;
            lastMousePosition = Input.mousePosition;
        }

        UpdateEffectiveState();
    }

    void UpdateEffectiveState()
    {
        if (nativeOpenCount > 0) ApplyEffectiveState(ActivityState.NativeDialog);
        else if (!hasFocus) ApplyEffectiveState(ActivityState.Background);
        else if (Time.realtimeSinceStartup - lastActivity >= IDLE_SECONDS) ApplyEffectiveState(ActivityState.Idle);
        else ApplyEffectiveState(ActivityState.Interactive);
    }

    void ApplyEffectiveState(ActivityState state)
    {
        // Skipping a repeated state stops Update from rewriting the settings every frame.
        if (appliedState == state) return;

        appliedState = state;
        switch (state)
        {
            case ActivityState.Interactive:
                ApplyDisplayPolicy(1, -1, 1);
                break;
            case ActivityState.Idle:
                ApplyDisplayPolicy(0, IDLE_FPS, IDLE_FRAME_INTERVAL);
                break;
            case ActivityState.Background:
                ApplyDisplayPolicy(0, BACKGROUND_FPS, BACKGROUND_FRAME_INTERVAL);
                break;
            case ActivityState.NativeDialog:
                ApplyDisplayPolicy(1, -1, 1);
                break;
        }
    }

    /// <summary>
    /// A vSyncCount of 1 with a target of -1 ties the frame rate to the display, while a vSyncCount
    /// of 0 lets targetFrameRate take effect.
    /// </summary>
    static void ApplyDisplayPolicy(int vSyncCount, int targetFPS, int renderFrameInterval)
    {
        QualitySettings.vSyncCount = vSyncCount;
        Application.targetFrameRate = targetFPS;
        OnDemandRendering.renderFrameInterval = renderFrameInterval;
    }
}
