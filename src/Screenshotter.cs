/*
 * Gathers a session log and the user's feedback form into one text report and posts it to a web
 * endpoint. Start fetches the log builder from the DebugLogToScreen component. sendEmail, wired to
 * the UI, enforces a cooldown, checks connectivity and the email field, prepends the
 * BuildLogHeader text, and starts UploadLogCoroutine. The upload callback plays a sound and tells
 * the SupportEmailChecker on the same GameObject to show a sent notice or restore its form. Salad
 * is a standalone character-shift helper that nothing here calls.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;

/// <summary>
/// Screenshotter collects the log of the VR session.
/// It also handles user input for submitting bug reports to a web endpoint.
/// </summary>
public class Screenshotter : MonoBehaviour
{
    private bool isRecordingGif = false;
    #region Public Variables
    public GallerySubmitter gallerySubmitter;
    /// <summary> Play when the log upload succeeded</summary>
    public GameObject soundLogSent;
    /// <summary>Play when the log upload failed or no internet is available</summary>
    public GameObject soundDenied;
    /// <summary>LogText stored here</summary>
    public GameObject debugTextGameObject;
    // dynamic longer string content
    public StringBuilder fullLog;
    #endregion Public Variables

    /// <summary>
    /// Seconds that must pass between accepted sends, measured in real time so pausing or time
    /// scaling does not affect it.
    /// </summary>
    private const float MinSendEmailDuration = 60f;
    #region UI

    public TMP_InputField inputFieldEmail;
    public TMP_InputField inputFieldName;
    public TMP_InputField inputFieldMessage;
    public TMP_Dropdown dropdownSubject;
          
    public GameObject emailErrorMessage;     // activate when "@" is missing

    #endregion UI

    #region Private Variables
    private int textureWidth = -1;
    private int textureHeight = -1;
    /// <summary>
    /// Starts far in the past so the first send passes the cooldown: at startup the difference is
    /// at least 1000 seconds, well over 60.
    /// </summary>
    private double lastSentDouble = -1000;

    string uploadEndpoint = "https://upload.example/upload_log.php";
    string uploadToken = "YOUR_SECRET_TOKEN";
    #endregion Private Variables

    /// <summary>
    /// Builds the plain-text report header: application identity, local and UTC time in the same
    /// format, data paths, then the trimmed contents of the three input fields.
    /// </summary>
    private string BuildLogHeader()
    {
        string startScreenshot = "Company: " + UnityEngine.Application.companyName;

        startScreenshot += "\nProduct: " + Application.productName + "\n";
        startScreenshot += "Version: " + Application.version + " " + 12.ToString() + " 2026-08-16\n\n";
        startScreenshot += "Date local: " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n";
        startScreenshot += "Date  UTC: " + System.TimeZoneInfo.ConvertTimeToUtc(System.DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss") + "\n";
        startScreenshot += "Application.dataPath: " + Application.dataPath + "\n";
        startScreenshot += "Application.persistentDataPath: " + Application.persistentDataPath + "\n\n";
        startScreenshot += "EMAIL ==============================" + "\n";
        startScreenshot += "Sender name" + ": " + inputFieldName.text.Trim() + "\n";
        startScreenshot += "Sender email address" + ": " + inputFieldEmail.text.Trim() + "\n";
        startScreenshot += "Message" + ": " + inputFieldMessage.text.Trim() + "\n";
        return startScreenshot;
    }

    /// <summary>Upload the log together with the user's message</summary>
    public void sendEmail()
    {
        double delaySeconds = Time.realtimeSinceStartupAsDouble - lastSentDouble;

        // While the email error is shown, the cooldown is skipped, because the failed validation
        // below already stamped lastSentDouble; without this, a corrected address would wait a
        // full minute.
        if (emailErrorMessage.activeSelf)
        {
            delaySeconds = MinSendEmailDuration;
        }

        if (delaySeconds < MinSendEmailDuration)
        {
            return;
        }

        Crosstales.OnlineCheck.OnlineCheck.Instance.Refresh(false);
        if (!Crosstales.OnlineCheck.OnlineCheck.Instance.isInternetAvailable)
        {
            PlayDeniedSound();
            return;
        }

        // Stamped before validation, so any attempt that gets past the connectivity check starts
        // the cooldown.
        lastSentDouble = Time.realtimeSinceStartupAsDouble;

        if (!gallerySubmitter.IsValidEmail(inputFieldEmail.text))
        {
            emailErrorMessage.SetActive(true); // show error about missing "@"
            return;
        }

        emailErrorMessage.SetActive(false);
        string subject = dropdownSubject.options[dropdownSubject.value].text;
        string startScreenshot = BuildLogHeader() + "\n" + fullLog.ToString();

        SupportEmailChecker supportEmailChecker = GetComponent<SupportEmailChecker>();
        // Marks the checker busy before the upload starts; the callback below ends that state in
        // either outcome.
        supportEmailChecker.SetSubmissionInProgress();

        StartCoroutine(
            UploadLogCoroutine(
                startScreenshot,
                subject,
                success =>
                {
                    if (success)
                    {
                        if (soundLogSent)
                        {
                            soundLogSent.GetComponent<AudioSource>().Play();
                        }

                        StartCoroutine(supportEmailChecker.showMessageSentNotification(30));
                    }
                    else
                    {
                        supportEmailChecker.RestoreAfterFailedSubmission();
                        PlayDeniedSound();
                    }
                }
            )
        );
    }

    private void PlayDeniedSound()
    {
        if (soundDenied)
        {
            soundDenied.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Posts message and subject as form fields, with the escaped token in the query string, and
    /// reports true only for a Success result; the request is disposed after the callback runs.
    /// </summary>
    public IEnumerator UploadLogCoroutine(string message, string subject, Action<bool> onComplete = null)
    {
        UnityEngine.Debug.Log("UploadLogCoroutine called with subject: " + subject);

        WWWForm form = new WWWForm();
        form.AddField("message", message);
        form.AddField("subject", subject);

        string url = uploadEndpoint + "?token=" + UnityWebRequest.EscapeURL(uploadToken);

        using (UnityWebRequest request = UnityWebRequest.Post(url, form))
        {
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                UnityEngine.Debug.LogError("Log upload failed: " + request.error);
                onComplete?.Invoke(false);
            }
            else
            {
                UnityEngine.Debug.Log("Log uploaded!");
                onComplete?.Invoke(true);
            }
        }
    }

    /// <summary>
    /// Shifts every UTF-16 code unit by shiftOrUnshift modulo 65536, so calling again with the
    /// negated amount restores the input. Adding 65536 keeps the sum non-negative for any allowed
    /// negative shift: 'A' (65) with -3 gives (65 - 3 + 65536) % 65536 = 62, which is '&gt;'.
    /// </summary>
    public static string Salad(string inputString, int shiftOrUnshift)
    {
        if (inputString == null)
        {
            throw new ArgumentException("Must not be null.", "inputString");
        }
        if (shiftOrUnshift == 0)
        {
            throw new ArgumentException("Must not be zero.", "shiftOrUnshift");
        }
        // Limits the shift to less than one full cycle either way, which the added 65536 in the
        // loop relies on.
        if (shiftOrUnshift <= -65536 || shiftOrUnshift >= 65536)
        {
            throw new ArgumentException("Out of range.", "shiftOrUnshift");
        }

        char[] shifted = new char[inputString.Length];
        for (int i = 0; i < inputString.Length; i++)
        {
            shifted[i] = Convert.ToChar((Convert.ToInt32(inputString[i]) + shiftOrUnshift + 65536) % 65536);
        }
        return new string(shifted);
    }

    void Start()
    {
        // sendEmail calls fullLog.ToString(), so this must run before the first send.
        fullLog = debugTextGameObject.GetComponent<DebugLogToScreen>().fullLog;
    }
}
