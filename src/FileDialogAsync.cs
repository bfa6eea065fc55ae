/*
 * Lets the user pick media files in the Crosstales file browser and passes them to the local
 * gallery as timeline thumbnails. OpenFiles subscribes HandleOpenFilesComplete, then opens an
 * asynchronous multi-select dialog filtered to images and the gallery's video extensions.
 * isDialogOpen keeps OpenFiles from opening a second dialog until the handler runs. The handler
 * unsubscribes itself, lists the chosen paths, marks the project unsaved and swaps the import
 * screen for the second screen.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FileDialogAsync : MonoBehaviour
{
	public TextMeshProUGUI result;

	public LocalGallery localGallery;

	public GameObject importScreen;

	public GameObject secondScreen;

	public GameObject browseImageSection;

	public GameObject welcomeImportScreen;

	public GameObject timelineContent;

	public ProjectManager projectManager;

	private bool isDialogOpen;

	public static bool insertMediaAfterSelection;

	private string[] imageExtensions = new string[2] { "jpg", "png" };

	private readonly Crosstales.FB.ExtensionFilter[] mediaFilters = BuildMediaExtensionFilters();

	/// <summary>
	/// Puts a combined "All media" filter first (jpg, jpeg, png plus every gallery video
	/// extension), then one filter per image type and one per video extension; a listed ".mp4"
	/// would become "mp4" with pattern "*.mp4".
	/// </summary>
	private static Crosstales.FB.ExtensionFilter[] BuildMediaExtensionFilters()
	{
		List<string> extensions = new List<string> { "jpg", "jpeg", "png" };
		List<Crosstales.FB.ExtensionFilter> filters = new List<Crosstales.FB.ExtensionFilter>();
		foreach (string videoExtension in LocalGallery.supportedVideoExtensions)
		{
			extensions.Add(videoExtension.TrimStart('.'));
		}
		List<string> patterns = new List<string>();
		foreach (string extension in extensions)
		{
			patterns.Add("*." + extension);
		}
		filters.Add(new Crosstales.FB.ExtensionFilter("All media (" + string.Join(", ", patterns.ToArray()) + ")", extensions.ToArray()));
		filters.Add(new Crosstales.FB.ExtensionFilter("jpeg (*.jpg, *.jpeg)", "jpg", "jpeg"));
		filters.Add(new Crosstales.FB.ExtensionFilter("png (*.png)", "png"));
		foreach (string videoExtension in LocalGallery.supportedVideoExtensions)
		{
			string extension = videoExtension.TrimStart('.');
			filters.Add(new Crosstales.FB.ExtensionFilter(extension + " (*." + extension + ")", extension));
		}
		return filters.ToArray();
	}

	private void HandleOpenFilesComplete(bool selected, string singleFile, string[] files)
	{
		// The static flag is read and cleared before any early return, so a cancelled or audio
		// result does not carry insert mode into the next dialog.
		bool insertAfter = insertMediaAfterSelection;
		insertMediaAfterSelection = false;
		// A single .mp3 or .wav result clears isDialogOpen and the handler subscription, then
		// returns here.
		if (!string.IsNullOrEmpty(singleFile) && (singleFile.EndsWith(".mp3", StringComparison.InvariantCultureIgnoreCase) || singleFile.EndsWith(".wav", StringComparison.InvariantCultureIgnoreCase)))
		{
			isDialogOpen = false;
			Crosstales.FB.FileBrowser.Instance.OnOpenFilesComplete -= new Crosstales.FB.FileBrowser.OpenFilesComplete(HandleOpenFilesComplete);
			return;
		}
		isDialogOpen = false;
		Crosstales.FB.FileBrowser.Instance.OnOpenFilesComplete -= new Crosstales.FB.FileBrowser.OpenFilesComplete(HandleOpenFilesComplete);
		// A null array leaves the result label unchanged.
		if (files == null)
		{
			return;
		}
		if (files.Length != 0)
		{
			result.text = "";
			for (int i = 0; i < files.Length; i++)
			{
				result.text = result.text + files[i] + "\n";
			}
			localGallery.CreateTimelineThumbnails(files, insertAfter);
			projectManager.SetUnsavedChangesTrue();
			PrepareDisplayScreen();
		}
		else
		{
			// With an empty array the label shows singleFile if a selection was reported,
			// otherwise a red message.
			result.text = (selected ? singleFile : "<color=red>No file selected!</color>");
			Crosstales.FB.FileBrowser.Instance.OnOpenFilesComplete -= new Crosstales.FB.FileBrowser.OpenFilesComplete(HandleOpenFilesComplete);
		}
	}

	/// <summary>
	/// Removes the subscription when disabled so the browser instance stops calling this component;
	/// the null check skips this when no instance exists.
	/// </summary>
	private void OnDisable()
	{
		if (Crosstales.FB.FileBrowser.Instance != null)
		{
			Crosstales.FB.FileBrowser.Instance.OnOpenFilesComplete -= new Crosstales.FB.FileBrowser.OpenFilesComplete(HandleOpenFilesComplete);
		}
	}

	private void Start()
	{
		result.text = "No file selected!";
		// When the project was opened via openedWithOpenWith, the import screen is skipped at
		// startup.
		if (projectManager.openedWithOpenWith)
		{
			PrepareDisplayScreen();
		}
	}

	public void PrepareDisplayScreen()
	{
		importScreen.SetActive(value: false);
		secondScreen.SetActive(value: true);
		// Only when browseImageSection is assigned does this enable the RawImage and hide the
		// browse and welcome sections.
		if (browseImageSection != null)
		{
			RawImage rawImage = secondScreen.GetComponentInChildren<RawImage>(includeInactive: true);
			if (rawImage != null)
			{
				rawImage.enabled = true;
			}
			browseImageSection.SetActive(value: false);
			welcomeImportScreen.SetActive(value: false);
		}
	}

	public void OpenFile()
	{
		// Opens a jpg/png single-file dialog without subscribing a handler or touching
		// isDialogOpen.
		Crosstales.FB.FileBrowser.Instance.OpenSingleFile("Open file", "", "", imageExtensions);
	}

	public void OpenFiles()
	{
		if (!isDialogOpen)
		{
			isDialogOpen = true;
			Crosstales.FB.FileBrowser.Instance.OnOpenFilesComplete += new Crosstales.FB.FileBrowser.OpenFilesComplete(HandleOpenFilesComplete);
			Crosstales.FB.FileBrowser.Instance.OpenFilesAsync("Open files", "", "", multiselect: true, mediaFilters);
		}
	}
}
