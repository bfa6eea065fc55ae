/*
 * Lets the user pick an audio file with the Crosstales file browser and attaches it to the
 * currently selected gallery image, as either background audio or voiceover. Each Open method
 * subscribes its own handler to the shared OnOpenFilesComplete event and then starts an
 * asynchronous single-file dialog. The handler unsubscribes itself as soon as it runs. It then
 * skips empty results, image or video paths, and calls made while no image is selected. Otherwise
 * it stores the path, clears and stops the old clip, shows the path in an input field and starts a
 * SoundLoader coroutine to load the new clip.
 */
using System;
using UnityEngine;
using TMPro;
using Crosstales.FB;

public class AudioFileBrowser : MonoBehaviour
{
    public LocalGallery localGallery;
    public TMP_InputField backgroundAudioInputField;
    public SoundLoader soundLoader;
    public TMP_InputField voiceoverInputField;
    public GlobalAudioSource globalAudioSource;
    public AudioPlaybackManager audioPlaybackManager;

    /// <summary>
    /// The first entry lets the dialog show all three audio types together, and the other entries
    /// narrow the list to one type.
    /// </summary>
    private ExtensionFilter[] audioFilter = new ExtensionFilter[]
    {
        new ExtensionFilter("All audio (*.mp3, *.ogg, *.wav)", "mp3", "ogg", "wav"),
        new ExtensionFilter("mp3 (*.mp3)", "mp3"),
        new ExtensionFilter("ogg (*.ogg)", "ogg"),
        new ExtensionFilter("wav (*.wav)", "wav")
    };

    public void OpenVoiceOverAudioFile()
    {
        // Removing the handler before adding it keeps it subscribed no more than once, so pressing
        // the button again does not make one selection load twice.
        FileBrowser.Instance.OnOpenFilesComplete -= OnOpenVoiceOverFilesComplete;
        FileBrowser.Instance.OnOpenFilesComplete += OnOpenVoiceOverFilesComplete;
        FileBrowser.Instance.OpenSingleFileAsync("Open file", "", "", audioFilter);
    }

    public void OpenBackgroundAudioFile()
    {
        FileBrowser.Instance.OnOpenFilesComplete -= OnOpenBackgroundFilesComplete;
        FileBrowser.Instance.OnOpenFilesComplete += OnOpenBackgroundFilesComplete;
        FileBrowser.Instance.OpenSingleFileAsync("Open file", "", "", audioFilter);
    }

    private void OnOpenBackgroundFilesComplete(bool selected, string singleFile, string[] files)
    {
        // Unsubscribing first means a later dialog opened for voiceover does not also reach this
        // background handler.
        FileBrowser.Instance.OnOpenFilesComplete -= OnOpenBackgroundFilesComplete;
        if (string.IsNullOrEmpty(singleFile)) return;
        // Image and video paths are turned away here even though the dialog filter offers only
        // audio types.
        if (singleFile.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || singleFile.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || singleFile.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || LocalGallery.isVideo(singleFile)) return;

        if (!LocalGallery.currentImageDrariTec)
        {
            Debug.Log("onOpenBackgroundFilesComplete. Background Audio cannot be loaded unless image selected");
            return;
        }

        LocalGallery.currentImageDrariTec.audioBackgroundFile = singleFile;
        LocalGallery.currentImageDrariTec.audioBackgroundClip = null;
        // Sets the built-in sound choice back to index 0 without firing its change listeners, so
        // the chosen file takes the place of any built-in background sound.
        audioPlaybackManager.builtInSounds.SetValueWithoutNotify(0);
        audioPlaybackManager.BackgroundAudioStop();
        backgroundAudioInputField.text = singleFile;
        Debug.Log("onOpenBackgroundFilesComplete. Background Audio selection is " + singleFile);
        // The final true marks the clip as background, and the voiceover handler passes false.
        StartCoroutine(soundLoader.loadClip(singleFile, LocalGallery.currentImageDrariTec, true));
    }

    private void OnOpenVoiceOverFilesComplete(bool selected, string singleFile, string[] files)
    {
        FileBrowser.Instance.OnOpenFilesComplete -= OnOpenVoiceOverFilesComplete;
        if (string.IsNullOrEmpty(singleFile)) return;
        if (singleFile.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || singleFile.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || singleFile.EndsWith(".png", StringComparison.OrdinalIgnoreCase) || LocalGallery.isVideo(singleFile)) return;

        if (!LocalGallery.currentImageDrariTec)
        {
            Debug.Log("onOpenVoiceOverFilesComplete. VoiceOver Audio cannot be loaded unless image selected");
            return;
        }

        LocalGallery.currentImageDrariTec.audioVoiceOverFile = singleFile;
        // As for the background: the old clip is dropped and stopped, so it is neither played nor
        // kept under the new path when the new file loads late or not at all.
        LocalGallery.currentImageDrariTec.audioVoiceOverClip = null;
        audioPlaybackManager.VoiceoverAudioStop();
        StartCoroutine(soundLoader.loadClip(singleFile, LocalGallery.currentImageDrariTec, false));
        Debug.Log("onOpenVoiceOverFilesComplete. VoiceOver Audio selection is " + singleFile);
        voiceoverInputField.text = singleFile;
    }
}
