// The audio part of the main scene: each track's path field is the one object that the property panel
// (backgroundAudioPath, voiceoverAudioPath), the file browser and the playback manager name differently; the
// browse, play, stop and clear buttons, the volume and timeline sliders and the built-in sound list are bound to
// their handlers; the Stop buttons wait hidden until a track plays.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void Audio(SceneBuilder scene)
    {
        var panel = scene.Get<GrayOutButtons>();
        var browser = scene.Get<AudioFileBrowser>();
        var playback = scene.Get<AudioPlaybackManager>();

        browser.backgroundAudioInputField = playback.backgroundAudioInputField =
            scene.Add("UI/backgroundAudioPath", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        browser.voiceoverInputField = playback.voiceoverAudioInputField =
            scene.Add("UI/voiceoverAudioPath", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        scene.Add("UI/builtInSounds", typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>().onValueChanged.AddListener(panel.BuiltInAudioSelection);

        foreach (var (track, browse, play, stop, clear, volume, seek) in new (string, UnityAction, UnityAction, UnityAction, UnityAction, UnityAction, UnityAction)[] {
            ("background", browser.OpenBackgroundAudioFile, playback.BackgroundAudioPlay, playback.BackgroundAudioStop,
                playback.ClearBackgroundAudio, playback.AdjustBackgroundVolume, playback.OnBackgroundTimelineSliderValueChanged),
            ("voiceover", browser.OpenVoiceOverAudioFile, playback.VoiceoverAudioPlay, playback.VoiceoverAudioStop,
                playback.ClearVoiceoverdAudio, playback.AdjustVoiceoverVolume, playback.OnVoiceoverTimelineSliderValueChanged) })
        {
            OnClick(scene, "UI/" + track + "BrowseButton", browse);
            OnClick(scene, "UI/" + track + "PlayButton", play);
            OnClick(scene, "UI/" + track + "StopButton", stop).SetActive(false);
            OnClick(scene, "UI/" + track + "CloseButton", clear);
            scene.Add("UI/" + track + "VolumeSlider", typeof(Slider)).GetComponent<Slider>().onValueChanged.AddListener(_ => volume());
            scene.Add("UI/" + track + "TimelineSlider", typeof(Slider)).GetComponent<Slider>().onValueChanged.AddListener(_ => seek());
        }
    }
}
