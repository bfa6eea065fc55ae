/*
 * Fetches a remote page once at start, cuts a version string from between two fixed text markers,
 * and compares it numerically with Application.version. A failed request, or any exception raised
 * while parsing or comparing, is logged and ends the check. A newer fetched version shows the
 * popup with a message, and a second coroutine hides it later. Either outcome of the comparison
 * leaves the component disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
public class VersionChecker : MonoBehaviour
{
    public TextMeshProUGUI versionText;
    public GameObject newVersionPopUp;
    const string versionUrl = "https://downloads.example/latest.html"; //Your latest version checker file
    void Start()
    {
        StartCoroutine(VersionFetchRoutine());
    }
    IEnumerator VersionFetchRoutine()
    {
        using (UnityWebRequest webreq = UnityWebRequest.Get(versionUrl)) //Getting the version checker file from server
        {
            // Yielding waits for the request to finish before its result is read.
            yield return webreq.SendWebRequest();

            if (webreq.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("Version check request failed: " + webreq.error);
                yield break;   // STOP HERE
            }

            string currentVersion;
            // DisplayVersion runs inside this try, so a non-numeric version segment that makes
            // Convert.ToInt32 throw is logged here instead of escaping the coroutine.
            try
            {
                string responseText = webreq.downloadHandler.text;
                currentVersion = ExtractDownloadVersion(responseText);
                DisplayVersion(currentVersion);
            }
            catch (Exception exception)
            {
                Debug.LogError("Version check response could not be processed: " + exception.Message);
                yield break;
            }
        }
    }
    void DisplayVersion(string availableVersion)
    {
        if (IsVersionGreater(availableVersion, Application.version))
        {
            //If there is new version, then enabling the Pop up
            newVersionPopUp.SetActive(true);
            versionText.text = "There is a new version " + availableVersion + " of immerGenerator available. Your version is: " + Application.version + ". Download it at " + versionUrl;
            StartCoroutine(PopupHideRoutine());
        }
        else
        {
            newVersionPopUp.SetActive(false);
            this.enabled = false;
        }
    }
    /// <summary>
    /// Keeps the popup visible for ten seconds of scaled time before hiding it.
    /// </summary>
    IEnumerator PopupHideRoutine()
    {
        yield return new WaitForSeconds(10);

        newVersionPopUp.SetActive(false);
        this.enabled = false;
    }

    /// <summary>
    /// Returns true only when leftVersion is strictly newer. Segments are compared as integers from
    /// left to right, and a missing trailing segment counts as 0. So "1.10" beats "1.9", while
    /// "1.0" equals "1" and gives false.
    /// </summary>
    bool IsVersionGreater(string leftVersion, string rightVersion)
    {
        string[] these = leftVersion.Split('.');
        string[] those = rightVersion.Split('.');

        for (int i = 0; i < Math.Max(these.Length, those.Length); i++)
        {
            int thisSegment = i < these.Length ? Convert.ToInt32(these[i]) : 0;
            int thatSegment = i < those.Length ? Convert.ToInt32(those[i]) : 0;

            if (thisSegment > thatSegment) return true;
            if (thisSegment < thatSegment) return false;
        }

        return false;
    }
    string ExtractDownloadVersion(string html)
    {
        const string versionMarker = "Download immerGenerator ";
        const string platformMarker = " for Microsoft Windows";

        int versionStartIndex = html.IndexOf(versionMarker, StringComparison.Ordinal);
        if (versionStartIndex < 0)
        {
            throw new FormatException("Download version marker was not found.");
        }

        versionStartIndex += versionMarker.Length;
        int platformStartIndex = html.IndexOf(platformMarker, versionStartIndex, StringComparison.Ordinal);
        // IndexOf with a start index returns -1 when the marker is absent, and -1 is the only
        // possible result below versionStartIndex.
        if (platformStartIndex < versionStartIndex)
        {
            throw new FormatException("Download platform marker was not found.");
        }

        // Takes the trimmed text between the two markers, so "Download immerGenerator 1.2.3 for
        // Microsoft Windows" yields "1.2.3".
        string extractedVersion = html.Substring(versionStartIndex, platformStartIndex - versionStartIndex).Trim();
        if (string.IsNullOrEmpty(extractedVersion))
        {
            throw new FormatException("Download version was empty.");
        }

        return extractedVersion;
    }

}
