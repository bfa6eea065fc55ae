/*
 * Enables the copy and paste buttons for latitude and longitude fields only when
 * ImageSelector.currentlySelected has at least one entry and a valid, non-origin coordinate pair
 * is available: in the fields for copy, on the system clipboard for paste. Button state is
 * refreshed every half second of unscaled time, when the app regains focus, and, for copy only, on
 * every field edit. Paste parses clipboard text as floats and fills one or both fields. Copy
 * writes the fields back to the clipboard as an invariant-culture "lat,lon" string.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GPSPasteManager : MonoBehaviour
{
    [Header("UI Input Fields")]
    public TMP_InputField latitudeInputField;
    public TMP_InputField longitudeInputField;

    [Header("UI Button")]
    public Button copyButton;
    public Button pasteButton;

    private const int MinClipboardLength = 3;
    /// <summary>
    /// Bounds only the button-state check; the paste handler itself caps text at 128 characters.
    /// </summary>
    private const int MaxClipboardLength = 48;
    private const float CheckInterval = 0.5f;
    /// <summary>
    /// Starts at zero, so the first Update runs a check at once.
    /// </summary>
    private float nextCheckTime;

    private void Start()
    {
        latitudeInputField.onValueChanged.AddListener(OnLatitudeChanged);
        longitudeInputField.onValueChanged.AddListener(OnLongitudeChanged);
        UpdateButtonState();
    }

    private void Update()
    {
        // Unscaled time keeps polling going even when Time.timeScale is zero.
        if (Time.unscaledTime >= nextCheckTime)
        {
            nextCheckTime = Time.unscaledTime + CheckInterval;
            UpdateButtonState();
        }
    }

    /// <summary>
    /// The clipboard can change in another application, so regaining focus triggers an immediate
    /// refresh instead of waiting for the next poll.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            UpdateButtonState();
        }
    }

    private void OnLatitudeChanged(string value)
    {
        // Field edits cannot affect the paste condition, so only the copy button is refreshed
        // here.
        UpdateCopyButtonState();
    }

    private void OnLongitudeChanged(string value)
    {
        UpdateCopyButtonState();
    }

    private void UpdateButtonState()
    {
        UpdateCopyButtonState();
        UpdatePasteButtonState();
    }

    private void UpdateCopyButtonState()
    {
        // With nothing selected, copy stays disabled whatever the fields hold.
        if (ImageSelector.currentlySelected.Count < 1)
        {
            copyButton.interactable = false;
            return;
        }

        bool interactable = false;
        string latText = latitudeInputField.text?.Trim();
        string lonText = longitudeInputField.text?.Trim();

        // NumberStyles.Float accepts a sign, decimal point and exponent but no thousands
        // separator, so "1,5" fails to parse.
        if (!string.IsNullOrEmpty(latText) && !string.IsNullOrEmpty(lonText)
            && double.TryParse(latText, NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
            && double.TryParse(lonText, NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
        {
            // Rejects only the exact pair (0, 0); "0" with "12.5" still enables copy.
            if (latitude != 0 || longitude != 0)
            {
                interactable = true;
            }
        }

        copyButton.interactable = interactable;
    }

    private void UpdatePasteButtonState()
    {
        if (ImageSelector.currentlySelected.Count < 1)
        {
            pasteButton.interactable = false;
            return;
        }

        string clipboardContent = GUIUtility.systemCopyBuffer;
        bool interactable = !string.IsNullOrEmpty(clipboardContent)
            && clipboardContent.Length >= MinClipboardLength
            && clipboardContent.Length <= MaxClipboardLength;

        if (interactable)
        {
            // Commas and spaces both split here and empty pieces are dropped, so "48.1, 11.5"
            // (length 10) yields two parts and passes.
            string[] parts = clipboardContent.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude)
                && (latitude != 0 || longitude != 0))
            {
                interactable = true;
            }
            else
            {
                interactable = false;
            }
        }

        pasteButton.interactable = interactable;
    }

    public void OnPasteButtonClicked()
    {
        string pastedText = GUIUtility.systemCopyBuffer;
        if (pastedText.Length > 128)
        {
            Debug.Log("Clipboard text exceeds 128 characters. Truncating to save performance.");
            // The cap is applied before trimming, so surrounding whitespace counts toward the 128
            // characters.
            pastedText = pastedText.Substring(0,128);
        }

        pastedText = pastedText.Trim();
        Debug.Log("Clipboard text: " + pastedText);

        if (string.IsNullOrEmpty(pastedText))
        {
            Debug.Log("Clipboard is empty. Nothing to paste.");
            return;
        }

        // Try to parse the clipboard content into two coordinates separated by ',' or a space
        if (TryParsePairLoose(pastedText, out float latitude, out float longitude, ','))
        {
            Debug.Log("Parsed coordinates from comma-separated string.");
            // Values are parsed as float, so digits beyond float precision are lost when written
            // back.
            latitudeInputField.text = latitude.ToString(CultureInfo.InvariantCulture);
            longitudeInputField.text = longitude.ToString(CultureInfo.InvariantCulture);
        }
        else if (TryParsePairLoose(pastedText, out latitude, out longitude, ' '))
        {
            Debug.Log("Parsed coordinates from space-separated string.");
            latitudeInputField.text = latitude.ToString(CultureInfo.InvariantCulture);
            longitudeInputField.text = longitude.ToString(CultureInfo.InvariantCulture);
        }
        else if (TryParseSingleLoose(pastedText, out latitude))
        {
            // If only one coordinate is present, assign it to the empty field
            Debug.Log("Parsed single coordinate.");
            // A single number fills latitude when it is blank, otherwise longitude when that is
            // blank.
            bool isLatEmpty = string.IsNullOrWhiteSpace(latitudeInputField.text);
            bool isLonEmpty = string.IsNullOrWhiteSpace(longitudeInputField.text);

            if (isLatEmpty)
            {
                latitudeInputField.text = latitude.ToString(CultureInfo.InvariantCulture);
                Debug.Log("Set single coordinate to LatitudeInputField.");
            }
            else if (isLonEmpty)
            {
                longitudeInputField.text = latitude.ToString(CultureInfo.InvariantCulture);
                Debug.Log("Set single coordinate to LongitudeInputField.");
            }
            else
            {
                Debug.Log("Latitude and Longitude fields already have values. Doing nothing.");
            }
        }
        else
        {
            Debug.Log("Input did not adhere to expected GPS format. Doing nothing.");
        }
    }

    public void OnCopyButtonClicked()
    {
        string latText = latitudeInputField.text;
        string lonText = longitudeInputField.text;

        // Neither the selection nor the (0, 0) case is rechecked; copy relies on the button having
        // been enabled by UpdateCopyButtonState.
        if (double.TryParse(latText, NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude) && double.TryParse(lonText, NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
        {
            // The comma-joined form is one that the paste handler's first parse accepts.
            string copyText = string.Format(CultureInfo.InvariantCulture, "{0},{1}", latitude, longitude);
            GUIUtility.systemCopyBuffer = copyText;
            Debug.Log("Copied to clipboard: " + copyText);
        }
        else
        {
            Debug.LogError("Invalid GPS input. Make sure you use '.' as decimal separator.\nLatitude input: '" + latText + "'\nLongitude input: '" + lonText + "'");
        }
    }

    /// <summary>
    /// Empty pieces are kept here, so "1,,2" splits into three parts and is rejected. float.Parse
    /// here uses the invariant culture.
    /// </summary>
    private bool TryParsePairLoose(string text, out float lat, out float lon, char sep)
    {
        // Out parameters must be assigned before the early return.
        lat = 0;
        lon = 0;
        string[] parts = text.Split(sep);
        if (parts.Length != 2) return false;
        try
        {
            float la = float.Parse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            float lo = float.Parse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            lat = la;
            lon = lo;
            return true;
        }
        catch
        {
            // Any exception from either parse yields false, leaving both outputs at zero.
            return false;
        }
    }

    /// <summary>
    /// Parses the whole trimmed text as one number, so "12.5" succeeds but "12.5 x" does not.
    /// </summary>
    private bool TryParseSingleLoose(string text, out float lat)
    {
        lat = 0;
        try
        {
            lat = float.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
