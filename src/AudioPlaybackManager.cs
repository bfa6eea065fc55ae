using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// Drives both tracks of the selected gallery image through the shared globalAudioSource; every
/// handler reads LocalGallery.currentImageDrariTec at call time rather than caching it.
/// </summary>
public class AudioPlaybackManager: MonoBehaviour
{
    public Button backgroundPlayButton;
    public Button backgroundStopButton;
    public Toggle backgroundLoopButton;
    public Image backgroundVolumeIcon;
    public Slider backgroundVolumeSlider;
    public Slider backgroundTimelineSlider;
    public TMP_InputField backgroundAudioInputField;
    public TextMeshProUGUI backgroundElapsedText;
    public TextMeshProUGUI backgroundTotalLengthText;
    public TextMeshProUGUI backgroundVolumePercentage;
    public TMP_Dropdown builtInSounds;

    public Button voiceoverPlayButton;
    public Button voiceoverStopButton;
    public Toggle voiceoverLoopButton;
    public Image voiceoverVolumeIcon;
    public Slider voiceoverVolumeSlider;
    public Slider voiceoverTimelineSlider;
    public TMP_InputField voiceoverAudioInputField;
    public TextMeshProUGUI voiceoverElapsedText;
    public TextMeshProUGUI voiceoverTotalLengthText;
    public TextMeshProUGUI voiceoverVolumePercentage;

    public GlobalAudioSource globalAudioSource;

    /// <summary>
    /// Pushes the sliders' initial values into the audio sources and labels so they agree before
    /// the user touches anything.
    /// </summary>
    void Start()
    {
        AdjustBackgroundVolume();
        AdjustVoiceoverVolume();
    }

    //---

    public void BackgroundAudioPlay()
    {
        // The clip check runs first because it also loads the image's clip into the source; the
        // isPlaying check keeps a second press from restarting playback or starting a second
        // coroutine.
        if (GlobalAudioConditionsBackground() && !globalAudioSource.backgroundAudio.isPlaying)
        {
            globalAudioSource.backgroundAudio.Play();
            backgroundPlayButton.gameObject.SetActive(false);
            backgroundStopButton.gameObject.SetActive(true);
            // This coroutine follows playback and, when it ends, switches the buttons back, so
            // Stop and a clip reaching its end leave the same UI state.
            StartCoroutine(HandleTimelineSlider(
                globalAudioSource.backgroundAudio, backgroundPlayButton, backgroundStopButton,
                backgroundTimelineSlider, backgroundElapsedText, backgroundTotalLengthText));
        }
    }

    public void BackgroundAudioStop()
    {
        if (globalAudioSource.backgroundAudio.isPlaying)
        {
            globalAudioSource.backgroundAudio.Stop();
            backgroundPlayButton.gameObject.SetActive(true);
            backgroundStopButton.gameObject.SetActive(false);
            StopCoroutine(HandleTimelineSlider(globalAudioSource.backgroundAudio, backgroundPlayButton,
                backgroundStopButton, backgroundTimelineSlider, backgroundElapsedText, backgroundTotalLengthText));
        }
    }

    /// <summary>
    /// Bound to the slider's change event, so any assignment to backgroundTimelineSlider.value
    /// seeks the audio.
    /// </summary>
    public void OnBackgroundTimelineSliderValueChanged()
    {
        // Update the audio source time based on the timeline slider
        float newTime = backgroundTimelineSlider.value;
        globalAudioSource.backgroundAudio.time = newTime;
    }

    /// <summary>
    /// Returns true only when an image is selected and has a background clip, and makes the source
    /// use that clip as a side effect.
    /// </summary>
    public bool GlobalAudioConditionsBackground()
    {
        ImageDrariTec img = LocalGallery.currentImageDrariTec;
        if (img == null)
        {
            return false;
        }

        if (img == null || img.audioBackgroundClip == null)
        {
            return false;
        }

        // Make sure the audio source uses the image's clip
        if (globalAudioSource.backgroundAudio.clip != img.audioBackgroundClip)
        {
            // Assigned only on change, so the source follows whichever image is currently
            // selected.
            globalAudioSource.backgroundAudio.clip = img.audioBackgroundClip;
        }

        if (img.audioBackgroundClip == null)
        {
            return false;
        }

        return true;
    }

    public void AdjustBackgroundVolume()
    {
        // Update the audio source volume based on the volume slider
        float newVolume = backgroundVolumeSlider.value;
        globalAudioSource.backgroundAudio.volume = newVolume;
        backgroundVolumePercentage.text = GetVolumePercentage(backgroundVolumeSlider);
    }

    // Method to clear the audio file path for the background audio
    public void ClearBackgroundAudio()
    {
        // Does nothing when no image is shown or no file path is set, so the dropdown and readouts
        // are left alone in that case.
        if (LocalGallery.currentImageDrariTec != null && LocalGallery.currentImageDrariTec.audioBackgroundFile != "")
        {
            LocalGallery.currentImageDrariTec.audioBackgroundFile = "";
            LocalGallery.currentImageDrariTec.audioBackgroundClip = null;

            backgroundAudioInputField.text = "";
            backgroundTimelineSlider.value = 0;
            globalAudioSource.backgroundAudio.Stop();
            backgroundElapsedText.text = FormatTime(0);
            backgroundTotalLengthText.text = FormatTime(0);

            // Moves the built-in sounds dropdown back to its first entry after the track is
            // cleared.
            builtInSounds.value = 0;
        }
    }
    //---


