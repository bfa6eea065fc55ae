/*
 * Drives the player through scripted UI commands to check how background and voice-over sounds are
 * picked, loaded, cached, previewed and cleared for the shown timeline item. Each test opens a
 * PlayerRun, imports images, and then reads state back through the helpers below: the
 * ImageDrariTec items under the timeline, the input fields and labels under UI, the
 * GlobalAudioSource players and the SoundLoader. Sound files come from the data folder beside this
 * source file or from Wav, which writes a tone into the run's data folder. Some tests register a
 * log handler through the PlayerRun callback so they can count the loader's messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioTests
{
    /// <summary>
    /// Single throws unless exactly one timeline item has that imageURL, so the images a test
    /// imports must have distinct paths.
    /// </summary>
    static ImageDrariTec Item(string path) =>
        Engine.FindByPath("UI/timelineContent").GetComponentsInChildren<ImageDrariTec>().Single(i => i.imageURL == path);
    /// <summary>
    /// Input fields and labels are read through different component types, so the name given must
    /// match the kind of element it names.
    /// </summary>
    static string Text(string name) => PlayerRun.Ui<TMP_InputField>("UI/" + name).text;
    static string Label(string name) => PlayerRun.Ui<TextMeshProUGUI>("UI/" + name).text;
    /// <summary>
    /// Uses activeSelf, so an element counts as shown by its own flag even when a parent is hidden.
    /// </summary>
    static bool Shown(string name) => Engine.FindByPath("UI/" + name).activeSelf;
    static GlobalAudioSource Sources => UnityEngine.Object.FindObjectOfType<GlobalAudioSource>();
    static SoundLoader Loader => UnityEngine.Object.FindObjectOfType<SoundLoader>();
    /// <summary>
    /// CallerFilePath is filled in at compile time with this source file's path, so names resolve
    /// to a data folder next to the test sources, such as tests/data/tone.mp3, and not next to the
    /// build output.
    /// </summary>
    static string Data(string name, [System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "data", name);

    /// <summary>A 16-bit PCM wav of a tone, written by hand.</summary>
    static string Wav(PlayerRun run, string name, float seconds, int rate = 8000)
    {
        string path = Path.Combine(run.DataPath, name);
        // The frame count is truncated to a whole number. For example, 3 seconds at 8000 Hz gives
        // 24000 frames, which is 48000 data bytes at two bytes per mono frame.
        int frames = (int)(seconds * rate);
        using (var w = new BinaryWriter(File.Create(path)))
        {
            // The RIFF size is 36 plus the data bytes. The 36 bytes are 4 for "WAVE", 8 for the
            // fmt chunk header, 16 for its body and 8 for the data chunk header.
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + frames * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // The fmt chunk body holds size 16, format 1 (PCM), one channel, the sample rate, a
            // byte rate of rate * 2, a block align of 2 and 16 bits per sample.
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(frames * 2);
            // Each frame moves the sine by 0.3 radians, and scaling by 8000 keeps every sample
            // well inside the short range.
            for (int i = 0; i < frames; i++) w.Write((short)(Math.Sin(i * 0.3) * 8000));
        }
        return path;
    }

    /// <summary>One imported image, shown.</summary>
    static string One(PlayerRun run)
    {
        string a = run.Image("a.jpg", 40, 30);
        // The wait lets the drop finish importing before Item looks the image up.
        PlayerRun.Run("drop " + a, "wait 0.3");
        return a;
    }

    // ---- picking sounds ----

    [Fact]
    public void PickedSoundsAndABuiltInSoundGoOnTheShownItemAndIntoItsSidecar()
    {
        using (var run = new PlayerRun())
        {
            var item = Item(One(run));
            string song = Data("tone.mp3"), voice = Wav(run, "voice.wav", 3), project = Path.Combine(run.DataPath, "trip");
            // Each choose answers the browse dialog that the click before it opened, so the mp3
            // goes to background and the wav to voice-over.
            PlayerRun.Run("click backgroundBrowseButton", "choose " + song, "click voiceoverBrowseButton", "choose " + voice, "wait 0.3");
            Assert.Equal((song, voice), (Text("backgroundAudioPath"), Text("voiceoverAudioPath")));
            // The picked mp3 decodes as one channel at 16000 Hz. Its length is only bounded, while
            // the labels show whole seconds: 00:02 for it and 00:03 for the 3-second wav.
            Assert.Equal((1, 16000), (item.audioBackgroundClip.channels, item.audioBackgroundClip.frequency));
            Assert.InRange(item.audioBackgroundClip.length, 2f, 2.2f);
            Assert.Equal(("00:02", "00:03"), (Label("backgroundTotalLengthText"), Label("voiceoverTotalLengthText")));

            // The built-in Rain sound replaces the picked background before the save, so the
            // sidecar written into the chosen project folder records the resource path.
            PlayerRun.Run("set builtInSounds Rain", "wait 0.3", "call ProjectManager.SaveProject", "choose " + project, "wait 0.3");
            Assert.Equal(("Assets/Resources/backgroundAudio/Rain.mp3", 1f), (Text("backgroundAudioPath"), item.audioBackgroundClip.length));
            var saved = File.ReadAllLines(Directory.GetFiles(project, "*.caldeVel").Single());
            // Subset requires both lines to appear among the sidecar's lines. The built-in sound
            // is stored as its resource path and the voice-over as the absolute path that was
            // chosen.
            Assert.Subset(saved.ToHashSet(), new[] { "audioBackgroundFile Assets/Resources/backgroundAudio/Rain.mp3", "audioVoiceOverFile " + voice }.ToHashSet());
        }
    }

    [Fact]
    public void APickNeedsAShownItemAndASoundFile()
    {
        using (var run = new PlayerRun())
        {
            string song = Data("tone.mp3");
            // No image has been imported yet, so the pick made through the direct call has nowhere
            // to go and the path field stays empty.
            PlayerRun.Run("call AudioFileBrowser.OpenBackgroundAudioFile", "choose " + song, "wait 0.1");
            Assert.Equal("", Text("backgroundAudioPath"));
            string a = One(run);
            // An image, a video and a cancelled dialog are tried in turn, and none of them may set
            // either sound.
            PlayerRun.Run("click backgroundBrowseButton", "choose " + a, "click voiceoverBrowseButton", "choose " + Data("quad.mp4"),
                "click backgroundBrowseButton", "cancel", "wait 0.1");
            Assert.Equal(("", ""), (Item(a).audioBackgroundFile, Item(a).audioVoiceOverFile));
            Assert.Equal(("", ""), (Text("backgroundAudioPath"), Text("voiceoverAudioPath")));
        }
    }

    [Fact]
    public void ANewVoiceOverDropsAndStopsTheOldClip()
    {
        using (var run = new PlayerRun())
        {
            var item = Item(One(run));
            string voice = Wav(run, "voice.wav", 3), broken = Path.Combine(run.DataPath, "broken.mp3");
            File.WriteAllText(broken, "not a sound");
            // The wait lets the clip load before Play, so isPlaying reflects a real clip.
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + voice, "wait 0.3", "click voiceoverPlayButton", "wait 0.1");
            Assert.True(Sources.voiceoverAudio.isPlaying);
            // A file that does not load leaves no clip, and the old one no longer plays.
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + broken, "wait 0.3");
            Assert.Equal((broken, false), (item.audioVoiceOverFile, Sources.voiceoverAudio.isPlaying));
            Assert.Null(item.audioVoiceOverClip);
            Assert.Equal("00:00", Label("voiceoverTotalLengthText"));
            // A typed path and a refused built-in sound drop the clip too.
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + voice, "wait 0.3", "type voiceoverAudioPath other.wav");
            Assert.Equal("other.wav", item.audioVoiceOverFile);
            Assert.Null(item.audioVoiceOverClip);
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + voice, "wait 0.3", "call GrayOutButtons.ChangeSelectedVoiceOverBuiltInSound");
            Assert.Equal(("", ""), (item.audioVoiceOverFile, Text("voiceoverAudioPath")));
            Assert.Null(item.audioVoiceOverClip);
        }
    }

    [Fact]
    public void ABuiltInSoundGoesToEverySelectedItemAndNoneTakesItAway()
    {
        using (var run = new PlayerRun())
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 20, 20);
            // Selecting all thumbnails makes the dropdown change apply to both items.
            PlayerRun.Run("drop " + a + " " + b, "wait 0.3", "call ThumbnailSorter.SelectAllChildrenThumbnails", "set builtInSounds Rain", "wait 0.1");
            Assert.All(new[] { Item(a), Item(b) }, i => Assert.Equal("Assets/Resources/backgroundAudio/Rain.mp3", i.audioBackgroundFile));
            Assert.NotNull(Item(a).audioBackgroundClip);
            // Same checks object identity, so the two items must share one cached clip and not two
            // loads of the same file.
            Assert.Same(Item(a).audioBackgroundClip, Item(b).audioBackgroundClip);
            // Choosing None clears both the file name and the clip on every selected item.
            PlayerRun.Run("set builtInSounds None", "wait 0.1");
            Assert.All(new[] { Item(a), Item(b) }, i => Assert.Equal(("", null), (i.audioBackgroundFile, i.audioBackgroundClip)));
        }
    }

    // ---- loading and caching clips ----

    [Fact]
    public void ItemsSharingASoundGetOneClipWhenTheProjectOpens()
    {
        var log = new List<string>();
        // The handler is passed in through the PlayerRun callback and keeps the text of every log
        // message.
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(text)))
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 20, 20), song = Data("tone.ogg"), project = Path.Combine(run.DataPath, "trip");
            // The project is saved, closed and reopened through its .immerGallery file, so the
            // clips checked below come from the project load and not from the earlier typing.
            PlayerRun.Run("drop " + a + " " + b, "wait 0.3", "call ThumbnailSorter.SelectAllChildrenThumbnails", "type backgroundAudioPath " + song,
                "call ProjectManager.SaveProject", "choose " + project, "wait 0.3", "call ProjectManager.CloseProject",
                "choose " + project + ".immerGallery", "call ProjectManager.OpenProject", "wait 0.5");
            Assert.Same(Item(a).audioBackgroundClip, Item(b).audioBackgroundClip);
            // 16000 samples at 8000 Hz is a two-second clip.
            Assert.Equal((16000, 8000), (Item(a).audioBackgroundClip.samples, Item(a).audioBackgroundClip.frequency));
            Assert.Single(log, l => l == "loadClip. Adding file:// to url: " + song);
        }
    }

    [Fact]
    public void ALoadOfAFileAlreadyLoadingWaitsForItAndALateClipIsNotAssigned()
    {
        var log = new List<string>();
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(text)))
        {
            string a = run.Image("a.jpg", 40, 30), b = run.Image("b.jpg", 20, 20), voice = Wav(run, "voice.wav", 1);
            PlayerRun.Run("drop " + a + " " + b, "wait 0.3");
            ImageDrariTec first = Item(a), second = Item(b);
            // Both items name the file directly, so the loader treats each of them as still
            // wanting it.
            first.audioVoiceOverFile = second.audioVoiceOverFile = voice;
            Loader.StartCoroutine(Loader.loadClip(voice, first, false));
            // The second load starts while the first is still reading the same path.
            Loader.StartCoroutine(Loader.loadClip(voice, second, false));
            // The second item names another file before the load ends.
            second.audioVoiceOverFile = "other.wav";
            PlayerRun.Run("wait 0.3");
            // A one-second wav at 8000 Hz holds 8000 frames, so the clip length is 1.
            Assert.Equal(1f, first.audioVoiceOverClip.length);
            // The second item now names another file, so the clip that arrives late is not given
            // to it.
            Assert.Null(second.audioVoiceOverClip);
            Assert.Single(log, l => l == "loadClip. Adding file:// to url: " + voice);
        }
    }

    [Fact]
    public void ClearingTheCacheDestroysItsClipsAndTheNextLoadReadsTheFileAgain()
    {
        using (var run = new PlayerRun())
        {
            var item = Item(One(run));
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + Wav(run, "voice.wav", 1), "wait 0.3");
            var old = item.audioVoiceOverClip;
            Assert.NotNull(old);
            PlayerRun.Run("call SoundLoader.clearLoadedSounds", "wait 0.1");
            // The old reference is still held, so this relies on the engine's == reporting a
            // destroyed object as null.
            Assert.True(old == null);
            Loader.StartCoroutine(Loader.loadClip(item.audioVoiceOverFile, item, false));
            PlayerRun.Run("wait 0.3");
            // ReferenceEquals bypasses the overloaded ==, which proves that the reload produced a
            // new clip object.
            Assert.True(item.audioVoiceOverClip != null && !ReferenceEquals(old, item.audioVoiceOverClip));
        }
    }

    [Fact]
    public void AFileOfNoKnownSoundTypeGetsNoClip()
    {
        var log = new List<string>();
        // Each entry is prefixed with its LogType so the error can be matched by level and text.
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => log.Add(type + " " + text)))
        {
            var item = Item(One(run));
            string flac = Path.Combine(run.DataPath, "sound.flac");
            // The extension is .flac and the content is plain text, so no known audio type fits
            // the file.
            File.WriteAllText(flac, "fLaC");
            item.audioBackgroundFile = flac;
            Loader.StartCoroutine(Loader.loadClip(flac, item, true));
            PlayerRun.Run("wait 0.1");
            Assert.Null(item.audioBackgroundClip);
            Assert.Contains("Error loadClip. audioType is unknown for " + flac, log);
        }
    }

    // ---- preview ----

    [Fact]
    public void PlayingSwapsTheButtonsAndTheTimelineFollowsTheClipToItsEnd()
    {
        using (var run = new PlayerRun())
        {
            One(run);
            // The song is a one-second wav, and the half-second wait leaves it mid-play.
            PlayerRun.Run("click backgroundBrowseButton", "choose " + Wav(run, "song.wav", 1), "wait 0.3", "click backgroundPlayButton", "wait 0.5");
            Assert.Equal((false, true), (Shown("backgroundPlayButton"), Shown("backgroundStopButton")));
            // Half a second into a one-second clip, the slider must sit between 0.3 and 0.9.
            Assert.InRange(PlayerRun.Ui<Slider>("UI/backgroundTimelineSlider").value, 0.3f, 0.9f);
            // The elapsed label shows whole seconds, so it still reads 00:00 before the first
            // second ends.
            Assert.Equal(("00:00", "00:01"), (Label("backgroundElapsedText"), Label("backgroundTotalLengthText")));
            // The waits now add up to 1.3 seconds, which passes the clip's end, so the buttons
            // swap back and the slider returns to 0.
            PlayerRun.Run("wait 0.8");
            Assert.Equal((true, false, false), (Shown("backgroundPlayButton"), Shown("backgroundStopButton"), Sources.backgroundAudio.isPlaying));
            Assert.Equal(0f, PlayerRun.Ui<Slider>("UI/backgroundTimelineSlider").value);
        }
    }

    [Fact]
    public void SeekingMovesPlaybackStopRewindsAndVolumeShowsItsPercentage()
    {
        using (var run = new PlayerRun())
        {
            One(run);
            // Setting the timeline slider to 1.5 seeks the two-second clip while it plays.
            PlayerRun.Run("click voiceoverBrowseButton", "choose " + Wav(run, "voice.wav", 2), "wait 0.3", "click voiceoverPlayButton",
                "set voiceoverTimelineSlider 1.5", "wait 0.1");
            // The upper bound leaves room for the playback that happens during the 0.1-second
            // wait.
            Assert.InRange(Sources.voiceoverAudio.time, 1.5f, 1.9f);
            // About 0.7 seconds after the seek to 1.5, the two-second clip has ended.
            PlayerRun.Run("wait 0.7");
            Assert.False(Sources.voiceoverAudio.isPlaying);
            PlayerRun.Run("click voiceoverPlayButton", "wait 0.2", "click voiceoverStopButton", "wait 0.1");
            // Stop rewinds the source to 0 as well as swapping the buttons.
            Assert.Equal((true, false, 0f), (Shown("voiceoverPlayButton"), Shown("voiceoverStopButton"), Sources.voiceoverAudio.time));
            PlayerRun.Run("set voiceoverVolumeSlider 0.35");
            // A volume of 0.35 shows as 35% and goes straight to the source.
            Assert.Equal(("35%", 0.35f), (Label("voiceoverVolumePercentage"), Sources.voiceoverAudio.volume));
        }
    }

    [Fact]
    public void ClearEmptiesTheItemsAudioAndWithoutAnItemDoesNothing()
    {
        var log = new List<string>();
        // Only exception-level messages are kept, so Assert.Empty below fails on any exception
        // thrown by a clear.
        using (var run = new PlayerRun(() => Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Exception) log.Add(text); }))
        {
            // Neither clear may throw while no item exists. The method names are used exactly as
            // they are registered.
            PlayerRun.Run("call AudioPlaybackManager.ClearBackgroundAudio", "call AudioPlaybackManager.ClearVoiceoverdAudio");
            Assert.Empty(log);
            var item = Item(One(run));
            // The background is playing Rain when both close buttons are clicked, which checks
            // that the clear also stops playback.
            PlayerRun.Run("set builtInSounds Rain", "click voiceoverBrowseButton", "choose " + Wav(run, "voice.wav", 1), "wait 0.3",
                "click backgroundPlayButton", "click backgroundCloseButton", "click voiceoverCloseButton", "wait 0.1");
            Assert.Equal(("", "", "", ""), (item.audioBackgroundFile, item.audioVoiceOverFile, Text("backgroundAudioPath"), Text("voiceoverAudioPath")));
            Assert.True(item.audioBackgroundClip == null && item.audioVoiceOverClip == null && !Sources.backgroundAudio.isPlaying);
            // The built-in sounds dropdown returns to index 0.
            Assert.Equal(0, PlayerRun.Ui<TMP_Dropdown>("UI/builtInSounds").value);
        }
    }
}
