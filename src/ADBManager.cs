/*
 * Validates a user-supplied path to adb.exe and, while the export window is open, repeatedly asks
 * ADB for connected devices to drive a status indicator and the Quest export button. Start, text
 * edits and the file-browser dialog all go through ValidateAdbPath, which records the result in
 * adbExists and pathToAdb via SetAdbFound. SetExportWindowOpen starts a coroutine that runs
 * "devices -l" through ProjectManager.ExecuteAdbCommandAsync, waits on the task frame by frame,
 * records questFound and refreshes the UI. Closing the window or destroying the object clears the
 * active flag and cancels the pending ADB call, which lets the loop exit.
 */
using System;
using TMPro;
using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public  class ADBManager : MonoBehaviour
{
    // references to gameObjects
    public  GameObject adbDialogue;
    public  GameObject adbFound;
    public  GameObject adbNotFound;
    public  TextMeshProUGUI adbInfoText;
    public  GameObject connectedPointGreen;
    public  GameObject connectedPointRed;
    public  Button vrExportButton;
    public  TMP_InputField pathInputField;

    /// <summary>
    /// Static, so other code can read it without an instance; it holds the validated input text, or
    /// an empty string whenever validation fails.
    /// </summary>
    public static string pathToAdb = "";

    private const string DefaultAdbFolderAnchorPath = @"C:\Program Files (x86)\Minimal ADB and Fastboot\adb.exe";

    // Quest connection status
    public TextMeshProUGUI connectedDeviceText;

    private static bool adbExists = false;
    private static bool questFound = false;
    /// <summary>
    /// Passed as the timeout of each "devices -l" call; the pause between checks is the seconds
    /// argument of DeviceCheckRoutine.
    /// </summary>
    private const int DeviceCheckIntervalSeconds = 10;

    /// <summary>
    /// Non-null while a DeviceCheckRoutine is running, which stops SetExportWindowOpen from
    /// starting a second one.
    /// </summary>
    private Coroutine deviceCheckCoroutine;

    /// <summary>
    /// Created fresh for each ADB call and disposed and nulled once that call finishes, so it is
    /// non-null only while a call is in flight.
    /// </summary>
    private System.Threading.CancellationTokenSource deviceCheckCancellation;
    private bool isDeviceCheckActive = false;

    private ProjectManager projectManager;
    private bool debugLogging = false;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        projectManager = UnityEngine.Object.FindFirstObjectByType<ProjectManager>();
        // Every edit re-runs validation, so typing or pasting a valid path updates the found state
        // immediately.
        pathInputField.onValueChanged.AddListener(ModifyPath);
        ValidateAdbPath();
    }


    // opens the dialog to enter the path to the adb.exe
    public void OpenADBDialogue()
    {
        adbDialogue.SetActive(true);
        ValidateAdbPath();
    }

    public void CloseADBDialogue()
    {
        adbDialogue.SetActive(false);
    }

    // triggered from the dialogue to open the file explorer and select the adb.exe
    public void OpenAdbSearchField()
    {
        pathInputField.text = Crosstales.FB.FileBrowser.Instance.OpenSingleFile("Search adb.exe file",DefaultAdbFolderAnchorPath,
            "adb.exe", "exe");
        ValidateAdbPath();
    }

    // handle path code
    private void ModifyPath(string _) => ValidateAdbPath();

    private void ValidateAdbPath()
    {
        // Surrounding whitespace is ignored, so " C:\adb\adb.exe " validates as "C:\adb\adb.exe".
        string potentialPath = pathInputField.text.Trim();

        try
        {
            if (FileHelper.Exists(potentialPath))
            {
                string fileName = string.Empty;

                try
                {
                    fileName = System.IO.Path.GetFileName(potentialPath);
                }
                catch (Exception ex)
                {
                    if (debugLogging)
                    {
                        Debug.Log("Error thrown in ADBManager for pathInputField.text: " + ex.Message);
                    }

                    return;
                }

                // Only a file named adb.exe counts, compared case-insensitively (ADB.EXE passes);
                // an existing file with any other name falls through to the not-found result.
                if (fileName.Equals("adb.exe", StringComparison.OrdinalIgnoreCase))
                {
                    if (pathInputField.text != potentialPath)
                    {
                        // Writing the trimmed path without notification avoids re-entering
                        // ModifyPath, and it makes SetAdbFound store the trimmed text in
                        // pathToAdb.
                        pathInputField.SetTextWithoutNotify(potentialPath);
                    }
                    SetAdbFound(true);
                    return;
                }
            }
            else
            {
                if (debugLogging)
                {
                    Debug.Log("File pathInputField.text doesn't exist: " + potentialPath);
                }
            }
        }
        catch (System.UnauthorizedAccessException)
        {
            if (debugLogging)
            {
                Debug.LogError("Access denied. The application does not have permission to access this file.");
            }
        }
        catch (Exception ex)
        {
            if (debugLogging)
            {
                Debug.LogError("An error occurred: " + ex.Message);
            }
        }

        // Reached for a missing file, a wrong file name, or an exception caught by the outer
        // handlers.
        SetAdbFound(found: false);
    }

    // only set variable for adb.exe
    private void SetAdbFound(bool found)
    {
        adbFound.SetActive(found);
        adbNotFound.SetActive(!found);
        adbInfoText.text = found ? "adb.exe can now be used for direct exports to Meta Quest." : "Please provide the path to your adb.exe in order to use the direct export to Meta Quest.";
        adbExists = found;
        // adb was found
        if (found)
        {
            pathToAdb = pathInputField.text;
            // The accepted path is persisted in PlayerPrefs under the key "adbPath".
            PlayerPrefs.SetString("adbPath", pathToAdb);
        }
        else pathToAdb = "";
    }

    public void SetExportWindowOpen(bool isOpen)
    {
        isDeviceCheckActive = isOpen;
        if (isOpen)
        {
            if (deviceCheckCoroutine == null)
            {
                // The first device check runs at once; the argument of 1 second is only the pause
                // between checks. If a routine is already running, setting the flag keeps it
                // going.
                deviceCheckCoroutine = StartCoroutine(DeviceCheckRoutine(1f));
            }
        }
        else
        {
            // Only cancels an in-flight device query; the coroutine itself stops when it next sees
            // isDeviceCheckActive as false.
            deviceCheckCancellation?.Cancel();
            projectManager?.CancelQuestExport();
        }
    }

    private System.Collections.IEnumerator DeviceCheckRoutine(float seconds)
    {
        while (isDeviceCheckActive)
        {
            // While an export runs no ADB query is issued; the status panel simply shows the
            // exporting state.
            if (projectManager != null && projectManager.IsQuestExportRunning)
            {
                UpdateConnectionStatus();
                yield return new WaitForSeconds(seconds);
                continue;
            }

            // Launch the ADB check but let it be cancellable
            deviceCheckCancellation = new CancellationTokenSource();
            Task<ProjectManager.AdbCommandResult> task = ProjectManager.ExecuteAdbCommandAsync("devices -l", TimeSpan.FromSeconds(DeviceCheckIntervalSeconds), deviceCheckCancellation.Token);

            // Wait for completion without blocking the main thread
            while (!task.IsCompleted)
            {
                // Checked every frame, so closing the window during a query cancels it within one
                // frame; the IsCancellationRequested test keeps Cancel from being called again.
                if (!isDeviceCheckActive && !deviceCheckCancellation.IsCancellationRequested)
                {
                    deviceCheckCancellation.Cancel();
                }
                yield return null;
            }

            if (task.Status == TaskStatus.RanToCompletion)
            {
                HandleDeviceCheckResult(task.Result);
            }
            else
            {
                // A faulted or cancelled query is treated as no device connected.
                questFound = false;
                if (debugLogging && task.Exception != null)
                    Debug.LogWarning("ADB device check failed: " + task.Exception.GetBaseException().Message);
            }

            // Nulling after disposal lets the null checks in SetExportWindowOpen and OnDestroy
            // skip a source that is no longer valid.
            deviceCheckCancellation.Dispose();
            deviceCheckCancellation = null;

            // When the window was closed mid-query, the loop exits without refreshing the UI or
            // waiting.
            if (!isDeviceCheckActive) break;

            UpdateConnectionStatus();
            yield return new WaitForSeconds(seconds);
        }

        // clean up handle
        deviceCheckCoroutine = null;
    }

    private void OnDestroy()
    {
        isDeviceCheckActive = false;
        if (deviceCheckCancellation != null && !deviceCheckCancellation.IsCancellationRequested)
            deviceCheckCancellation.Cancel();
    }

    private void HandleDeviceCheckResult(ProjectManager.AdbCommandResult result)
    {
        string combinedOutput = result.Output + "\n" + result.ErrorOutput;
        // Detection is a case-insensitive substring match on "Quest" in either output stream,
        // counted only when the command succeeded; for example, a device line containing
        // "model:Quest_3" matches.
        questFound = result.Succeeded && combinedOutput.Contains("Quest", StringComparison.OrdinalIgnoreCase);
        if (debugLogging)
        {
            Debug.Log(questFound ? "Device is connected." : "No device connected.");
            if (!result.Succeeded)
            {
                string prefix = "ADB device check result:\n";
                ProjectManager.AdbCommandResult checkResult = result;
                Debug.LogWarning(prefix + ((checkResult != null) ? checkResult.ToString() : null));
            }
        }
    }
    private void UpdateConnectionStatus()
    {
        // States are checked in order of priority: a running export, then a detected device with
        // or without a valid adb.exe, then no device.
        if (projectManager != null && projectManager.IsQuestExportRunning)
        {
            connectedPointRed.SetActive(false);
            connectedPointGreen.SetActive(true);
            vrExportButton.interactable = false;
            connectedDeviceText.text = "Exporting to Meta Quest...";
        }
        else if (questFound)
        {
            if (adbExists)
            {
                connectedPointRed.SetActive(false);
                connectedPointGreen.SetActive(true);
                // The export button is enabled only here: a Quest was detected, adb.exe was
                // validated and no export is running.
                vrExportButton.interactable = true;
                connectedDeviceText.text = "Meta Quest connected";
            }
            else
            {
                connectedPointRed.SetActive(true);
                connectedPointGreen.SetActive(false);
                vrExportButton.interactable = false;
                connectedDeviceText.text = "Meta Quest connected, but no adb.exe found (check in \"Tools -> ADB\")";
            }
        }
        else
        {
            connectedPointRed.SetActive(true);
            connectedPointGreen.SetActive(false);
            vrExportButton.interactable = false;
            if (adbExists)
            {
                connectedDeviceText.text = "Meta Quest not connected";
            }
            else
            {
                connectedDeviceText.text = "adb.exe required to connect to Meta Quest (check in \"Tools -> ADB\")";
            }
        }
    }
}
