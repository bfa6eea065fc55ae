/*
 * Routes File-menu clicks to project, import and dialog actions, and walks a project's media path
 * list one entry at a time, stopping on each path that does not exist so the user can browse for a
 * replacement, keep it, drop it or cancel the open. CheckForMissingFiles starts the walk, each
 * button handler advances it through NextFileNotFoundCheckFile, and the last step hands the
 * remaining paths to ContinueOpeningProject. The path list, the skipped list and the index are
 * shared across these calls.
 */
using System.Collections.Generic;
using Brabefen.UI.MenuStripUI;
using UnityEngine;
using TMPro;

public class MenuHandler : MonoBehaviour
{
    public ProjectManager projectManager;
    public FileDialogAsync fileDialog;
    public GameObject exportScreen;
    public ADBManager adbManager;
    public GameObject dualFisheyeScreen;
    public GameObject reportBugScreen;
    public GameObject aboutScreen;
    public GameObject fileNotFoundScreen;
    public TextMeshProUGUI fileNotFoundText;

    private List<string> filePathList = new List<string>();
    /// <summary>
    /// Paths the user chose to remove are taken out only when the walk ends, so indexes into
    /// filePathList stay valid until then.
    /// </summary>
    private List<string> skippedFilePathList = new List<string>();
    private int filePathListIndex = 0;

    /// <summary>
    /// Set when a path was replaced or removed during the walk; nothing here resets it.
    /// </summary>
    public static bool somethingChangeDuringOpeningProject = false;

    public void FileNotFoundBrowse()
    {
        // Replaces the current entry in place with the chosen file, then moves on without checking
        // that the new path exists.
        filePathList[filePathListIndex] = Crosstales.FB.FileBrowser.Instance.OpenSingleFile("Open file", "", "", new string[] { "jpg" });
        somethingChangeDuringOpeningProject = true;
        NextFileNotFoundCheckFile();
    }

    public void FileNotFoundIgnore()
    {
        NextFileNotFoundCheckFile();
    }

    public void FileNotFoundRemove()
    {
        skippedFilePathList.Add(filePathList[filePathListIndex]);
        somethingChangeDuringOpeningProject = true;
        NextFileNotFoundCheckFile();
    }

    public void FileNotFoundIgnoreAll()
    {
        // Remove drops only the first match, so each skipped entry removes one occurrence of a
        // duplicated path.
        foreach (string filePath in skippedFilePathList)
        {
            filePathList.Remove(filePath);
        }

        fileNotFoundScreen.SetActive(false);

        //Process file paths
        projectManager.ContinueOpeningProject(filePathList);
        skippedFilePathList.Clear();
        filePathList.Clear();
        filePathListIndex = 0;
    }

    public void FileNotFoundCancel()
    {
        projectManager.CloseProject();
        fileNotFoundScreen.SetActive(false);
    }

    //Click Menu
    public void GetMenuClickInfoFile(MenuStripItemData data)
    {
        Debug.Log("GetMenuClickInfoFile: " + data.name);

        switch (data.name)
        {
            // Labels must match the item names exactly, tabs and shortcut text included; a name
            // with no matching case does nothing.
            case "New project...\t\tCtrl+N":
                projectManager.RequestNewProject();
                break;
            case "Open project...\t\tCtrl+O":
                projectManager.RequestOpenProject();
                break;
            case "Open last project":
                projectManager.RequestOpenLastProject();
                break;
            case "Save project...\t\tCtrl+S":
                projectManager.SaveProject();
                break;
            case "Save project \t\tCtrl+S":
                projectManager.SaveProject();
                break;
            case "Save project as...":
                projectManager.SaveProjectAs();
                break;
            case "Import media...":
                fileDialog.OpenFiles();
                break;
            case "Import media after selection...":
                FileDialogAsync.insertMediaAfterSelection = true;
                fileDialog.OpenFiles();
                break;
            case "Close project":
                projectManager.RequestCloseProject();
                break;
            case "Exit":
                projectManager.RequestQuitConfirmation();
                break;
            case "Android Debug Bridge (ADB)...":
                adbManager.OpenADBDialogue();
                break;
            case "immerConverter for 3D Canon...":
                dualFisheyeScreen.SetActive(true);
                break;
            case "Report a bug...":
                reportBugScreen.SetActive(true);
                break;
            case "About immerGenerator...":
                aboutScreen.SetActive(true);
                break;
        }
    }

    //File not found
    private void NextFileNotFoundCheckFile()
    {
        // For example, with three paths, finishing index 2 ends the walk, while finishing index 0
        // or 1 moves to the next entry.
        if (filePathListIndex == filePathList.Count - 1)
        {
            FileNotFoundIgnoreAll();
        }
        else
        {
            filePathListIndex++;
            CheckForMissingFiles(filePathList, filePathListIndex);
        }
    }

    public void CheckForMissingFiles(List<string> filePathsList, int fileIndex)
    {
        filePathListIndex = fileIndex;
        filePathList = filePathsList;

        // An empty list finishes at once, before the index is ever used.
        if (filePathList.Count == 0)
        {
            FileNotFoundIgnoreAll();
        }
        else
        {
            if (!FileHelper.Exists(filePathList[filePathListIndex]))
            {
                fileNotFoundText.text = "File: \n" + filePathList[filePathListIndex] + "\n not found";

                fileNotFoundScreen.SetActive(true);
            }
            else
            {
                // A file that exists advances straight on, and each one adds a level of nested
                // calls before the next missing file or the end.
                FileNotFoundIgnore();

            }
        }
    }
}
