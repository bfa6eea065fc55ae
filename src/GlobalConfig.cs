/*
 * Keeps user settings in Unity PlayerPrefs and mirrors saved details into the UI input fields.
 * Each toggle setter writes 1 or 0 under its own key. On Start, saved strings fill the fields, the
 * trimmed name and email become a baseline, and only then are change listeners attached. Later
 * edits to those two fields are written back whenever their trimmed text differs; author and adb
 * path are only read here.
 */
using System;

using System.Text;


using UnityEngine;

using TMPro;

using UnityEngine.UI;



public class GlobalConfig : MonoBehaviour
{
    public TMP_InputField nameInputField;
    public TMP_InputField sendGalleryNameInputField;
    public TMP_InputField emailInputField;
    public TMP_InputField sendGalleryEmailInputField;
    public TMP_InputField sendGalleryAuthorInputField;
    public TMP_InputField adbInputPath;

    /// <summary>
    /// The last trimmed name and email that were loaded or saved; an edit that matches these causes
    /// no write.
    /// </summary>
    string lastName = string.Empty;
    string lastEmail = string.Empty;

    public void setIncludeZipFiles(bool toggle)
    {
        PlayerPrefs.SetInt("IncludeZipFiles", toggle ? 1 : 0);
    }

    public void setRenameImagePref(bool toggle)
    {
        PlayerPrefs.SetInt("RenameImages", toggle ? 1 : 0);
    }

    public void setOpenSendGalleryDialogue(bool toggle)
    {
        PlayerPrefs.SetInt("OpenSendGalleryDialogue", toggle ? 1 : 0);
    }

    public void setHidePrefixPref(bool toggle)
    {
        PlayerPrefs.SetInt("HidePrefix", toggle ? 1 : 0);
    }

    public void setTrimOriginalPrefix(bool toggle)
    {
        PlayerPrefs.SetInt("TrimOriginalPrefix", toggle ? 1 : 0);
    }

    public void setDelPrevExports(bool toggle)
    {
        PlayerPrefs.SetInt("DeletePreviousExports", toggle ? 1 : 0);
    }

    public void setOpenFolderToggle(bool toggle)
    {
        PlayerPrefs.SetInt("OpenFolderAfterExport", toggle ? 1 : 0);
    }

    public void setExportZipOnlyForDropbox(bool toggle)
    {
        PlayerPrefs.SetInt("OnlyExportZipToDropbox", toggle ? 1 : 0);
    }

    void Start()
    {
        // Listeners are attached only after this, so filling the fields from PlayerPrefs does not
        // write the same values straight back.
        loadFromPlayerPrefs();

        storeEmailAndName();
        
        nameInputField.onValueChanged.AddListener(delegate { NameValueChangedCheck(nameInputField.text); });
        emailInputField.onValueChanged.AddListener(delegate { EmailValueChangedCheck(emailInputField.text); });
    }

    void loadFromPlayerPrefs()
    {
        // "empty" is the default that means nothing is saved, so a stored string that is literally
        // "empty" is also skipped.
        if (PlayerPrefs.GetString("email", "empty") != "empty")
        {
            emailInputField.text = PlayerPrefs.GetString("email");
            sendGalleryEmailInputField.text = PlayerPrefs.GetString("email");
        }
        if (PlayerPrefs.GetString("name", "empty") != "empty")
        {
            nameInputField.text = PlayerPrefs.GetString("name");
            sendGalleryNameInputField.text = PlayerPrefs.GetString("name");
            // Author defaults to the name, but a saved "author" below overrides it because it is
            // applied afterward.
            sendGalleryAuthorInputField.text = PlayerPrefs.GetString("name");
        }
        if (PlayerPrefs.GetString("author", "empty") != "empty")
        {
            sendGalleryAuthorInputField.text = PlayerPrefs.GetString("author");
        }
        if (PlayerPrefs.GetString("adbPath", "empty") != "empty")
        {
            adbInputPath.text = PlayerPrefs.GetString("adbPath");
        }
    }

    void storeEmailAndName()
    {
        lastName = nameInputField.text.Trim();
        lastEmail = emailInputField.text.Trim();
    }

    /// <summary>
    /// Compares trimmed text, so typing "Ann " after "Ann" writes nothing, while "Anna" stores
    /// "Anna".
    /// </summary>
    void NameValueChangedCheck(string arg0)
    {
        string trimmedText = arg0.Trim();
        if (!trimmedText.Equals(lastName))
        {
            lastName = trimmedText;
            PlayerPrefs.SetString("name", lastName);
        }
    }

    void EmailValueChangedCheck(string arg0)
    {
        string trimmedText = arg0.Trim();
        if (!trimmedText.Equals(lastEmail))
        {
            lastEmail = trimmedText;
            PlayerPrefs.SetString("email", lastEmail);
        }
    }
}
