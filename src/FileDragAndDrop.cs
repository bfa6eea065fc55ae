/*
 * Handles files dropped onto the window. Supported images and videos are sorted and added to the
 * gallery timeline, while a project file opens that project, or shows a save prompt if there are
 * unsaved changes. Windows drops arrive through DropEventSource.OnDroppedFiles, which is hooked in
 * OnEnable and unhooked in OnDisable; macOS paths come through OnFilesMac. OnFiles detaches itself
 * on entry and reattaches one frame later through RegisterNextFrame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class FileDragAndDrop : MonoBehaviour
{

    // Set this in the Inspector
    public LocalGallery localGallery;
    public FileDialogAsync fileDialogAsync;
    public ProjectManager projectManager;

    // Enable this if you want to debug how this script works
    bool debug = false;
    bool tutorialActive = false;

    public void Start () {
        if (tutorialActive) {
            return;
        }
        tutorialActive = true;


    }

    // A utility function that waits one frame
    // before registering the callback again.
    IEnumerator RegisterNextFrame() {
        yield return null; // wait one frame
        // Reattaches OnFiles after it detached itself, so the next drop is handled again.
        DropEventSource.OnDroppedFiles += OnFiles;
    }

    void OnEnable()
    {
        Debug.Log("Registering Windows Drag&Drop OnDroppedFiles");
        DropEventSource.InstallHook();
        DropEventSource.OnDroppedFiles += OnFiles;
      
    }

    void OnDisable()
    {
        DropEventSource.UninstallHook();
        DropEventSource.OnDroppedFiles -= OnFiles;
    }

    /// <summary>
    /// Holds the last dropped project path with backslashes turned to forward slashes; it is
    /// static, so other code can still read it after the save prompt closes.
    /// </summary>
    public static string openDragString = "";

    public void OnFilesMac(string[] items)
    {
        if (items == null) {
            Debug.Log("OnFilesMac called, but paths is null");
            return;
        }
        Debug.Log("OnFilesMac called with paths: " + items.Length);
        List<string> aFiles = new List<string>(items);
        // macOS drops carry no position here, so the origin is passed instead.
        Point position = new Point(0, 0);

        OnFiles(aFiles, position);
    }


    // When dragging and dropping into the image gallery. A dropped project file will open the project.
    void OnFiles(List<string> aFiles, Point position) {
        DropEventSource.OnDroppedFiles -= OnFiles;
        if (debug) {
            Debug.Log("After callback. OnFiles invoked. List of aFiles: " + aFiles.Count);
        }
        if (aFiles.Count > 0)
        {
            List<string> imagePaths = new List<string>();
            for (int i = 0; i < aFiles.Count; i++)
            {

                if(debug) {
                    Debug.Log("aFiles[" + i + "]: " + aFiles[i]);

                }
                // The match is case-insensitive, so "Clip.MP4" is accepted; other extensions are
                // skipped silently.
                if (aFiles[i].EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || aFiles[i].EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || aFiles[i].EndsWith(".png", StringComparison.OrdinalIgnoreCase) || aFiles[i].EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) || aFiles[i].EndsWith(".mkv", StringComparison.OrdinalIgnoreCase))
                {
                    imagePaths.Add(aFiles[i]); // adds supported file types to new list
                }
                // The project check uses Contains rather than EndsWith, and its early return
                // discards any media files collected from the same drop.
                if (aFiles[i].Contains(".immerGallery", StringComparison.OrdinalIgnoreCase)) {
                    openDragString = aFiles[i].Replace(@"\", "/");
                    if (!projectManager.unsavedChangesExist) {
                        projectManager.CloseProject();
                        fileDialogAsync.PrepareDisplayScreen();
                        projectManager.OpenProject(openDragString);
                    } else {
                        projectManager.saveBeforeDragOpenOtherProjectDialogue.SetActive(true);

                    }
                    StartCoroutine(RegisterNextFrame());
                    return;
                }


            }
            // Orders the timeline by NaturalStringComparer instead of by drop order.
            imagePaths.Sort(NaturalStringComparer.Instance);
            if (debug) { 
                for (int i = 0; i < imagePaths.Count; i++)
                {

                    Debug.Log("imagePaths[" + i + "]: " + imagePaths[i]);

                }
            }
            if (imagePaths.Count > 0)
            {
                localGallery.CreateTimelineThumbnails(imagePaths.ToArray(), false);
                projectManager.SetUnsavedChangesTrue();
                fileDialogAsync.PrepareDisplayScreen();

            }
        }

        // Runs on every path except a project drop, including an empty list, so the handler is
        // always reattached.
        StartCoroutine(RegisterNextFrame());
    }
}
