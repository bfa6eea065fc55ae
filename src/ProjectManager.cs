/*
 * Drives a gallery project through its whole life in a Unity app. It creates, opens, saves and
 * closes project files, and exports the timeline's media, audio and per-item caldeVel sidecar
 * files to four places: the project folder, a user-chosen folder, a Dropbox folder, or a Meta
 * Quest headset over ADB. A project file is plain text with one media path per line; each item's
 * settings live in its sidecar, which ImageDrariTec writes and reads. Every save goes through
 * RunAfterSaveProject and OnSaveProjectCompleted, which can chain a follow-up such as opening,
 * exporting or quitting. The exports share one per-item loop built from CheckForDuplicateNames,
 * CreateAudioFolderPaths, GetUniqueExportFileName, CopyJpegToExportFolder and GetAudioFilePath,
 * with ref counters collecting errors. The unsaved-changes flag, the window caption and several
 * static flags decide when the save-first dialogs appear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Crosstales.FB;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Expects its serialized references to be wired in the Inspector; Start reads PlayerPrefs and the
/// command line and registers the quit hook, so the fields must be set before the first frame.
/// </summary>
public class ProjectManager : MonoBehaviour
{
    public LocalGallery localGallery;
    public FileDialogAsync fileDialogAsync;
    public MenuHandler menuHandler;
    public GameObject timelineContent;
    const string EXTENSION = "immerGallery"; //The extension of your files (without the '.').
    const string DefaultProjectName = "Untitled";
    public Button openLastProjectButton;
    public Brabefen.UI.MenuStripUI.MenuBarUI uiStrip;
    public GameObject header;
    public GameObject menuBarContent;
    public TextMeshProUGUI titleTextMesh;
    public GameObject smallImportScreen;
    public GameObject welcomeImportScreen;
    public RawImage secondScreen;
    /// <summary>
    /// Set by OpenProject while a project loads. SetUnsavedChangesTrue ignores timeline content
    /// while it is set. ContinueOpeningProject clears it only when nothing was loaded.
    /// </summary>
    static public bool justOpenedAProject = false;
    /// <summary>
    /// ImportFinished shows the import warning screen when this is set and then clears it.
    /// </summary>
    static public bool errorWhileImportingFiles = false;
    /// <summary>
    /// Set by the export entry points and cleared one frame later by ResetJustExportedAProject, so
    /// changes raised in the same frame as an export do not mark the project unsaved.
    /// </summary>
    static public bool justExportedAProject = false;
    public TextMeshProUGUI saveProjectText;
    public SoundLoader soundLoader;
    public TMP_InputField imageURLdisplay;
    public SelectionManager selectionManager;
    public const string exportPathBackgroundAudio = "backgroundAudio";
    public const string exportPathVoiceOverAudio = "voiceOver";
    public ZipManager zipManager;
    public Toggle zipToggle;
    public CsvManager csvManager;
    public Toggle deletionToggle;
    public Toggle dropboxZipToggle;
    public Toggle renameToggle;
    public Toggle hidePrefixToggle;
    public Toggle openFolderToggle;
    public Toggle sendGalleryToggle;
    public Toggle trimOriginalPrefixToggle;
    public GameObject saveBeforeClosingDialogue;
    public GameObject saveBeforeNewProjectDialogue;
    public GameObject saveBeforeOpenLastProjectDialogue;
    public GameObject saveBeforeOpenOtherProjectDialogue;
    public GameObject saveBeforeDragOpenOtherProjectDialogue;
    public GameObject saveBeforeClosingProjectDialogue;
    /// <summary>
    /// Full path of the current project file. Empty means the project has never been saved: saves
    /// then go through the file dialog, and the exports that need a project folder refuse to run.
    /// </summary>
    [HideInInspector] public string projectFileNameAndPath = string.Empty;
    public Button saveBeforeNewProject;
    public Button dontSaveBeforeNewProject;
    public Button cancelNewProject;
    public TextMeshProUGUI aboutImmerGeneratorText;
    /// <summary>
    /// Records which save entry GetFileMenu last built, true for "Save project...".
    /// ChangeSaveProjectButtonToNoDots compares against it to skip needless menu rebuilds.
    /// </summary>
    public static bool savingDotsAreOn = true;
    public RawImage rawImage;
    public GameObject exportToProjectIcon;
    public GameObject exportToDropboxIcon;
    /// <summary>
    /// Window caption set in Start as product name plus version; a leading "*" is added while
    /// changes are unsaved.
    /// </summary>
    private string productTitle = string.Empty;
    /// <summary>
    /// Absolute audio subfolders of the export in progress, reset and filled by
    /// CreateAudioFolderPaths. They stay empty when no item has that kind of copyable audio.
    /// </summary>
    private string backgroundAudioFolder = string.Empty;
    private string voiceOverFolder = string.Empty;
    public InputFieldNavigation inputFieldNavigation;
    public GameObject exportScreen;
    public GameObject exportSummaryIcon;
    public TextMeshProUGUI exportSummaryFiles;
    public GallerySubmitter gallerySubmitter;
    public Image exportStatusImage;
    public Button exportToProjectButton;
    public TextMeshProUGUI exportStatusText;
    public Button exportCsvButton;
    public GameObject noteForSavingTheProject;
    /// <summary>
    /// Drives the save-first dialogs and WantsToQuit. SetUnsavedChangesTrue sets it; a complete
    /// save, an open or a close clears it.
    /// </summary>
    public bool unsavedChangesExist;
    bool hasBackgroundAudio;
    bool hasVoiceOverAudio;
    public bool quitConfirmation = false;

    /// <summary>
    /// Handle of the main window, found by title in Start; every SetWindowText call uses it to
    /// change the caption.
    /// </summary>
    IntPtr myPtr;
    /// <summary>
    /// Set in Start when the first command-line argument named a project file.
    /// </summary>
    public bool openedWithOpenWith = false;

    /// <summary>
    /// Win32 call that replaces a window's caption; used to add or remove the unsaved "*" marker.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern bool SetWindowText(System.IntPtr hwnd, string lpString);

    /// <summary>
    /// Win32 lookup of a top-level window. Start passes a null class name, so only the title has to
    /// match.
    /// </summary>
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string loClassName, string loWindowTitle);

    /// <summary>
    /// Blocks a second export dialog, and a second event subscription, while one is showing;
    /// OnExportProjectToPCCompleted clears it.
    /// </summary>
    bool isExportFileDialogOpen = false;
    /// <summary>
    /// Same guard for the save dialog. OnSaveProjectCompleted clears it on every path.
    /// </summary>
    bool isSaveFileDialogOpen = false;
    /// <summary>
    /// Action to run once the save in progress has fully succeeded. A cancelled dialog, a write
    /// error or a sidecar failure drops it.
    /// </summary>
    Action pendingSaveFileAction;

    /// <summary>
    /// Upper bound for one ADB push, also quoted in the timeout message of BuildQuestExportResult.
    /// </summary>
    const int QuestExportTimeoutMinutes = 30;
    /// <summary>
    /// Created for each Quest export in ExportToQuest and disposed by ClearQuestExportState;
    /// CancelQuestExport signals it.
    /// </summary>
    CancellationTokenSource questExportCancellationTokenSource;

    /// <summary>
    /// Shows the native open dialog, filtered to the project extension. A cancelled dialog gives an
    /// empty path and leaves the current project untouched. Otherwise the current project is torn
    /// down before the new one is read, so old and new thumbnails do not mix.
    /// </summary>
    public void OpenProject()
    {
        string fileNameAndPath = FileBrowser.Instance.OpenSingleFile("Open file", "", "", new string[] { EXTENSION });
        if (string.IsNullOrEmpty(fileNameAndPath))
            return;

        CloseProject();
        OpenProject(fileNameAndPath);
        // The import screens stay visible only when the timeline is still empty at this point, for
        // example after an unreadable or empty project file.
        smallImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);
        welcomeImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);

        unsavedChangesExist = false;
        SetWindowText(myPtr, productTitle);
        titleTextMesh.text = GetProjectNameWithoutExtension(projectFileNameAndPath) + ".immerGallery";
        exportToProjectIcon.SetActive(false);
        exportToDropboxIcon.SetActive(false);
    }

    /// <summary>
    /// True from the start of ExportToQuest until ClearQuestExportState; further ExportToQuest
    /// calls are ignored while it is set.
    /// </summary>
    public bool IsQuestExportRunning { get; private set; }

    /// <summary>
    /// Waits at most five seconds for a redirected stream that ExecuteAdbCommandAsync started
    /// reading. A timeout or a fault appends to FailureMessage and returns an empty string. The
    /// result then counts as failed even if ADB exited with 0.
    /// </summary>
    static string WaitForAdbOutput(Task<string> outputTask, string outputName, AdbCommandResult result)
    {
        try
        {
            if (!outputTask.Wait(5000))
            {
                AppendAdbError(result, "Timed out while reading ADB " + outputName + ".");
                return string.Empty;
            }

            return outputTask.Result;
        }
        catch (Exception exception)
        {
            AppendAdbError(result, "Could not read ADB " + outputName + ": " + (exception.GetBaseException().Message));
            return string.Empty;
        }
    }

    /// <summary>
    /// Joins messages with a space so that several problems from one run are kept, for example a
    /// kill failure followed by a stream timeout.
    /// </summary>
    static void AppendAdbError(AdbCommandResult result, string message)
    {
        result.FailureMessage = String.IsNullOrEmpty(result.FailureMessage)
            ? message
            : result.FailureMessage + " " + message;
    }

    /// <summary>
    /// Resets the editor to an empty, untitled state: it clears the timeline and the loaded sounds,
    /// forgets the project path, hides every save-first dialog and blanks the gallery metadata
    /// fields of the CSV manager. Every open path calls it first, so anything it leaves behind
    /// would show up next to the newly loaded project.
    /// </summary>
    public void CloseProject()
    {
        UnityEngine.Debug.Log(Time.realtimeSinceStartup.ToString() + " CloseProject called");
        unsavedChangesExist = false;
        SetWindowText(myPtr, productTitle);
        // Restores the "Save project..." menu entry used before a first save; nothing happens if
        // that entry is already shown.
        ChangeSaveProjectButtonToNoDots(true);
        ClearSelection();
        soundLoader.clearLoadedSounds();
        // An empty path marks the project as never saved, so the next save asks for a file name.
        projectFileNameAndPath = string.Empty;
        smallImportScreen.SetActive(true);
        welcomeImportScreen.SetActive(true);
        // The preview is made fully transparent as well as black, so nothing of the old image
        // remains visible.
        rawImage.color = new Vector4(0, 0, 0, 0);
        rawImage.texture = Texture2D.blackTexture;
        UnityEngine.Debug.Log("making rawImage texture black and transparent, rawImage color alpha is " + rawImage.color.a);
        titleTextMesh.text = "Untitled.immerGallery";
        saveProjectText.text = "Save project...          Ctrl+S";
        imageURLdisplay.text = "";
        saveBeforeClosingProjectDialogue.SetActive(false);
        saveBeforeOpenLastProjectDialogue.SetActive(false);
        saveBeforeNewProjectDialogue.SetActive(false);
        saveBeforeOpenOtherProjectDialogue.SetActive(false);
        saveBeforeDragOpenOtherProjectDialogue.SetActive(false);
        inputFieldNavigation.clearAllEntries();
        csvManager.nameInputField.text = String.Empty;
        csvManager.authorInputField.text = String.Empty;
        csvManager.descriptionInputField.text = String.Empty;
        csvManager.languageInputField.text = String.Empty;
        csvManager.minimumAgeInputField.text = String.Empty;
        csvManager.passwordInputField.text = String.Empty;
        csvManager.hashtagsInputField.text = String.Empty;
        csvManager.icon1Dropdown.value = 0;
        csvManager.icon2Dropdown.value = 0;
        csvManager.icon3Dropdown.value = 0;
        csvManager.mainGalleryURLInputField.text = String.Empty;
        csvManager.mainGalleryMirror1URLInputField.text = String.Empty;
        csvManager.mainGalleryMirror2URLInputField.text = String.Empty;
        csvManager.highGalleryURLInputField.text = String.Empty;
        csvManager.highGalleryMirror1URLInputField.text = String.Empty;
        csvManager.highGalleryMirror2URLInputField.text = String.Empty;
        csvManager.thumb1URLInputField.text = String.Empty;
        csvManager.thumb1Mirror1URLInputField.text = String.Empty;
        csvManager.thumb1Mirror2URLInputField.text = String.Empty;
        csvManager.thumb2URLInputField.text = String.Empty;
        csvManager.thumb2Mirror1URLInputField.text = String.Empty;
        csvManager.thumb2Mirror1URLInputField.text = String.Empty;
        csvManager.thumb2Mirror2URLInputField.text = String.Empty;
        csvManager.thumb3URLInputField.text = String.Empty;
        csvManager.thumb3Mirror1URLInputField.text = String.Empty;
        csvManager.thumb3Mirror2URLInputField.text = String.Empty;
        csvManager.thumb16_9URLInputField.text = String.Empty;
        csvManager.thumb16_9Mirror1URLInputField.text = String.Empty;
        csvManager.thumb16_9Mirror2URLInputField.text = String.Empty;
        csvManager.md5HashInputField.text = String.Empty;
        csvManager.fileSizeInputField.text = String.Empty;
        csvManager.numberOfImagesInputField.text = String.Empty;
        csvManager.inputFieldAppendCSV.text = String.Empty;
        exportToProjectIcon.SetActive(true);
        exportToDropboxIcon.SetActive(true);
    }

    /// <summary>
    /// Backs the "Save" choice of a save-first dialog. OpenLastProject runs only after the project
    /// file and every sidecar were saved.
    /// </summary>
    public void SaveAndOpenLastProject()
    {
        RunAfterSaveProject(OpenLastProject);
    }

    /// <summary>
    /// The Quest export needs a saved project for its Export folder, so an unsaved project is saved
    /// first and ExportToQuest is queued as the follow-up. justExportedAProject is cleared one
    /// frame later. If a file dialog opens, the export itself happens after that reset.
    /// </summary>
    public void ExportToQuestOrSaveProject()
    {
        bool projectIsSaved = !String.IsNullOrEmpty(projectFileNameAndPath);
        UnityEngine.Debug.Log("projectFileNameAndPath: " + projectFileNameAndPath);
        justExportedAProject = true;

        if (!projectIsSaved)
        {
            UnityEngine.Debug.Log("Save then export was called, because project wasn't saved");
            RunAfterSaveProject(ExportToQuest);
        }
        else
        {
            ExportToQuest();
        }
        StartCoroutine(ResetJustExportedAProject());
    }

    /// <summary>
    /// The argument picks the variant: true builds the File menu with "Save project...", false
    /// without the dots. If that variant is already showing, it returns at once. Otherwise it
    /// destroys the menu's UI objects and restarts the menu bar so it builds them again from the
    /// new text.
    /// </summary>
    void ChangeSaveProjectButtonToNoDots(bool hasSavingDots)
    {
        if (savingDotsAreOn && hasSavingDots)
            return;
        else if (!savingDotsAreOn && !hasSavingDots)
            return;

        // Entry 0 of menuBarData holds the File menu, whose item text GetFileMenu builds.
        uiStrip.menuBarData[0].itemText = GetFileMenu(hasSavingDots);
        DestroyAllMenuButtonUIObjects();
        uiStrip.Start();
        uiStrip.isOrderBarItem = false;
    }

    /// <summary>
    /// Removes every child of the header and of the menu bar content, going from the last index
    /// down so the indices of children not yet visited stay valid.
    /// </summary>
    void DestroyAllMenuButtonUIObjects()
    {
        var objectsToDestroy = header.transform.childCount - 1;
        for (int i = objectsToDestroy; i >= 0; i--)
        {
            Destroy(header.transform.GetChild(i).gameObject);
        }
        var menuToDestroy = menuBarContent.transform.childCount - 1;
        for (int i = menuToDestroy; i >= 0; i--)
        {
            Destroy(menuBarContent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Prefixes a zero-padded running number with at least two digits; the width is
    /// ceil(log10(imageCount)). Callers pass the child count plus one, so 150 children give 151, a
    /// width of 3, and item 7 "beach.jpg" becomes "007 beach.jpg". With 50 children the count is
    /// 51, ceil(1.71) is 2, and the result is "07 beach.jpg". An empty name yields just the number.
    /// </summary>
    string GetQuestImageName(string imageName, int imageIndex, int imageCount)
    {
        int indexDigits = Math.Max(Mathf.CeilToInt(Mathf.Log10(imageCount)), 2);
        string prefix = imageIndex.ToString("D" + indexDigits);

        if (string.IsNullOrEmpty(imageName))
            return prefix;

        return prefix + " " + imageName;
    }

    /// <summary>
    /// Runs the folder export for the Quest coroutine without notification, zip or folder opening.
    /// It turns any exception into false plus the message, so the coroutine can remove the
    /// temporary folder instead of stopping halfway.
    /// </summary>
    bool TryMakeExportOnDirQuest(string outputFolder, string projectName, out ExportResult exportResult, out string errorMessage)
    {
        try
        {
            exportResult = ExportToFolder(outputFolder, projectName, false, "ExportToQuest");
            errorMessage = string.Empty;
            return true;
        }
        catch (Exception exception)
        {
            exportResult = new ExportResult();
            errorMessage = exception.Message;
            return false;
        }
    }

    /// <summary>
    /// Asks before discarding changes: with unsaved changes it only shows the matching dialog,
    /// otherwise it opens the last project at once.
    /// </summary>
    public void RequestOpenLastProject()
    {
        if (unsavedChangesExist)
        {
            UnityEngine.Debug.Log("saveBeforNewProjectDialogue set true");
            saveBeforeOpenLastProjectDialogue.SetActive(true);
        }
        else
        {
            OpenLastProject();
        }
    }

    public void SaveAndOpenProject()
    {
        RunAfterSaveProject(OpenProject);
    }

    public void HandleRenaming()
    {
    }

    /// <summary>
    /// Runs adb with the given arguments on a thread-pool task and reports everything in an
    /// AdbCommandResult instead of throwing. A cancelled token, a missing adb executable or a
    /// non-positive timeout returns an already completed task without starting a process.
    /// </summary>
    public static Task<AdbCommandResult> ExecuteAdbCommandAsync(string arguments, TimeSpan timeout, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
            return Task.FromResult(new AdbCommandResult { WasCancelled = true });

        string adbExecutable = ADBManager.pathToAdb;

        if (String.IsNullOrWhiteSpace(adbExecutable) || !FileHelper.Exists(adbExecutable))
            return Task.FromResult(new AdbCommandResult { FailureMessage = "adb.exe was not found at the configured path." });

        if (timeout <= TimeSpan.Zero)
            return Task.FromResult(new AdbCommandResult { FailureMessage = "The ADB command timeout must be greater than zero." });

        // Both output streams start reading asynchronously before the wait loop. A child process
        // blocks once a redirected pipe buffer fills, and would then never exit.
        return Task.Run(delegate ()
        {
            AdbCommandResult result = new AdbCommandResult();

            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    FileName = adbExecutable,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                using (Process process = new Process())
                {
                    process.StartInfo = processStartInfo;
                    result.ProcessStarted = process.Start();

                    if (!result.ProcessStarted)
                    {
                        result.FailureMessage = "The ADB process did not start.";
                        return result;
                    }

                    Task<string> standardOutputTask = process.StandardOutput.ReadToEndAsync();
                    Task<string> standardErrorTask = process.StandardError.ReadToEndAsync();
                    Stopwatch stopwatch = Stopwatch.StartNew();

                    // Polls every 100 ms so that cancellation and the timeout are noticed while
                    // ADB runs; either one kills the process and leaves the loop. With the
                    // 30-minute Quest timeout, the loop can run about 18000 times before the kill.
                    while (!process.WaitForExit(100))
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            result.WasCancelled = true;
                            TerminateProcess(process, result);
                            break;
                        }

                        if (stopwatch.Elapsed >= timeout)
                        {
                            result.TimedOut = true;
                            TerminateProcess(process, result);
                            break;
                        }
                    }

                    // After a kill the process gets five more seconds to exit. ExitCode is read
                    // only once it has exited; otherwise it stays -1, which Succeeded treats as
                    // failure.
                    if (!process.HasExited && !process.WaitForExit(5000))
                        AppendAdbError(result, "ADB did not stop after it was terminated.");

                    if (process.HasExited)
                        result.ExitCode = process.ExitCode;

                    // The read tasks finish once the process ends and its pipes close. Each read
                    // gets five seconds, and a timeout becomes a failure message.
                    result.Output = WaitForAdbOutput(standardOutputTask, "standard output", result);
                    result.ErrorOutput = WaitForAdbOutput(standardErrorTask, "standard error", result);
                }
            }
            catch (Exception exception)
            {
                AppendAdbError(result, exception.Message);
            }

            return result;
        });
    }

    /// <summary>
    /// Shows the save-before-closing dialog; WantsToQuit calls it when it blocks a quit because of
    /// unsaved changes.
    /// </summary>
    public void RequestQuitConfirmation()
    {
        saveBeforeClosingDialogue.SetActive(true);
    }

    /// <summary>
    /// A save with no follow-up. It opens the file dialog only for a project that has no path yet.
    /// </summary>
    public void SaveProject()
    {
        RunAfterSaveProject(null);
    }

    /// <summary>
    /// Always asks for a file name, with the dialog starting from the current project path.
    /// </summary>
    public void SaveProjectAs()
    {
        RunAfterSaveProject(null, true);
    }

    /// <summary>
    /// Exports into &lt;project dir&gt;/&lt;project name&gt;/Export/&lt;timestamp&gt;, inside the
    /// folder that saving creates for the sidecars. Without a saved project there is no such
    /// folder, so it returns without exporting.
    /// </summary>
    public void ExportToProjectFolder()
    {
        UnityEngine.Debug.Log("Exporting images to project folder");
        if (String.IsNullOrEmpty(projectFileNameAndPath))
        {
            UnityEngine.Debug.Log("ExportToProjectFolder: save project first as otherwise there is no project folder!");
            return;
        }

        string projectDirectory = LongPathDirectory.GetParentDirectory(projectFileNameAndPath);
        string projectName = Path.GetFileNameWithoutExtension(projectFileNameAndPath);
        // The name becomes a path segment. A name that is blank, "." or "..", or that contains a
        // slash, would not give a folder inside the project directory, so such names stop the
        // export.
        if (!IsValidExportName(projectName))
        {
            UnityEngine.Debug.LogError("ExportToProjectFolder rejected an invalid project name: " + projectName);
            return;
        }

        // The timestamp has one-second resolution, so two exports started within the same second
        // target the same folder.
        string timestampString = DateTime.Now.ToString("yyyy-MM-dd---HH-mm-ss");
        string outputFolder = Path.Combine(projectDirectory, projectName, "Export", timestampString);
        // With the deletion toggle on, the whole Export folder of this project is removed first.
        // If that fails, the export is abandoned rather than mixed with old output.
        if (deletionToggle.isOn && !DeletePreviousExports())
        {
            UnityEngine.Debug.LogError("ExportToProjectFolder stopped because previous exports could not be deleted safely.");
            return;
        }

        // Forward slashes are used from here on, matching how the per-item paths are joined with
        // "/".
        outputFolder = outputFolder.Replace("\\", "/");
        if (!FileHelper.createFolderIfItDoesNotExist(outputFolder))
        {
            UnityEngine.Debug.Log("ExportToProjectFolder: was not able to create the folder: " + outputFolder);
            return;
        }

        ExportToFolder(outputFolder, projectName, true, "ExportToProjectFolder");
    }

    /// <summary>
    /// Copies any media file, image or video, overwriting an existing target. A failure is logged,
    /// appended to errorString and counted in csvErrors, and the false result keeps the file out of
    /// the exported count.
    /// </summary>
    bool CopyJpegToExportFolder(string originalImagePath, string exportFilePath, ref int csvErrors, ref string errorString)
    {
        try
        {
            FileHelper.Copy(originalImagePath, exportFilePath, true);
            return true;
        }
        catch (Exception exception)
        {
            string mediaType = LocalGallery.isVideo(originalImagePath) ? "video" : "image";
            string errorMessage = "Could not export " + mediaType + " " + originalImagePath + ": " + exception.Message;
            UnityEngine.Debug.LogError(errorMessage);
            errorString = errorString + errorMessage + "\n";
            csvErrors = csvErrors + 1;
            return false;
        }
    }

    /// <summary>
    /// Used when an unsaved project is exported to its folder: the export runs only after a
    /// complete save has given the project a path.
    /// </summary>
    public void SaveProjectAndExport()
    {
        RunAfterSaveProject(ExportToProjectFolder);
    }

    /// <summary>
    /// Writes the project file and all sidecars. It is either the file dialog's callback or called
    /// directly by RunAfterSaveProject with the known path, and it unsubscribes first so a later
    /// dialog result cannot trigger it twice. The pending follow-up runs only when the file and
    /// every sidecar were saved.
    /// </summary>
    void OnSaveProjectCompleted(bool resultOk, string resultString)
    {
        FileBrowser.Instance.OnSaveFileComplete -= OnSaveProjectCompleted;
        isSaveFileDialogOpen = false;
        if (!resultOk || String.IsNullOrEmpty(resultString))
        {
            pendingSaveFileAction = null;
            return;
        }

        // Collapses a run of dots before the extension, so "trip..immerGallery" becomes
        // "trip.immerGallery".
        string fileNameAndPath = RemoveRepeatedDotsBeforeExtension(resultString);
        saveProjectText.text = "Save project             Ctrl+S";
        UnityEngine.Debug.Log("onSaveFileCompleteSaveProject: Now we save to file: " + fileNameAndPath);
        // The header line starts with "//", which OpenProject skips. Only the media paths that
        // follow, one per line in timeline order, are read back.
        string output = "// immerGenerator Project File. Company: " + Application.companyName + " Product: " + Application.productName
            + " Version: " + Application.version + " 12 2026-08-16\n";
        bool allSidecarFilesSaved = true;

        // Items without a media path are left out of the file; they are skipped again when the
        // sidecars are written below.
        foreach (Transform child in timelineContent.transform)
        {
            ImageDrariTec ibc = child.GetComponent<ImageDrariTec>();
            if (ibc != null)
            {
                if (!String.IsNullOrEmpty(ibc.imageURL))
                    output = output + ibc.imageURL + "\n";
                else
                    UnityEngine.Debug.Log("Image URL empty");
            }
        }

        // The parent folder is created first so that saving into a new folder chosen in the dialog
        // works. Any failure returns before projectFileNameAndPath changes.
        try
        {
            string directoryName = LongPathDirectory.GetParentDirectory(fileNameAndPath);
            if (!String.IsNullOrEmpty(directoryName))
                LongPathDirectory.CreateDirectory(directoryName);

            using (FileStream fileStream = FileHelper.Open(fileNameAndPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    streamWriter.Write(output);
                }
            }
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.LogError("Saving project failed for " + fileNameAndPath + ": " + exception.Message);
            pendingSaveFileAction = null;
            return;
        }

        // From here on the project counts as saved to this path, and the path is offered as the
        // last project at the next start.
        projectFileNameAndPath = fileNameAndPath;
        PlayerPrefs.SetString("lastProjectFilenameAndPath", projectFileNameAndPath);
        openLastProjectButton.interactable = true;
        string projectName = GetProjectNameWithoutExtension(projectFileNameAndPath);
        titleTextMesh.text = projectName + ".immerGallery";
        try
        {
            // This folder holds the per-item caldeVel sidecars and later the Export folder.
            FileHelper.createFolderIfItDoesNotExist(LongPathDirectory.GetParentDirectory(projectFileNameAndPath) + "/" + projectName);
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.Log("onSaveFileCompleteSaveProject. Exception for getting dir. name " + projectFileNameAndPath + " " + exception.Message);
        }
        exportToProjectIcon.SetActive(false);
        exportToDropboxIcon.SetActive(false);

        // Each sidecar is named by GetCaldeVelFileName from the media path, so
        // ContinueOpeningProject finds it again from the same path.
        foreach (Transform child in timelineContent.transform)
        {
            ImageDrariTec ibc = child.GetComponent<ImageDrariTec>();
            if (ibc != null)
            {
                if (!String.IsNullOrEmpty(ibc.imageURL))
                {
                    string caldeVelFileNameAndPath = GetCaldeVelFileName(projectFileNameAndPath, ibc.imageURL);
                    if (!ibc.Save(caldeVelFileNameAndPath, false, null, null))
                        allSidecarFilesSaved = false;
                }
                else
                {
                    UnityEngine.Debug.Log("Image URL empty");
                }
            }
        }

        // The project file is already on disk, but a missing sidecar would lose item settings. The
        // project therefore stays marked unsaved and the follow-up does not run.
        if (!allSidecarFilesSaved)
        {
            UnityEngine.Debug.LogError("The project file was written, but one or more project sidecar files could not be saved.");
            unsavedChangesExist = true;
            SetWindowText(myPtr, "*" + productTitle);
            titleTextMesh.text = GetProjectNameWithoutExtension(projectFileNameAndPath) + ".immerGallery*";
            pendingSaveFileAction = null;
            return;
        }

        unsavedChangesExist = false;
        ChangeSaveProjectButtonToNoDots(false);
        SetWindowText(myPtr, productTitle);
        titleTextMesh.text = GetProjectNameWithoutExtension(projectFileNameAndPath) + ".immerGallery";
        exportToProjectIcon.SetActive(false);
        exportToDropboxIcon.SetActive(false);
        saveBeforeClosingProjectDialogue.SetActive(false);
        saveBeforeNewProjectDialogue.SetActive(false);
        saveBeforeOpenLastProjectDialogue.SetActive(false);
        saveBeforeOpenOtherProjectDialogue.SetActive(false);
        saveBeforeDragOpenOtherProjectDialogue.SetActive(false);

        // The action is taken out and cleared before it runs, so an action that starts another
        // save does not find the old action still pending.
        Action actionAfterSaving = pendingSaveFileAction;
        pendingSaveFileAction = null;
        if (actionAfterSaving == null)
            return;

        actionAfterSaving();
    }

    /// <summary>
    /// Closing leaves the "Save project..." variant in place; switching to the variant without dots
    /// then rebuilds the File menu.
    /// </summary>
    public void NewProject()
    {
        CloseProject();
        ChangeSaveProjectButtonToNoDots(false);
    }

    /// <summary>
    /// Quits the application once the save has fully succeeded.
    /// </summary>
    public void SaveAndClose()
    {
        RunAfterSaveProject(QuitAfterSaving);
    }

    /// <summary>
    /// Removes a temporary Quest export only through deleteFolderInsideRoot, with the project's
    /// Export folder as the root. False means the folder is still on disk.
    /// </summary>
    bool DeleteTemporaryQuestExport(string projectExportRoot, string outputFolder)
    {
        bool deleted = FileHelper.deleteFolderInsideRoot(projectExportRoot, outputFolder);

        if (!deleted)
            UnityEngine.Debug.LogError("ExportToQuest left the temporary export in place because it could not be deleted safely.");

        return deleted;
    }

    /// <summary>
    /// Detaches each thumbnail before destroying it. Unity destroys objects only at the end of the
    /// frame, and detaching brings the timeline's child count to zero at once for code that reads
    /// it right after, such as ContinueOpeningProject. Textures are released first and the static
    /// selection state is reset, so nothing refers to destroyed items.
    /// </summary>
    void ClearSelection()
    {
        RightSideHoverButtons.HideCurrentHoverPanel();

        for (int index = timelineContent.transform.childCount - 1; index >= 0; index--)
        {
            Transform childTransform = timelineContent.transform.GetChild(index);

            ImageDrariTec ibc = childTransform.GetComponent<ImageDrariTec>();
            if (ibc != null)
                ibc.ReleaseImageTexture();

            childTransform.SetParent(null, false);
            Destroy(childTransform.gameObject);
        }
        ImageSelector.currentlySelected.Clear();
        LocalGallery.currentImageDrariTec = null;
        selectionManager.currentSelectedGameObject = null;
    }

    /// <summary>
    /// Swaps the export screen for the gallery submission dialog when the send toggle is on, and in
    /// every case prefills the sender fields from PlayerPrefs. "empty" is the default returned for
    /// a missing key. A stored author overrides the name in the gallery author field.
    /// </summary>
    public void ActivateSendGalleryScreen()
    {
        if (sendGalleryToggle.isOn)
        {
            exportScreen.SetActive(false);
            gallerySubmitter.sendGalleryDialogue.SetActive(true);
            gallerySubmitter.SetSubmissionMessagesInactive();
        }

        if (!PlayerPrefs.GetString("email", "empty").Equals("empty"))
            gallerySubmitter.senderEmail.text = PlayerPrefs.GetString("email");

        if (!PlayerPrefs.GetString("name", "empty").Equals("empty"))
        {
            gallerySubmitter.senderName.text = PlayerPrefs.GetString("name");
            gallerySubmitter.galleryAuthor.text = PlayerPrefs.GetString("name");
        }

        if (!PlayerPrefs.GetString("author", "empty").Equals("empty"))
            gallerySubmitter.galleryAuthor.text = PlayerPrefs.GetString("author");
    }

    /// <summary>
    /// Exports into &lt;Dropbox&gt;/immerGenerator/&lt;project&gt;/&lt;timestamp&gt;, then always
    /// zips that folder as &lt;project&gt;_&lt;timestamp&gt; into the project's Dropbox folder. The
    /// per-item loop matches the one in ExportToFolder.
    /// </summary>
    public void ExportToDropbox()
    {
        if (String.IsNullOrEmpty(projectFileNameAndPath))
        {
            UnityEngine.Debug.Log("ExportToDropboxFolder: save project first as otherwise there is no project folder!");
            return;
        }

        justExportedAProject = true;

        UnityEngine.Debug.Log("Exporting images to dropbox");
        string dropboxFolder = DropboxManager.GetDropboxFolderPath();
        if (String.IsNullOrEmpty(dropboxFolder))
        {
            UnityEngine.Debug.Log("ExportToDropbox: Dropbox folder could not be found!");
            return;
        }

        string projectName = Path.GetFileNameWithoutExtension(projectFileNameAndPath);
        if (!IsValidExportName(projectName))
        {
            UnityEngine.Debug.LogError("ExportToDropbox rejected an invalid project name: " + projectName);
            return;
        }
        string projectExportRoot = Path.Combine(dropboxFolder, "immerGenerator");
        string dropboxExportFolder = Path.Combine(projectExportRoot, projectName);
        string timestampString = DateTime.Now.ToString("yyyy-MM-dd---HH-mm-ss");
        string outputFolder = Path.Combine(dropboxExportFolder, timestampString);
        // Here the deletion toggle removes the project's whole Dropbox folder, zips of earlier
        // exports included, limited to the immerGenerator root.
        if (deletionToggle.isOn && !FileHelper.deleteFolderInsideRoot(projectExportRoot, dropboxExportFolder))
        {
            UnityEngine.Debug.LogError("ExportToDropbox stopped because previous exports could not be deleted safely.");
            return;
        }

        UnityEngine.Debug.Log("exporting to " + outputFolder);
        outputFolder = outputFolder.Replace("\\", "/");

        if (!FileHelper.createFolderIfItDoesNotExist(outputFolder))
        {
            UnityEngine.Debug.Log("ExportToDropbox: was not able to create the folder: " + outputFolder);
            return;
        }

        // Any duplicate display name forces numbered names for every item; see
        // GetUniqueExportFileName.
        bool duplicateImageNamesExist = CheckForDuplicateNames();
        // Must run before the loop, because GetAudioFilePath copies into the folders it sets.
        CreateAudioFolderPaths(outputFolder);

        int csvErrors = 0;
        int numExportedImages = 0;
        int numExportedAudioFiles = 0;
        string errorString = string.Empty;
        ExportFileMap backgroundAudioFileMap = new ExportFileMap();
        ExportFileMap voiceOverFileMap = new ExportFileMap();
        // Compares names case-insensitively, as Windows file names are, so GetUniqueExportFileName
        // adds " (2)", " (3)" to names that differ only in case.
        HashSet<string> usedExportNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int currentExportFileNumber = 0;

        for (int i = 0; i < timelineContent.transform.childCount; i++)
        {
            GameObject thumb = timelineContent.transform.GetChild(i).gameObject;
            // Items that the selection manager reports as not interactable are left out and do not
            // advance the running number.
            if (!selectionManager.isThumbInteractable(thumb))
                continue;

            ImageDrariTec ibc = thumb.GetComponent<ImageDrariTec>();
            if (!ibc)
                continue;

            currentExportFileNumber = currentExportFileNumber + 1;

            bool originalImageExists = FileHelper.Exists(ibc.imageURL);
            if (!originalImageExists)
                AddExportError("ImageURL file not found: " + ibc.imageURL, ref csvErrors, ref errorString);

            // imageCount is the child count plus one, so the number width covers every timeline
            // child even though non-interactable ones are skipped.
            string exportName = GetUniqueExportFileName(ibc, currentExportFileNumber, timelineContent.transform.childCount + 1, duplicateImageNamesExist, usedExportNames);
            string caldeVelFileNameAndPath = outputFolder + "/" + exportName + ".caldeVel";

            // trimFilenameStart is set on the item before its sidecar is saved below.
            if (hidePrefixToggle.isOn)
                ibc.trimFilenameStart = true;

            // A missing source was already counted as an error above. Its caldeVel is still
            // written, so the metadata is exported without the media.
            if (originalImageExists && CopyJpegToExportFolder(ibc.imageURL, outputFolder + "/" + exportName, ref csvErrors, ref errorString))
                numExportedImages = numExportedImages + 1;

            // Each audio call returns the path to store in the sidecar: a path relative to the
            // export folder, a built-in resource path, or empty when there is no audio or the copy
            // failed.
            string modifiedBackgroundAudio = GetAudioFilePath(ibc.audioBackgroundFile, backgroundAudioFolder, exportPathBackgroundAudio, true, backgroundAudioFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);
            string modifiedVoiceOverAudio = GetAudioFilePath(ibc.audioVoiceOverFile, voiceOverFolder, exportPathVoiceOverAudio, false, voiceOverFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);

            if (!ibc.Save(caldeVelFileNameAndPath, true, modifiedBackgroundAudio, modifiedVoiceOverAudio))
                AddExportError("Could not export caldeVel file: " + caldeVelFileNameAndPath, ref csvErrors, ref errorString);
        }

        string zipMessage = string.Empty;
        string compressedZipFileName = zipManager.CompressDirectoryToDirectory(outputFolder, projectName + "_" + timestampString, dropboxExportFolder);
        // The size is shown in whole megabytes, rounded down; 5,500,000 bytes give 5 MB.
        long zipSizeInMegabytes = FileHelper.GetLength(compressedZipFileName) / 1024L / 1024L;
        zipMessage = "Created zip file " + compressedZipFileName + " with " + zipSizeInMegabytes.ToString() + " MB.";
        bool exportFolderDeleted = false;

        // With the zip-only toggle on, the uncompressed folder is removed and only the zip stays.
        // If the deletion fails, both remain.
        if (dropboxZipToggle.isOn)
        {
            if (!FileHelper.deleteFolderInsideRoot(dropboxExportFolder, outputFolder))
            {
                UnityEngine.Debug.LogError("ExportToDropbox left the uncompressed export in place because it could not be deleted safely.");
            }
            else
            {
                exportFolderDeleted = true;
            }
        }

        PrintLogExportsDrariTec("ExportToDropbox", numExportedImages, numExportedAudioFiles, csvErrors, errorString, zipMessage);

        if (openFolderToggle.isOn)
        {
            // When the export folder is gone, its parent is opened instead, where the zip lies.
            string folderToOpenAfterExport = exportFolderDeleted ? dropboxExportFolder : outputFolder;
            folderToOpenAfterExport = folderToOpenAfterExport.Replace("/", "\\");
            try
            {
                UnityEngine.Application.OpenURL("\"" + folderToOpenAfterExport + "\"");
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.Log("ExportToDropbox. Error starting process explorer.exe at " + folderToOpenAfterExport + ": " + exception.Message);
            }
        }

        ActivateSendGalleryScreen();
        StartCoroutine(ResetJustExportedAProject());
    }

    /// <summary>
    /// Shared error sink for the export loops: it logs the message, appends a line to errorString
    /// and increments csvErrors, which the summary log and the notification report.
    /// </summary>
    static void AddExportError(string errorMessage, ref int csvErrors, ref string errorString)
    {
        UnityEngine.Debug.LogError(errorMessage);
        errorString = errorString + errorMessage + "\n";
        csvErrors = csvErrors + 1;
    }

    public void RequestOpenProject()
    {
        if (unsavedChangesExist)
            saveBeforeOpenOtherProjectDialogue.SetActive(true);
        else
            OpenProject();
    }

    /// <summary>
    /// A never-saved project that has items also counts as unsaved, so those items are not
    /// discarded silently even when unsavedChangesExist is false.
    /// </summary>
    public void RequestNewProject()
    {
        bool unsavedGalleryItemsExist = String.IsNullOrEmpty(projectFileNameAndPath) && timelineContent.transform.childCount > 0;
        if (unsavedChangesExist || unsavedGalleryItemsExist)
            saveBeforeNewProjectDialogue.SetActive(true);
        else
            NewProject();
    }

    /// <summary>
    /// Strips leading spaces, digits, '-' and '_'. "03 - beach" becomes "beach", and "12_34"
    /// becomes empty, which GetUniqueExportFileName replaces with a bare number.
    /// </summary>
    string RemoveExportPrefix(string imageName)
    {
        char[] prefixChars = new char[] { ' ', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', '_' };
        return imageName.TrimStart(prefixChars);
    }

    /// <summary>
    /// Kills ADB if it is still running. A kill that throws, for example because the process ended
    /// in between, is recorded in the result instead of escaping the worker task.
    /// </summary>
    static void TerminateProcess(Process process, AdbCommandResult adbResult)
    {
        try
        {
            if (!process.HasExited)
                process.Kill();
        }
        catch (Exception exception)
        {
            AppendAdbError(adbResult, "Could not terminate ADB: " + exception.Message);
        }
    }

    /// <summary>
    /// Restores the export toggles from PlayerPrefs. A missing key keeps the state set in the
    /// scene, and any nonzero value means on.
    /// </summary>
    void LoadPlayerPrefsForExportToggles()
    {
        if (PlayerPrefs.HasKey("DeletePreviousExports"))
        {
            if (PlayerPrefs.GetInt("DeletePreviousExports") == 0)
                deletionToggle.isOn = false;
            else
                deletionToggle.isOn = true;
        }

        if (PlayerPrefs.HasKey("OnlyExportZipToDropbox"))
        {
            if (PlayerPrefs.GetInt("OnlyExportZipToDropbox") == 0)
                dropboxZipToggle.isOn = false;
            else
                dropboxZipToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("RenameImages"))
        {
            if (PlayerPrefs.GetInt("RenameImages") == 0)
                renameToggle.isOn = false;
            else
                renameToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("TrimOriginalPrefix"))
        {
            if (PlayerPrefs.GetInt("TrimOriginalPrefix") == 0)
                trimOriginalPrefixToggle.isOn = false;
            else
                trimOriginalPrefixToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("OpenSendGalleryDialogue"))
        {
            if (PlayerPrefs.GetInt("OpenSendGalleryDialogue") == 0)
                sendGalleryToggle.isOn = false;
            else
                sendGalleryToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("HidePrefix"))
        {
            if (PlayerPrefs.GetInt("HidePrefix") == 0)
                hidePrefixToggle.isOn = false;
            else
                hidePrefixToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("OpenFolderAfterExport"))
        {
            if (PlayerPrefs.GetInt("OpenFolderAfterExport") == 0)
                openFolderToggle.isOn = false;
            else
                openFolderToggle.isOn = true;
        }
        if (PlayerPrefs.HasKey("IncludeZipFiles"))
        {
            if (PlayerPrefs.GetInt("IncludeZipFiles") == 0)
                zipToggle.isOn = false;
            else
                zipToggle.isOn = true;
        }
    }

    /// <summary>
    /// Removes the quit hook and signals a running Quest push to stop, so the worker kills ADB
    /// instead of letting it run on after this object is gone.
    /// </summary>
    private void OnDestroy()
    {
        Application.wantsToQuit -= WantsToQuit;
        CancelQuestExport();
    }

    /// <summary>
    /// The quit hook is removed first; otherwise WantsToQuit could cancel this quit again while
    /// changes are still flagged.
    /// </summary>
    void QuitAfterSaving()
    {
        UnityEngine.Application.wantsToQuit -= WantsToQuit;
        saveBeforeClosingDialogue.SetActive(false);
        UnityEngine.Application.Quit();
    }

    /// <summary>
    /// Runs a Quest export over several frames: prepare the files in a temporary folder, push it
    /// with adb, delete the folder, then report. Each yield after a status message lets that
    /// message render before the blocking step that follows.
    /// </summary>
    IEnumerator ExportToQuestCoroutine(string projectExportRoot, string outputFolder, string projectName)
    {
        ShowQuestExportStatus("Preparing Meta Quest export...");
        yield return null;

        ExportResult exportResult;
        string exportErrorMessage;

        // Errors on single items do not stop the push. Only an exception ends the export here,
        // after the temporary folder has been removed.
        if (!TryMakeExportOnDirQuest(outputFolder, projectName, out exportResult, out exportErrorMessage))
        {
            UnityEngine.Debug.LogError("ExportToQuest could not prepare the temporary export: " + exportErrorMessage);

            bool exportFolderDeleted = DeleteTemporaryQuestExport(projectExportRoot, outputFolder);
            ClearQuestExportState();
            string preparationFailureMessage = "Meta Quest export could not be prepared. Export again to retry. See the log for details.";

            if (!exportFolderDeleted)
                preparationFailureMessage += " The temporary export folder could not be removed.";

            StartCoroutine(showMessageExportNotification(30f, preparationFailureMessage));
            yield break;
        }

        ShowQuestExportStatus("Copying export to Meta Quest...");
        yield return null;

        // Pushes the whole folder into the headset's shared Pictures directory, where it keeps its
        // name: the first five letters of the project name plus the timestamp.
        string adbArguments = "push \"" + outputFolder + "\" /storage/emulated/0/Pictures/";
        Task<AdbCommandResult> adbTask = ExecuteAdbCommandAsync(adbArguments, TimeSpan.FromMinutes(QuestExportTimeoutMinutes), questExportCancellationTokenSource.Token);

        // Checks the task once per frame, so the UI stays responsive during the push.
        while (!adbTask.IsCompleted)
            yield return null;

        AdbCommandResult adbCommandResult;

        // A faulted or cancelled task is turned into a failed result, so the report below works in
        // every case.
        if (adbTask.Status == TaskStatus.RanToCompletion)
        {
            adbCommandResult = adbTask.Result;
        }
        else
        {
            adbCommandResult = new AdbCommandResult
            {
                WasCancelled = adbTask.IsCanceled,
                FailureMessage = adbTask.Exception == null ? "The ADB task did not complete." : adbTask.Exception.GetBaseException().Message
            };
        }

        // The temporary folder is deleted whatever the push result, so Quest copies do not pile up
        // in the Export folder.
        bool exportFolderDeletedAfterAdb = DeleteTemporaryQuestExport(projectExportRoot, outputFolder);
        string questExportResult = BuildQuestExportResult(adbCommandResult, exportResult, exportFolderDeletedAfterAdb);

        if (adbCommandResult.Succeeded)
            UnityEngine.Debug.Log("ExportToQuest completed. ADB result:\n" + adbCommandResult);
        else
            UnityEngine.Debug.LogError("ExportToQuest failed. ADB result:\n" + adbCommandResult);

        ClearQuestExportState();
        StartCoroutine(showMessageExportNotification(30f, questExportResult));
    }

    /// <summary>
    /// Exports every interactable timeline item into outputFolder: the media file under its export
    /// name, audio into shared subfolders, and a caldeVel sidecar next to the media. Problems with
    /// single items are counted and logged instead of stopping the loop. showNotification false is
    /// the Quest mode, and the returned counts feed BuildQuestExportResult.
    /// </summary>
    ExportResult ExportToFolder(string outputFolder, string projectName, bool showNotification = true, string exportFunctionName = "ExportToProjectFolder")
    {
        bool duplicateImageNamesExist = CheckForDuplicateNames();
        CreateAudioFolderPaths(outputFolder);

        int csvErrors = 0;
        int numExportedImages = 0;
        int numExportedAudioFiles = 0;
        string errorString = string.Empty;
        ExportFileMap backgroundAudioFileMap = new ExportFileMap();
        ExportFileMap voiceOverFileMap = new ExportFileMap();
        HashSet<string> usedExportNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int currentExportFileNumber = 0;

        for (int i = 0; i < timelineContent.transform.childCount; i++)
        {
            GameObject thumb = timelineContent.transform.GetChild(i).gameObject;
            if (!selectionManager.isThumbInteractable(thumb))
                continue;

            ImageDrariTec ibc = thumb.GetComponent<ImageDrariTec>();
            if (!ibc)
                continue;

            // The running number counts only items that passed the checks above, so the numbering
            // has no gaps.
            currentExportFileNumber = currentExportFileNumber + 1;

            bool originalImageExists = FileHelper.Exists(ibc.imageURL);
            if (!originalImageExists)
                AddExportError("ImageURL file not found: " + ibc.imageURL, ref csvErrors, ref errorString);

            string exportName = GetUniqueExportFileName(ibc, currentExportFileNumber, timelineContent.transform.childCount + 1, duplicateImageNamesExist, usedExportNames);
            string caldeVelFileNameAndPath = outputFolder + "/" + exportName + ".caldeVel";

            if (hidePrefixToggle.isOn)
                ibc.trimFilenameStart = true;

            if (originalImageExists && CopyJpegToExportFolder(ibc.imageURL, outputFolder + "/" + exportName, ref csvErrors, ref errorString))
                numExportedImages = numExportedImages + 1;

            string modifiedBackgroundAudio = GetAudioFilePath(ibc.audioBackgroundFile, backgroundAudioFolder, exportPathBackgroundAudio, true, backgroundAudioFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);
            string modifiedVoiceOverAudio = GetAudioFilePath(ibc.audioVoiceOverFile, voiceOverFolder, exportPathVoiceOverAudio, false, voiceOverFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);

            if (!ibc.Save(caldeVelFileNameAndPath, true, modifiedBackgroundAudio, modifiedVoiceOverAudio))
                AddExportError("Could not export caldeVel file: " + caldeVelFileNameAndPath, ref csvErrors, ref errorString);
        }

        string zipMessage = string.Empty;
        // Only the Quest export turns the notification off; its folder is pushed and then deleted, so
        // it gets no zip inside and is not opened.
        if (zipToggle.isOn && showNotification)
        {
            string compressedZipFileName = zipManager.CompressDirectory(outputFolder, projectName);
            long zipSizeInMegabytes = FileHelper.GetLength(compressedZipFileName) / 1024L / 1024L;
            zipMessage = "Created zip file " + compressedZipFileName + " with " + zipSizeInMegabytes.ToString() + " MB.";
        }

        // The summary goes to the log as an error when anything failed, with every collected
        // message attached.
        PrintLogExportsDrariTec(exportFunctionName, numExportedImages, numExportedAudioFiles, csvErrors, errorString, zipMessage);

        if (showNotification)
            StartCoroutine(showMessageExportNotification(30f, numExportedImages, csvErrors));

        if (openFolderToggle.isOn && showNotification)
        {
            outputFolder = outputFolder.Replace("/", "\\");
            try
            {
                UnityEngine.Debug.Log("ExportToProjectFolder. Calling Application.OpenURL to: " + outputFolder);
                UnityEngine.Application.OpenURL("\"" + outputFolder + "\"");
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.Log("ExportToProjectFolder. Error starting process explorer.exe at " + outputFolder + ": " + exception.Message);
            }
        }

        ActivateSendGalleryScreen();
        return new ExportResult { ExportedMediaCount = numExportedImages, ExportedAudioCount = numExportedAudioFiles, ErrorCount = csvErrors };
    }

    /// <summary>
    /// Fills the about text from the application's product name, version and company name.
    /// </summary>
    public void SetAboutText()
    {
        aboutImmerGeneratorText.text =
            "Product: " + Application.productName + " Version " + Application.version
            + '\n' + "Company: " + Application.companyName + " GmbH";
    }

    /// <summary>
    /// Handles the export dialog's result: the chosen file name, without its extension, names a
    /// folder next to it, so "D:/out/Trip.immerGallery" gives "D:/out/Trip". No timestamp is added,
    /// so exporting again with the same name reuses that folder. The zip, when enabled, is named
    /// after the folder.
    /// </summary>
    void OnExportProjectToPCCompleted(bool resultOk, string resultString)
    {
        FileBrowser.Instance.OnSaveFileComplete -= OnExportProjectToPCCompleted;
        isExportFileDialogOpen = false;

        string selFile = resultString;
        // An empty result, as from a cancelled dialog, ends here; the dialog flag has already been
        // cleared.
        if (string.IsNullOrEmpty(selFile))
            return;

        UnityEngine.Debug.Log("onSaveFileCompleteExportProjectToPC: Now we save to file: " + selFile);

        string directoryName = LongPathDirectory.GetParentDirectory(selFile);
        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(selFile);

        string outputFolder = directoryName + "/" + fileNameWithoutExtension;
        outputFolder = outputFolder.Replace("\\", "/");
        if (!FileHelper.createFolderIfItDoesNotExist(outputFolder))
        {
            UnityEngine.Debug.Log("ExportCsv: was not able to create the folder: " + outputFolder);
            return;
        }

        bool duplicateImageNamesExist = CheckForDuplicateNames();
        CreateAudioFolderPaths(outputFolder);

        int csvErrors = 0;
        int numExportedImages = 0;
        int numExportedAudioFiles = 0;
        string errorString = string.Empty;
        ExportFileMap backgroundAudioFileMap = new ExportFileMap();
        ExportFileMap voiceOverFileMap = new ExportFileMap();
        HashSet<string> usedExportNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int currentExportFileNumber = 0;

        for (int i = 0; i < timelineContent.transform.childCount; i++)
        {
            GameObject thumb = timelineContent.transform.GetChild(i).gameObject;
            if (!selectionManager.isThumbInteractable(thumb))
                continue;

            ImageDrariTec ibc = thumb.GetComponent<ImageDrariTec>();
            if (!ibc)
                continue;

            currentExportFileNumber = currentExportFileNumber + 1;

            bool originalImageExists = FileHelper.Exists(ibc.imageURL);
            if (!originalImageExists)
                AddExportError("ImageURL file not found: " + ibc.imageURL, ref csvErrors, ref errorString);

            string exportName = GetUniqueExportFileName(ibc, currentExportFileNumber, timelineContent.transform.childCount + 1, duplicateImageNamesExist, usedExportNames);
            string caldeVelFileNameAndPath = outputFolder + "/" + exportName + ".caldeVel";

            // Unlike the other export loops, this one sets the flag to the toggle's state in both
            // directions.
            ibc.trimFilenameStart = hidePrefixToggle.isOn;

            if (originalImageExists && CopyJpegToExportFolder(ibc.imageURL, outputFolder + "/" + exportName, ref csvErrors, ref errorString))
                numExportedImages = numExportedImages + 1;

            string modifiedBackgroundAudio = GetAudioFilePath(ibc.audioBackgroundFile, backgroundAudioFolder, exportPathBackgroundAudio, true, backgroundAudioFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);
            string modifiedVoiceOverAudio = GetAudioFilePath(ibc.audioVoiceOverFile, voiceOverFolder, exportPathVoiceOverAudio, false, voiceOverFileMap, ref csvErrors, ref numExportedAudioFiles, ref errorString);

            if (!ibc.Save(caldeVelFileNameAndPath, true, modifiedBackgroundAudio, modifiedVoiceOverAudio))
                AddExportError("Could not export caldeVel file: " + caldeVelFileNameAndPath, ref csvErrors, ref errorString);
        }

        string zipMessage = string.Empty;
        if (zipToggle.isOn)
        {
            string compressedZipFileName = zipManager.CompressDirectory(outputFolder, fileNameWithoutExtension);
            long zipSizeInMegabytes = FileHelper.GetLength(compressedZipFileName) / 1024L / 1024L;
            zipMessage = "Created zip file " + compressedZipFileName + " with " + zipSizeInMegabytes.ToString() + " MB.";
        }

        PrintLogExportsDrariTec("onSaveFileCompleteExportProjectToPC", numExportedImages, numExportedAudioFiles, csvErrors, errorString, zipMessage);

        if (openFolderToggle.isOn)
        {
            outputFolder = outputFolder.Replace("/", "\\");
            try
            {
                UnityEngine.Debug.Log("onSaveFileCompleteExportProjectToPC. Calling Application.OpenURL to: " + outputFolder);
                UnityEngine.Application.OpenURL("\"" + outputFolder + "\"");
            }
            catch (Exception exception)
            {
                UnityEngine.Debug.Log("onSaveFileCompleteExportProjectToPC. Error starting OpenURL at " + outputFolder + ": " + exception.Message);
            }
        }
        ActivateSendGalleryScreen();
    }

    /// <summary>
    /// Builds the summary text from the counts and shows it for the given seconds through the
    /// string overload.
    /// </summary>
    public IEnumerator showMessageExportNotification(float seconds, int numExportedImages, int numErrors)
    {
        string message;
        if (numErrors == 0)
            message = "Export completed: " + numExportedImages + " media files";
        else
            message = "Export finished with errors: " + numExportedImages + " media files exported, " + numErrors + " errors. See the log for details.";

        yield return showMessageExportNotification(seconds, message);
    }

    /// <summary>
    /// Returns the part after the last slash of either kind. A path with no slash, or with its only
    /// slash at index 0, gives an empty string, so both "a.immerGallery" and "/a.immerGallery" give
    /// "".
    /// </summary>
    string GetFileNameFromPath(string fileNameAbsPath)
    {
        fileNameAbsPath = fileNameAbsPath.Replace("\\", "/");
        int lastslash = fileNameAbsPath.LastIndexOf("/");
        if (lastslash < 1)
        {
            UnityEngine.Debug.Log(MethodBase.GetCurrentMethod().Name + " error trying to find last / in input: " + fileNameAbsPath);
            return "";
        }
        else
            return fileNameAbsPath.Substring(lastslash + 1);
    }

    /// <summary>
    /// Removes every case-sensitive occurrence of ".immerGallery"; "C:/p/Trip.immerGallery" gives
    /// "Trip".
    /// </summary>
    string GetProjectNameWithoutExtension(string fileNameAndPath)
    {
        return GetFileNameFromPath(fileNameAndPath).Replace(".immerGallery", "");
    }

    /// <summary>
    /// Opens the path stored by FileDragAndDrop if it names an existing file; otherwise the current
    /// project stays open. Either way the unsaved flag is cleared.
    /// </summary>
    public void OpenDraggedProject()
    {
        if (FileHelper.Exists(FileDragAndDrop.openDragString))
        {
            CloseProject();
            OpenProject(FileDragAndDrop.openDragString);
            smallImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);
            welcomeImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);
        }
        unsavedChangesExist = false;
    }

    /// <summary>
    /// This gives the sidecar path for an item in the project folder. Drive colons and both kinds
    /// of slashes in the media path become '_'. For example, "C:/pics/a.jpg" in project "Trip"
    /// gives "&lt;dir&gt;/Trip/C__pics_a.jpg.caldeVel".
    /// </summary>
    string GetCaldeVelFileName(string projectFile, string imageURL)
    {
        string projectName = GetProjectNameWithoutExtension(projectFile);
        try
        {
            string path = LongPathDirectory.GetParentDirectory(projectFile).Replace('\\', '/');
            string modifiedImageURL = imageURL.Replace(":", "_");
            modifiedImageURL = modifiedImageURL.Replace("\\", "_");
            modifiedImageURL = modifiedImageURL.Replace("/", "_");
            string filenameCaldeVel = path + "/" + projectName + "/" + modifiedImageURL + ".caldeVel";
            UnityEngine.Debug.Log("GetCaldeVelFileName(projectFile: " + projectFile + " imageURL: " + imageURL + ") path: " + path + " modifiedImageURL: " + modifiedImageURL + " filenameCaldeVel: " + filenameCaldeVel);
            return filenameCaldeVel;
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.Log("GetCaldeVelFileName. Exception for getting dir. name " + projectFileNameAndPath + " " + exception.Message);
            return string.Empty;
        }
    }

    /// <summary>
    /// Also serves the general export notifications: it shows the summary icon with the given text
    /// until showMessageExportNotification hides it.
    /// </summary>
    void ShowQuestExportStatus(string message)
    {
        exportSummaryIcon.SetActive(true);
        exportSummaryFiles.text = message;
    }

    public void SaveAndNewProject()
    {
        RunAfterSaveProject(NewProject);
    }

    /// <summary>
    /// Deletes &lt;project dir&gt;/&lt;project name&gt;/Export, with the project folder as the
    /// allowed root. Returns false for an invalid name or when the deletion fails.
    /// </summary>
    bool DeletePreviousExports()
    {
        string projectDirectory = LongPathDirectory.GetParentDirectory(projectFileNameAndPath);
        string projectName = Path.GetFileNameWithoutExtension(projectFileNameAndPath);
        if (!IsValidExportName(projectName))
        {
            UnityEngine.Debug.LogError("DeletePreviousExports rejected an invalid project name: " + projectName);
            return false;
        }

        string projectFolder = Path.Combine(projectDirectory, projectName);
        string exportFolder = Path.Combine(projectFolder, "Export");
        return FileHelper.deleteFolderInsideRoot(projectFolder, exportFolder);
    }

    /// <summary>
    /// Single entry point for every save. While a save dialog is showing, further requests are
    /// ignored, follow-up included. Otherwise the follow-up is stored, and the project is saved
    /// either through the async dialog (for save-as, or when there is no path yet) or right away to
    /// the known path.
    /// </summary>
    void RunAfterSaveProject(Action actionAfterSaving, bool saveAs = false)
    {
        if (isSaveFileDialogOpen)
            return;

        pendingSaveFileAction = actionAfterSaving;
        if (saveAs || String.IsNullOrEmpty(projectFileNameAndPath))
        {
            FileBrowser.Instance.OnSaveFileComplete += OnSaveProjectCompleted;
            isSaveFileDialogOpen = true;
            // For save-as the dialog starts from the current project file path; a first save
            // starts without one.
            string defaultDirectory = saveAs ? projectFileNameAndPath : string.Empty;
            FileBrowser.Instance.SaveFileAsync("Save file", defaultDirectory, "MyProjectFile", new string[] { EXTENSION });
            return;
        }

        OnSaveProjectCompleted(true, projectFileNameAndPath);
    }

    /// <summary>
    /// Prepares a Quest export and hands it to ExportToQuestCoroutine. The temporary folder is
    /// &lt;project dir&gt;/&lt;project&gt;/Export/&lt;first five letters&gt; &lt;timestamp&gt;, so
    /// "Holiday" gives "Holid " plus the timestamp. Names shorter than five letters are used whole.
    /// </summary>
    public void ExportToQuest()
    {
        if (IsQuestExportRunning)
        {
            UnityEngine.Debug.LogWarning("ExportToQuest ignored because a Meta Quest export is already running.");
            return;
        }

        UnityEngine.Debug.Log("Exporting images to Meta Quest");
        if (String.IsNullOrEmpty(projectFileNameAndPath))
        {
            UnityEngine.Debug.Log("ExportToQuest: save project first as otherwise there is no project folder!");
            return;
        }

        string projectDirectory = LongPathDirectory.GetParentDirectory(projectFileNameAndPath);
        string projectName = Path.GetFileNameWithoutExtension(projectFileNameAndPath);
        if (!IsValidExportName(projectName))
        {
            UnityEngine.Debug.LogError("ExportToQuest rejected an invalid project name: " + projectName);
            return;
        }

        string timestampString = DateTime.Now.ToString("yyyy-MM-dd---HH-mm-ss");
        int prefixLength = Math.Min(5, projectName.Length);
        string projectExportRoot = Path.Combine(projectDirectory, projectName, "Export");
        string outputFolder = Path.Combine(projectExportRoot, projectName.Substring(0, prefixLength) + " " + timestampString).Replace("\\", "/");
        if (!FileHelper.createFolderIfItDoesNotExist(outputFolder))
        {
            UnityEngine.Debug.LogError("ExportToQuest: was not able to create the folder: " + outputFolder);
            return;
        }

        // The running flag and token are set only after the folder exists, so the early returns
        // above never leave an export marked as running.
        questExportCancellationTokenSource = new CancellationTokenSource();
        IsQuestExportRunning = true;
        StartCoroutine(ExportToQuestCoroutine(projectExportRoot, outputFolder, projectName));
    }

    /// <summary>
    /// Reopens the path stored under lastProjectFilenameAndPath, which saving and opening update.
    /// Without that key only the unsaved flag is cleared.
    /// </summary>
    public void OpenLastProject()
    {
        if (!PlayerPrefs.GetString("lastProjectFilenameAndPath", "empty").Equals("empty"))
        {
            string fileNameAndPath = PlayerPrefs.GetString("lastProjectFilenameAndPath");
            UnityEngine.Debug.Log("OpenLastPrject fileNameAndPath:  " + fileNameAndPath);
            CloseProject();
            OpenProject(fileNameAndPath);
            smallImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);
            welcomeImportScreen.SetActive(timelineContent.transform.childCount == 0 ? true : false);
        }
        unsavedChangesExist = false;
    }

    /// <summary>
    /// Shows the message, waits the given number of seconds, then hides the summary icon.
    /// </summary>
    IEnumerator showMessageExportNotification(float seconds, string message)
    {
        ShowQuestExportStatus(message);
        yield return new WaitForSeconds(seconds);
        exportSummaryIcon.SetActive(false);
    }

    /// <summary>
    /// Finds the last dot and walks back over the dots just before it; a run of two or more becomes
    /// one dot. For "C:/p/trip...immerGallery" the walk reaches the first of three dots, the run
    /// length is 3, and the result is "C:/p/trip.immerGallery". A single dot or no dot returns the
    /// input unchanged.
    /// </summary>
    static string RemoveRepeatedDotsBeforeExtension(string fileNameAndPath)
    {
        int lastDotIndex = fileNameAndPath.LastIndexOf('.');
        if (lastDotIndex != -1)
        {
            int firstDotIndex = lastDotIndex;
            while (firstDotIndex > 0 && fileNameAndPath[firstDotIndex - 1] == '.')
                firstDotIndex--;

            if (lastDotIndex - firstDotIndex + 1 > 1)
                return fileNameAndPath.Substring(0, firstDotIndex) + "." + fileNameAndPath.Substring(lastDotIndex + 1);
        }
        return fileNameAndPath;
    }

    /// <summary>
    /// Sets up the window caption, about text, quit hook and export toggles, then opens a project
    /// passed on the command line. The open-last button stays disabled until some project path has
    /// been remembered.
    /// </summary>
    private void Start()
    {
        if (PlayerPrefs.GetString("lastProjectFilenameAndPath", "empty").Equals("empty"))
            openLastProjectButton.interactable = false;

        UnityEngine.Debug.Log("string output: // immerGenerator Project File. Company: " + Application.companyName + " Product: " + Application.productName + " Version: " + Application.version + " 12 2026-08-16\n");
        productTitle = Application.productName + " " + Application.version;
        titleTextMesh.text = "Untitled.immerGallery";
        // The window is found by its title, which at this point is the product name; the caption
        // then gains the version.
        myPtr = FindWindow(null, Application.productName);
        SetWindowText(myPtr, productTitle);
        SetAboutText();
        Application.wantsToQuit += WantsToQuit;
        LoadPlayerPrefsForExportToggles();

        unsavedChangesExist = false;
        string[] arguments = Environment.GetCommandLineArgs();
        // The first command-line argument after the executable is taken as a project file when it
        // names a ".immerGallery" file, as happens with "Open with". Doubled backslashes are
        // collapsed, keeping a leading network prefix, before the separators are changed to
        // forward slashes.
        if (arguments.Length > 1)
        {
            string openPathString = arguments[1];
            if (openPathString.Contains(".immerGallery", StringComparison.OrdinalIgnoreCase))
            {
                // For example, "\\host\dir\\a.immerGallery" collapses to
                // "\host\dir\a.immerGallery", gets its extra leading backslash back, and ends as
                // "//host/dir/a.immerGallery".
                bool isNetworkPath = openPathString.StartsWith("\\\\");
                openPathString = openPathString.Replace("\\\\", "\\");
                if (isNetworkPath)
                    openPathString = "\\" + openPathString;
                openPathString = openPathString.Replace("\\", "/");
                CloseProject();
                OpenProject(openPathString);
                openedWithOpenWith = true;
            }
        }
    }

    /// <summary>
    /// Copies one audio file into the export's audio folder and returns the path the sidecar should
    /// store, such as "backgroundAudio/rain.mp3". A blank or "empty" entry gives an empty string
    /// without an error. Built-in resource audio is kept by its path for background audio but
    /// rejected for voice-over. Each failure is logged and counted through the ref arguments.
    /// </summary>
    string GetAudioFilePath(string fileNameAndPathString, string exportDirectory, string audioTypeString, bool allowResourceFile, ExportFileMap exportFileMap, ref int csvErrors, ref int numExportedAudioFiles, ref string errorString)
    {
        if (String.IsNullOrEmpty(fileNameAndPathString) || fileNameAndPathString.Equals("empty", StringComparison.OrdinalIgnoreCase))
            return string.Empty;

        if (FileHelper.isResourceFile(fileNameAndPathString))
        {
            if (allowResourceFile)
                return fileNameAndPathString.Replace("\\", "/");

            string errorMessage = "Built-in Resources audio cannot be exported as a voice-over: " + fileNameAndPathString;
            UnityEngine.Debug.LogError(errorMessage);
            errorString = errorString + errorMessage + "\n";
            csvErrors = csvErrors + 1;
            return String.Empty;
        }

        if (!FileHelper.Exists(fileNameAndPathString))
        {
            string errorMessage = "Audio file not found: " + fileNameAndPathString;
            UnityEngine.Debug.LogError(errorMessage);
            errorString = errorString + errorMessage + "\n";
            csvErrors = csvErrors + 1;
            return String.Empty;
        }

        string sourcePath;

        try
        {
            // The full path is the dictionary key, so two spellings of the same file are exported
            // only once.
            sourcePath = LongPathDirectory.GetFullPathLong(fileNameAndPathString);
        }
        catch (Exception exception)
        {
            string errorMessage = "Invalid audio path " + fileNameAndPathString + ": " + exception.Message;
            UnityEngine.Debug.LogError(errorMessage);
            errorString = errorString + errorMessage + "\n";
            csvErrors = csvErrors + 1;
            return string.Empty;
        }

        string existingExportPath;
        // A source already exported in this run reuses its stored path and is neither copied nor
        // counted again.
        if (exportFileMap.sourceToExportName.TryGetValue(sourcePath, out existingExportPath))
            return existingExportPath;

        string originalSourceFileName = Path.GetFileName(fileNameAndPathString);
        string exportFileName = originalSourceFileName;
        string exportBaseName = Path.GetFileNameWithoutExtension(originalSourceFileName);
        string exportExtension = Path.GetExtension(originalSourceFileName);
        int conflictCount = 2;

        string existingSourcePath;
        // A different file with an already used name gets a numbered name: a second "rain.mp3"
        // becomes "rain_2.mp3", a third "rain_3.mp3".
        while (exportFileMap.exportNameToSource.TryGetValue(exportFileName, out existingSourcePath) &&
            !String.Equals(existingSourcePath, sourcePath, StringComparison.OrdinalIgnoreCase))
        {
            exportFileName = exportBaseName + "_" + conflictCount + exportExtension;
            conflictCount = conflictCount + 1;
        }

        try
        {
            LongPathDirectory.CreateDirectory(exportDirectory);
            FileHelper.Copy(fileNameAndPathString, Path.Combine(exportDirectory, exportFileName), true);
        }
        catch (Exception exception)
        {
            string errorMessage = "Could not export audio " + fileNameAndPathString + ": " + exception.Message;
            UnityEngine.Debug.LogError(errorMessage);
            errorString = errorString + errorMessage + "\n";
            csvErrors = csvErrors + 1;
            return String.Empty;
        }

        // The returned path is relative to the export folder, joined with "/", and recorded in
        // both maps before the file is counted.
        string exportPath = audioTypeString + "/" + exportFileName;
        exportFileMap.exportNameToSource[exportFileName] = sourcePath;
        exportFileMap.sourceToExportName[sourcePath] = exportPath;
        numExportedAudioFiles = numExportedAudioFiles + 1;
        return exportPath;
    }

    /// <summary>
    /// Ends the running state and disposes the token source. CancelQuestExport checks for null, so
    /// a later cancel does nothing.
    /// </summary>
    void ClearQuestExportState()
    {
        IsQuestExportRunning = false;

        if (questExportCancellationTokenSource != null)
        {
            questExportCancellationTokenSource.Dispose();
            questExportCancellationTokenSource = null;
        }
    }

    /// <summary>
    /// Same pattern as ExportToQuestOrSaveProject, applied to the project folder export.
    /// </summary>
    public void ExportOrSaveProject()
    {
        bool projectIsSaved = !String.IsNullOrEmpty(projectFileNameAndPath);
        UnityEngine.Debug.Log("projectFileNameAndPath: " + projectFileNameAndPath);
        justExportedAProject = true;

        if (!projectIsSaved)
        {
            UnityEngine.Debug.Log("Save then export was called, because project wasn't saved");
            SaveProjectAndExport();
        }
        else
        {
            ExportToProjectFolder();
        }
        StartCoroutine(ResetJustExportedAProject());
    }

    /// <summary>
    /// Unlike the other two, it does not set the export flag itself; ExportToDropbox does that.
    /// </summary>
    public void ExportToDropboxOrSaveProject()
    {
        if (String.IsNullOrEmpty(projectFileNameAndPath))
        {
            UnityEngine.Debug.Log("Save then export was called, because project wasn't saved");
            RunAfterSaveProject(ExportToDropbox);
        }
        else
        {
            ExportToDropbox();
        }
    }

    /// <summary>
    /// Registered on Application.wantsToQuit in Start. Returning false cancels the quit, so with
    /// unsaved changes the dialog appears instead of the app closing.
    /// </summary>
    public bool WantsToQuit()
    {
        if (unsavedChangesExist)
        {
            RequestQuitConfirmation();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Picks the first matching case, in this order: success without item errors, success with item
    /// errors, cancelled, timed out, a process that exited (a nonzero code, or code 0 with a read
    /// failure), and finally a process that never started. An ExitCode of 1 after a normal run
    /// gives "failed (ADB exit code 1)".
    /// </summary>
    string BuildQuestExportResult(AdbCommandResult adbCommandResult, ExportResult exportResult, bool exportFolderDeleted)
    {
        string result;

        if (adbCommandResult.Succeeded && exportResult.ErrorCount == 0)
        {
            result = "Meta Quest export completed: " + exportResult.ExportedMediaCount + " media files";
        }
        else if (adbCommandResult.Succeeded)
        {
            result = "Meta Quest export completed with errors: " + exportResult.ExportedMediaCount + " media files transferred, " + exportResult.ErrorCount + " errors. See the log for details.";
        }
        else if (adbCommandResult.WasCancelled)
        {
            result = "Meta Quest export was cancelled. Export again to retry.";
        }
        else if (adbCommandResult.TimedOut)
        {
            result = "Meta Quest export timed out after " + QuestExportTimeoutMinutes + " minutes. Check the USB connection and export again.";
        }
        else if (adbCommandResult.ProcessStarted && adbCommandResult.ExitCode >= 0)
        {
            result = "Meta Quest export failed (ADB exit code " + adbCommandResult.ExitCode + "). Check the USB connection and export again. See the log for details.";
        }
        else
        {
            result = "Meta Quest export could not start. Check the ADB path and USB connection, then export again. See the log for details.";
        }

        if (!exportFolderDeleted)
            result += " The temporary export folder could not be removed.";

        return result;
    }

    public void SaveAndCloseProject()
    {
        RunAfterSaveProject(CloseProject);
    }

    /// <summary>
    /// Second half of opening, called with the media paths that loaded. Thumbnails are created for
    /// them. Each new child gets its sidecar loaded from the project folder and its audio clips
    /// loaded by coroutines. The project is then marked clean, and while justOpenedAProject is
    /// still set, only MenuHandler.somethingChangeDuringOpeningProject can mark it unsaved again.
    /// </summary>
    public void ContinueOpeningProject(List<string> successfulLoads)
    {
        string projectNamePrefix = GetProjectNameWithoutExtension(projectFileNameAndPath);
        UnityEngine.Debug.Log("OpenProject ProjectFileNameAndPath: " + projectFileNameAndPath + ", timelineContent children: " + timelineContent.transform.childCount.ToString());
        // Children below this index existed before loading; only those added by
        // CreateTimelineThumbnails are processed in the loop below.
        int previousChildCount = timelineContent.transform.childCount;
        UnityEngine.Debug.Log("previousChildCount is " + previousChildCount.ToString());
        titleTextMesh.text = projectNamePrefix + ".immerGallery";
        bool isGalleryLoaded = successfulLoads.Count > 0;
        if (isGalleryLoaded)
            localGallery.CreateTimelineThumbnails(successfulLoads.ToArray(), false);

        for (int index = previousChildCount; index < timelineContent.transform.childCount; index++)
        {
            ImageDrariTec imageDrariTec = timelineContent.transform.GetChild(index).GetComponent<ImageDrariTec>();
            if (imageDrariTec != null)
            {
                if (!string.IsNullOrEmpty(imageDrariTec.imageURL))
                {
                    string modifiedImageURL = GetCaldeVelFileName(projectFileNameAndPath, imageDrariTec.imageURL);

                    imageDrariTec.Load(modifiedImageURL);

                    if (!string.IsNullOrEmpty(imageDrariTec.audioBackgroundFile))
                    {
                        string background = imageDrariTec.audioBackgroundFile;
                        StartCoroutine(soundLoader.loadClip(background, imageDrariTec, true));
                    }

                    if (!string.IsNullOrEmpty(imageDrariTec.audioVoiceOverFile))
                    {
                        string voiceOver = imageDrariTec.audioVoiceOverFile;
                        StartCoroutine(soundLoader.loadClip(voiceOver, imageDrariTec, false));
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("OpenProject: imageDrariTec is null");
                }
            }
        }
        exportToProjectIcon.SetActive(false);
        exportToDropboxIcon.SetActive(false);
        unsavedChangesExist = false;
        SetWindowText(myPtr, productTitle);
        titleTextMesh.text = GetProjectNameWithoutExtension(projectFileNameAndPath) + ".immerGallery";
        fileDialogAsync.PrepareDisplayScreen();
        SetUnsavedChangesTrue();
        // With nothing loaded, the opening flags are cleared here.
        if (!isGalleryLoaded)
        {
            justOpenedAProject = false;
            MenuHandler.somethingChangeDuringOpeningProject = false;
        }
    }

    /// <summary>
    /// First half of opening: it reads the project file, records it as both the current and the
    /// last project, and collects one trimmed path per line. Loading continues in
    /// menuHandler.CheckForMissingFiles. An unreadable or empty file returns early and leaves the
    /// project path as it was.
    /// </summary>
    public void OpenProject(string fileNameAndPath)
    {
        UnityEngine.Debug.Log("Open project: Now we open file: " + fileNameAndPath);
        string fileContent = string.Empty;
        ChangeSaveProjectButtonToNoDots(false);
        string openFileAndPath = fileNameAndPath;
        // Paths of 260 or more characters get the Windows long-path prefix "\\?\", unless they
        // already have it.
        if (openFileAndPath.Length >= 260 && !openFileAndPath.StartsWith("\\\\?\\"))
        {
            int oldLength = openFileAndPath.Length;
            openFileAndPath = "\\\\?\\" + openFileAndPath;
            UnityEngine.Debug.Log("CreateTimelineThumbnail. Changed fileNameAndPath to: " + openFileAndPath + " because of original length: " + oldLength.ToString());
        }

        try
        {
            using (FileStream fileStream = FileHelper.Open(openFileAndPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    fileContent = streamReader.ReadToEnd();
                }
            }
        }
        catch (Exception exception)
        {
            UnityEngine.Debug.Log("Open Project. Exception for " + fileNameAndPath + " " + exception.Message);
            return;
        }
        if (String.IsNullOrEmpty(fileContent))
            return;

        projectFileNameAndPath = fileNameAndPath;
        PlayerPrefs.SetString("lastProjectFilenameAndPath", fileNameAndPath);
        // Both Windows and old Mac line endings are normalised, so the split below yields clean
        // lines.
        fileContent = fileContent.Replace("\r\n", "\n");
        fileContent = fileContent.Replace("\r", "\n");

        string[] lines = fileContent.Split('\n');
        List<string> fileNamesAndPaths = new List<string>();

        UnityEngine.Debug.Log("Lines in OpenProject " + fileNameAndPath);
        foreach (string line in lines)
        {
            // Lines shorter than five characters, such as blank ones, and lines starting with
            // "//", such as the header, are skipped; the length check runs before trimming.
            if ((line.Length < 5) || line.StartsWith("//"))
                continue;

            string trimmedLine = line.Trim();
            UnityEngine.Debug.Log("trimmedLine: " + trimmedLine);
            fileNamesAndPaths.Add(trimmedLine);
        }

        justOpenedAProject = true;
        menuHandler.CheckForMissingFiles(fileNamesAndPaths, 0);
    }

    public void SaveAndOpenDraggedProject()
    {
        RunAfterSaveProject(OpenDraggedProject);
    }

    /// <summary>
    /// Every export and delete method calls this before the project name is combined into a path.
    /// </summary>
    static bool IsValidExportName(string projectName)
    {
        return !String.IsNullOrWhiteSpace(projectName) && projectName != "." && projectName != ".." && projectName.IndexOfAny(new char[] { '\\', '/' }) < 0;
    }

    /// <summary>
    /// Shows the import warning once after a failed import and resets the static flag for the next
    /// import.
    /// </summary>
    public void ImportFinished()
    {
        if (errorWhileImportingFiles)
        {
            localGallery.importWarningScreen.SetActive(true);
        }
        errorWhileImportingFiles = false;
    }

    /// <summary>
    /// Writes one summary line per export, as an error with all collected messages attached when
    /// anything failed.
    /// </summary>
    static void PrintLogExportsDrariTec(string exportFunction, int numExportedImages, int numExportedAudioFiles, int csvErrors, string errorString, string zipMessageString)
    {
        string resultMessageString = exportFunction
            + ". Exported " + numExportedImages.ToString() + " media files, " + numExportedAudioFiles.ToString()
            + " audio files with numErrors: " + csvErrors.ToString() + ". " + zipMessageString;

        if (csvErrors > 0)
            UnityEngine.Debug.LogError(resultMessageString + "\n" + errorString.TrimEnd());
        else
            UnityEngine.Debug.Log(resultMessageString);
    }

    /// <summary>
    /// Opens the async save dialog whose result names the export folder;
    /// OnExportProjectToPCCompleted does the actual work. The guard flag prevents a second dialog
    /// and a second event subscription.
    /// </summary>
    public void ExportProjectToPC()
    {
        if (isExportFileDialogOpen)
            return;

        justExportedAProject = true;
        FileBrowser.Instance.OnSaveFileComplete += OnExportProjectToPCCompleted;
        isExportFileDialogOpen = true;
        FileBrowser.Instance.SaveFileAsync("Save file", "", "MyGallery", new string[] { EXTENSION });
        StartCoroutine(ResetJustExportedAProject());
    }

    /// <summary>
    /// Marks unsaved changes unless they come from opening or exporting. Either MenuHandler
    /// reported a change during opening, or the timeline has items while neither the open flag nor
    /// the export flag is set. It then adds "*" to the window caption and the title.
    /// </summary>
    public void SetUnsavedChangesTrue()
    {
        bool changesExist = MenuHandler.somethingChangeDuringOpeningProject
            || (timelineContent.transform.childCount > 0 && !justOpenedAProject && !justExportedAProject);
        if (!changesExist)
            return;

        unsavedChangesExist = true;
        SetWindowText(myPtr, "*" + productTitle);

        if (String.IsNullOrEmpty(projectFileNameAndPath))
            titleTextMesh.text = "Untitled.immerGallery*";
        else
            titleTextMesh.text = GetProjectNameWithoutExtension(projectFileNameAndPath) + ".immerGallery*";
    }

    /// <summary>
    /// Builds the File menu text, one entry per line, and records in savingDotsAreOn which save
    /// entry it used.
    /// </summary>
    string GetFileMenu(bool hasSavingDots)
    {
        string fileMenu = "";
        fileMenu += "New project...\t\tCtrl+N,Icons/New_16x16,split\n";
        fileMenu += "Open project...\t\tCtrl+O,Icons/Open_20x20\n";
        fileMenu += "Open last project,split\n";
        if (hasSavingDots)
        {
            fileMenu += "Save project...\t\tCtrl+S,Icons/icon_disk\n";
            savingDotsAreOn = true;
        }
        else
        {
            fileMenu += "Save project \t\tCtrl+S,Icons/icon_disk\n";
            savingDotsAreOn = false;
        }
        fileMenu += "Save project as...,Icons/icon_disk,split\n";
        fileMenu += "Import media...,,Icons/upload\n";
        fileMenu += "Import media after selection...,,Icons/upload,split\n";
        fileMenu += "Close project,split\n";
        fileMenu += "Exit";
        return fileMenu;
    }

    /// <summary>
    /// Decides, for each export, whether audio subfolders are needed, and sets
    /// backgroundAudioFolder and voiceOverFolder, which GetAudioFilePath copies into. Only
    /// interactable items whose audio is set, is not "empty" and is not a built-in resource count,
    /// since resource audio is never copied.
    /// </summary>
    public void CreateAudioFolderPaths(string outputFolder)
    {
        hasBackgroundAudio = false;
        hasVoiceOverAudio = false;
        backgroundAudioFolder = String.Empty;
        voiceOverFolder = String.Empty;

        for (int i = 0; i < timelineContent.transform.childCount; i++)
        {
            GameObject thumb = timelineContent.transform.GetChild(i).gameObject;
            var isInteractable = selectionManager.isThumbInteractable(thumb);
            ImageDrariTec ibc = thumb.GetComponent<ImageDrariTec>();
            if (isInteractable && ibc)
            {
                if (!String.IsNullOrEmpty(ibc.audioBackgroundFile)
                    && !ibc.audioBackgroundFile.Equals("empty") && !FileHelper.isResourceFile(ibc.audioBackgroundFile))
                {
                    UnityEngine.Debug.Log("BackgroundClip was not empty, file is: " + ibc.audioBackgroundFile);
                    hasBackgroundAudio = true;
                }
                if (!String.IsNullOrEmpty(ibc.audioVoiceOverFile)
                    && !ibc.audioVoiceOverFile.Equals("empty") && !FileHelper.isResourceFile(ibc.audioVoiceOverFile))
                {
                    UnityEngine.Debug.Log("BackgroundClip was not empty, file is: " + ibc.audioVoiceOverFile);
                    hasVoiceOverAudio = true;
                }
            }
        }

        if (hasBackgroundAudio)
        {
            backgroundAudioFolder = outputFolder + "/backgroundAudio";
            if (!FileHelper.createFolderIfItDoesNotExist(backgroundAudioFolder))
                UnityEngine.Debug.Log("ExportToProjectFolder: was not able to create the background audio folder: " + backgroundAudioFolder);
        }

        if (hasVoiceOverAudio)
        {
            voiceOverFolder = outputFolder + "/voiceOver";
            if (!FileHelper.createFolderIfItDoesNotExist(voiceOverFolder))
                UnityEngine.Debug.Log("ExportToProjectFolder: was not able to create the voiceover folder: " + voiceOverFolder);
        }
    }

    /// <summary>
    /// Only signals the token. The worker kills ADB on its next 100 ms poll, and the coroutine then
    /// reports the cancellation and cleans up.
    /// </summary>
    public void CancelQuestExport()
    {
        if (!IsQuestExportRunning || questExportCancellationTokenSource == null || questExportCancellationTokenSource.IsCancellationRequested)
            return;

        UnityEngine.Debug.Log("Cancelling the active Meta Quest export.");
        questExportCancellationTokenSource.Cancel();
    }

    /// <summary>
    /// Compares every pair of interactable items by display name. That name is the item name,
    /// trimmed, plus the media extension, or the media file name when no item name is set; the
    /// comparison ignores case. Items named "Beach" and "beach " with .jpg media give "Beach.jpg"
    /// and "beach.jpg" and return true. The cost is about n²/2 comparisons.
    /// </summary>
    public bool CheckForDuplicateNames()
    {
        for (int i = 0; i < timelineContent.transform.childCount; i++)
        {
            GameObject thumb = timelineContent.transform.GetChild(i).gameObject;
            if (!selectionManager.isThumbInteractable(thumb))
                continue;

            ImageDrariTec ibc = thumb.GetComponent<ImageDrariTec>();
            if (!ibc)
                continue;

            string itemName;
            if (ibc.imageName == string.Empty)
            {
                try
                {
                    itemName = Path.GetFileName(ibc.imageURL);
                }
                catch (Exception exception)
                {
                    UnityEngine.Debug.Log("CheckForDuplicateNames. exception: " + exception.Message);
                    continue;
                }
            }
            else
            {
                itemName = ibc.imageName.TrimEnd() + Path.GetExtension(ibc.imageURL);
            }
            itemName = itemName.TrimEnd();

            for (int j = i + 1; j < timelineContent.transform.childCount; j++)
            {
                GameObject otherThumb = timelineContent.transform.GetChild(j).gameObject;
                if (!selectionManager.isThumbInteractable(otherThumb))
                    continue;

                ImageDrariTec otherIbc = otherThumb.GetComponent<ImageDrariTec>();
                if (!otherIbc)
                    continue;

                string otherItemName;
                if (otherIbc.imageName == string.Empty)
                {
                    try
                    {
                        otherItemName = Path.GetFileName(otherIbc.imageURL);
                    }
                    catch (Exception exception)
                    {
                        UnityEngine.Debug.Log("CheckForDuplicateNames exception: " + exception.Message);
                        continue;
                    }
                }
                else
                {
                    otherItemName = otherIbc.imageName.TrimEnd() + Path.GetExtension(otherIbc.imageURL);
                }
                otherItemName = otherItemName.TrimEnd();

                if (String.Equals(itemName, otherItemName, StringComparison.OrdinalIgnoreCase))
                {
                    UnityEngine.Debug.Log("string1 was " + itemName + ", and string2 was " + otherItemName + ", i was " + i.ToString() + ", j was " + j.ToString());
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Quits without saving; the hook is removed first so that WantsToQuit does not block this
    /// quit.
    /// </summary>
    public void CloseWithoutSaving()
    {
        Application.wantsToQuit -= WantsToQuit;
        saveBeforeClosingDialogue.SetActive(false);
        UnityEngine.Application.Quit();
    }

    public void RequestCloseProject()
    {
        if (unsavedChangesExist)
        {
            UnityEngine.Debug.Log("saveBeforNewProjectDialogue set true");
            saveBeforeClosingProjectDialogue.SetActive(true);
        }
        else
        {
            CloseProject();
        }
    }

    /// <summary>
    /// Builds the export file name from the item name or the media base name, with the numeric
    /// prefix trimmed when that toggle is on, plus the media extension. The name is numbered when
    /// renaming is on or duplicates exist, then made unique within usedNames. Media "01_beach.jpg"
    /// with no item name, trimming on and renaming off gives "beach.jpg"; a later clash gives
    /// "beach (2).jpg".
    /// </summary>
    string GetUniqueExportFileName(ImageDrariTec ibc, int imageIndex, int imageCount, bool forceRenaming, HashSet<string> usedNames)
    {
        string originalFileName = Path.GetFileName(ibc.imageURL);
        string extension = Path.GetExtension(originalFileName);
        string imageName = !String.IsNullOrEmpty(ibc.imageName) ? ibc.imageName : Path.GetFileNameWithoutExtension(originalFileName);

        if (trimOriginalPrefixToggle.isOn)
            imageName = RemoveExportPrefix(imageName);

        if (String.IsNullOrEmpty(imageName))
            imageName = GetQuestImageName(string.Empty, imageIndex, imageCount);

        string exportName = imageName + extension;

        if (renameToggle.isOn || forceRenaming)
            exportName = GetQuestImageName(exportName, imageIndex, imageCount);

        // HashSet.Add returns false for a name already taken, ignoring case, so the first holder
        // keeps the plain name.
        if (usedNames.Add(exportName))
            return exportName;

        string exportBaseName = Path.GetFileNameWithoutExtension(exportName);
        string exportExtension = Path.GetExtension(exportName);
        int conflictCount = 2;
        string uniqueExportName;

        do
        {
            uniqueExportName = exportBaseName + " (" + conflictCount + ")" + exportExtension;
            conflictCount = conflictCount + 1;
        }
        while (!usedNames.Add(uniqueExportName));

        return uniqueExportName;
    }

    /// <summary>
    /// Clears the export flag one frame later, after any changes the export raised in the same
    /// frame have been ignored.
    /// </summary>
    IEnumerator ResetJustExportedAProject()
    {
        yield return null;
        justExportedAProject = false;
    }

    /// <summary>
    /// Records the audio copied during one export, with one instance per audio type. It maps each
    /// source full path to its stored relative path, and each export file name to its source path,
    /// both case-insensitively.
    /// </summary>
    private sealed class ExportFileMap
    {
        public readonly Dictionary<string, string> sourceToExportName = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> exportNameToSource = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Outcome of one ADB run. ExitCode starts at -1, so a process that never exited cannot look
    /// successful.
    /// </summary>
    public sealed class AdbCommandResult
    {
        public bool ProcessStarted { get; set; }
        public bool WasCancelled { get; set; }
        public bool TimedOut { get; set; }
        public int ExitCode { get; set; } = -1;
        public string Output { get; set; } = string.Empty;
        public string ErrorOutput { get; set; } = string.Empty;
        public string FailureMessage { get; set; } = string.Empty;

        /// <summary>
        /// True only for a process that started, was neither cancelled nor timed out, exited with
        /// 0, and recorded no failure message.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return ProcessStarted && !WasCancelled && !TimedOut && ExitCode == 0 && string.IsNullOrEmpty(FailureMessage);
            }
        }

        public override string ToString()
        {
            return "Started: " + ProcessStarted + "\nCancelled: " + WasCancelled + "\nTimed out: " + TimedOut
                + "\nExit code: " + ExitCode + "\nOutput: " + Output + "\nError: " + ErrorOutput + "\nFailure: " + FailureMessage;
        }
    }

    /// <summary>
    /// Counts returned by ExportToFolder, which BuildQuestExportResult uses for its message.
    /// </summary>
    private sealed class ExportResult
    {
        public int ExportedMediaCount { get; set; }
        public int ExportedAudioCount { get; set; }
        public int ErrorCount { get; set; }
    }
}