    public void VoiceoverAudioPlay()
    {
        if (GlobalAudioConditionsVoiceover() && !globalAudioSource.voiceoverAudio.isPlaying)
        {
            globalAudioSource.voiceoverAudio.Play();
            voiceoverPlayButton.gameObject.SetActive(false);
            voiceoverStopButton.gameObject.SetActive(true);
            StartCoroutine(HandleTimelineSlider(
                globalAudioSource.voiceoverAudio, voiceoverPlayButton, voiceoverStopButton,
                voiceoverTimelineSlider, voiceoverElapsedText, voiceoverTotalLengthText));
        }
    }

    public void VoiceoverAudioStop()
    {
        if (globalAudioSource.voiceoverAudio.isPlaying)
        {
            globalAudioSource.voiceoverAudio.Stop();
            voiceoverPlayButton.gameObject.SetActive(true);
            voiceoverStopButton.gameObject.SetActive(false);
            StopCoroutine(HandleTimelineSlider(globalAudioSource.voiceoverAudio, voiceoverPlayButton,
                voiceoverStopButton, voiceoverTimelineSlider, voiceoverElapsedText, voiceoverTotalLengthText));
        }
    }

    public void OnVoiceoverTimelineSliderValueChanged()
    {
        // Update the audio source time based on the timeline slider
        float newTime = voiceoverTimelineSlider.value;
        globalAudioSource.voiceoverAudio.time = newTime;
    }

    /// <summary>
    /// Same rule as the background check: true only with a selected image that has a voice-over
    /// clip.
    /// </summary>
    public bool GlobalAudioConditionsVoiceover()
    {
        ImageDrariTec img = LocalGallery.currentImageDrariTec;
        if (img == null)
        {
            return false;
        }

        if (img == null || img.audioVoiceOverClip == null)
        {
            return false;
        }

        // Make sure the audio source uses the image's clip
        if (globalAudioSource.voiceoverAudio.clip != img.audioVoiceOverClip)
        {
            globalAudioSource.voiceoverAudio.clip = img.audioVoiceOverClip;
        }

        if (img.audioVoiceOverClip == null)
        {
            return false;
        }

        return true;
    }

    public void AdjustVoiceoverVolume()
    {
        // Update the audio source volume based on the volume slider
        float newVolume = voiceoverVolumeSlider.value;
        globalAudioSource.voiceoverAudio.volume = newVolume;
        voiceoverVolumePercentage.text = GetVolumePercentage(voiceoverVolumeSlider);
    }

    // Method to clear the audio file path for the voiceover audio
    public void ClearVoiceoverdAudio()
    {
        if (LocalGallery.currentImageDrariTec != null && LocalGallery.currentImageDrariTec.audioVoiceOverFile != "")
        {
            LocalGallery.currentImageDrariTec.audioVoiceOverFile = "";
            LocalGallery.currentImageDrariTec.audioVoiceOverClip = null;

            voiceoverAudioInputField.text = "";
            voiceoverTimelineSlider.value = 0;
            globalAudioSource.voiceoverAudio.Stop();
            voiceoverElapsedText.text = FormatTime(0);
            voiceoverTotalLengthText.text = FormatTime(0);
        }
    }

    //--
    private void UpdateTimelineDisplay(Slider slider, float value, float newMax, TextMeshProUGUI elapsedText, TextMeshProUGUI totalLengthText)
    {
        // Assigning value, unlike SetValueWithoutNotify, fires the slider's change event.
        slider.value = value;
        string minutes = FormatTime(value);
        string seconds = FormatTime(slider.maxValue);
        elapsedText.text = minutes;
        totalLengthText.text = seconds;
    }

    //----

    public static string FormatTime(float timeInSeconds)
    {
        // Example: 125.7 s gives 2 minutes and 5 seconds, shown as "02:05"; from 100 minutes on,
        // the minutes part grows to three digits.
        int minutes = Mathf.FloorToInt(timeInSeconds / 60);
        int seconds = Mathf.FloorToInt(timeInSeconds % 60);
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    //----

    public string GetVolumePercentage(Slider volumeSlider)
    {
        // Assumes a 0 to 1 slider range, like AudioSource.volume; 0.756 shows as "76%".
        return Mathf.RoundToInt(volumeSlider.value * 100).ToString() + "%";
    }

    //---

    public System.Collections.IEnumerator HandleTimelineSlider(AudioSource audioSource, Button playButton, Button stopButton, Slider timelineSlider, TextMeshProUGUI elapsedText, TextMeshProUGUI totalLengthText)
    {
        // Set the max value of the timeline slider based on the audio clip length
        timelineSlider.maxValue = audioSource.clip.length;

        // Update the timeline slider manually until the audio is finished
        while (audioSource.isPlaying)
        {
            // SetValueWithoutNotify keeps the slider from firing its change handler, which would
            // otherwise seek the audio to the time just read on every frame.
            timelineSlider.SetValueWithoutNotify(audioSource.time);
            UpdateTimelineDisplay(timelineSlider, timelineSlider.value, timelineSlider.maxValue, elapsedText, totalLengthText);

            // The loop ends once isPlaying is false, whether from Stop, a clear, or a non-looping
            // clip reaching its end.
            yield return null; // Wait for the next frame
        }

        // Set the timeline slider value to 0
        timelineSlider.value = 0f;
        // Set the elapsed text to 00:00
        elapsedText.text = FormatTime(timelineSlider.minValue);
        // Set the total length text to the audio clip length
        totalLengthText.text = FormatTime(timelineSlider.maxValue);

        // Runs only after playback has ended, so the Play button returns even when nobody pressed
        // Stop.
        stopButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(true);
    }
}
