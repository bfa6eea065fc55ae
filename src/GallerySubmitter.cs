/*
 * Collects gallery submission details from a dialogue's input fields, checks them and sends them
 * as a formatted message through the Screenshotter's log upload coroutine. SendEmail is the entry
 * point. It checks connectivity, clears old messages and validates the fields. It then stores some
 * fields in PlayerPrefs, marks the SupportEmailChecker on the same GameObject as in progress, and
 * starts the upload. The upload callback switches the result messages and hands control back to
 * the SupportEmailChecker. getEmailBody builds the text, rewriting the gallery link through
 * GetDirectDownloadUrl.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using System.Linq;
using UnityEngine.Networking;
using Crosstales.Common.Util;
using Crosstales.OnlineCheck;
using System.Text.RegularExpressions;

public class GallerySubmitter : MonoBehaviour
{
    public GameObject sendGalleryDialogue;

    //modal input fields
    public TMP_InputField senderName;
    public TMP_InputField senderEmail;
    public TMP_InputField galleryAuthor;
    public TMP_InputField galleryTitle;
    public TMP_InputField galleryDescription;
    public TMP_InputField galleryURL;
    public TMP_InputField desiredCaldevelURL;
    public TMP_InputField galleryCopyright;

    //Submission in Progress
    public GameObject incompleteSubmissionMessage;

    //Dropbox Warning
    public GameObject dropboxFolderWarning;

    //Success
    public GameObject successMessage;

    //Error
    public GameObject errorMessage;

    //Terms and Conditions
    public GameObject acceptTermsMessage;

    //Toggle
    public Toggle acceptTermsAndConditions;

    //Screenshotter
    public Screenshotter screenshotter;

    private void Start()
    {
    }


    //email body text
    public string getEmailBody()
    {
        string emailTextMessage = "";

        if (senderName.text != String.Empty)
        {
            emailTextMessage += senderName.text + " would like to submit their gallery for publishing!\n";
        }
        else
        {
            emailTextMessage += "A user of immerGenerator would like to submit their gallery for publishing!\n";
        }

        emailTextMessage +=
            "E-Mail: " + senderEmail.text + "\n " +
            "Gallery Author: " + galleryAuthor.text + "\n " +
            "Gallery Title: " + galleryTitle.text + "\n ";

        if (galleryDescription.text != String.Empty)
        {
            emailTextMessage += "<b>Gallery Description: " + galleryDescription.text + "\n ";
        }

        emailTextMessage += "Gallery URL: " + GetDirectDownloadUrl(galleryURL.text) + "\n ";

        if (desiredCaldevelURL.text != String.Empty)
        {
            // The preferred URL is lowercased; the other fields are copied as typed.
            emailTextMessage += "Preferred caldeVel URL: " + desiredCaldevelURL.text.ToLower() + "\n ";
        }

        if (galleryCopyright.text != String.Empty)
        {
            emailTextMessage += "Music copyright: " + galleryCopyright.text + "\n ";
        }

        emailTextMessage += "Date and time: " + System.DateTime.Now.ToString("yyyy-MM-dd---HH-mm-ss") + "\n ";

        emailTextMessage +=
            "Product: " + Application.productName + " Version: " + Application.version + " " + 12 + " 2026-08-16";

        return emailTextMessage;
    }

    public void SendEmail()
    {
        // Connectivity is refreshed first, and when offline the method returns before clearing
        // messages, so whatever message was visible stays on screen.
        Singleton<Crosstales.OnlineCheck.OnlineCheck>.Instance.Refresh(false);
        if (!Singleton<Crosstales.OnlineCheck.OnlineCheck>.Instance.isInternetAvailable) return;

        SetSubmissionMessagesInactive();

        // The checks stop at the first failure, so each click shows at most one message: missing
        // fields or a malformed email first, then a Dropbox folder link, then unaccepted terms.
        if (senderName.text == string.Empty ||
            senderEmail.text == string.Empty || !IsValidEmail(senderEmail.text) ||
            galleryAuthor.text == string.Empty ||
            galleryURL.text == string.Empty ||
            senderName.text == string.Empty ||
            galleryTitle.text == string.Empty)
        {
            incompleteSubmissionMessage.SetActive(true);
            return;
        }

        // A link counts as a Dropbox folder only when it contains both "/fo/" and "dropbox", in
        // any letter case.
        if (galleryURL.text.Contains("/fo/", StringComparison.OrdinalIgnoreCase) && galleryURL.text.Contains("dropbox", StringComparison.OrdinalIgnoreCase))
        {
            dropboxFolderWarning.SetActive(true);
            return;
        }

        if (acceptTermsAndConditions.isOn == false)
        {
            acceptTermsMessage.SetActive(true);
            return;
        }

        //save player prefs
        PlayerPrefs.SetString("email", senderEmail.text);
        // These preferences are written before the upload starts, so they are kept even if the
        // upload then fails.
        PlayerPrefs.SetString("author", galleryAuthor.text);
        PlayerPrefs.SetString("name", senderName.text);

        string galleryTitleAndDate = "Unnamed gallery submission";
        if (galleryTitle.text != string.Empty)
        {
            galleryTitleAndDate = "Gallery submission " + "\"" + galleryTitle.text + "\"";
        }

        // A SupportEmailChecker must sit on the same GameObject; it is used both here and inside
        // the upload callback.
        SupportEmailChecker supportEmailChecker = this.GetComponent<SupportEmailChecker>();
        supportEmailChecker.SetSubmissionInProgress();

        // The callback receives the upload's success flag. It hides the validation messages and
        // shows exactly one of the success or error messages.
        StartCoroutine(screenshotter.UploadLogCoroutine(getEmailBody(), galleryTitleAndDate, success => {
            incompleteSubmissionMessage.SetActive(false);
            dropboxFolderWarning.SetActive(false);
            successMessage.SetActive(success);
            errorMessage.SetActive(!success);
            // if successful message recieved, run corotuine to check for support-email response, else revert to send mail button
            if (success)
            {
                StartCoroutine(supportEmailChecker.showMessageSentNotification(60));
            }
            else
            {
                supportEmailChecker.RestoreAfterFailedSubmission();
            }
        }));
    }

    public void SetSubmissionMessagesInactive()
    {
        incompleteSubmissionMessage.SetActive(false);
        dropboxFolderWarning.SetActive(false);
        successMessage.SetActive(false);
        errorMessage.SetActive(false);
        acceptTermsMessage.SetActive(false);
    }

    /// <summary>
    /// SendEmail treats a false result as an incomplete submission.
    /// </summary>
    public bool IsValidEmail(string email)
    {
        string pattern = "^[\\w-\\.+]+@([\\w-]+\\.)+[\\w-]{2,}$";
        return Regex.IsMatch(email, pattern);
    }

    private string GetDirectDownloadUrl(string url)
    {
        // Only an exact "&dl=0" suffix is rewritten: cutting four characters keeps the ampersand,
        // so "x?a=1&dl=0" becomes "x?a=1&dl=1", while "x?dl=0" is returned unchanged.
        if (url.EndsWith("&dl=0", StringComparison.OrdinalIgnoreCase))
        {
            return url.Substring(0, url.Length - 4) + "dl=1";
        }
        return url;
    }
}
