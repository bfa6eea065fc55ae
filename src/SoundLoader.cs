/*
 * Caches audio clips by their URL string and assigns each finished clip to the background or
 * voice-over slot of an ImageDrariTec. The loadClip coroutine gets or creates the cache entry
 * through getSoundData and reuses a clip that is already loaded. If another coroutine is loading
 * the same URL, it waits for that load to end; otherwise it loads the clip from Resources or
 * through a UnityWebRequest. Every successful path ends in setClipInImageList, which discards the
 * clip if the target now points at a different file. clearLoadedSounds destroys the cached clips
 * and empties the cache, so later requests load again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SoundLoader : MonoBehaviour
{
    /// <summary>
    /// An entry in error is neither loaded nor loading, so the next loadClip for that URL tries the
    /// load again.
    /// </summary>
    public enum LoadState { notLoading, loading, loaded, error }
 
        public class SoundData
        {
            public string Url;
            public AudioClip Clip;
            public LoadState Status;
        }

    /// <summary>
    /// Holds one entry per distinct URL string and is searched linearly.
    /// </summary>
    List<SoundData> soundDataList = new List<SoundData>();

    /// <summary>
    /// Destroys the clips held by the cache; other references to them then compare as null under
    /// Unity's object equality.
    /// </summary>
    public void clearLoadedSounds()
        {
            for (int i = 0; i < soundDataList.Count; i++)
            {
                if (soundDataList[i].Clip)
                {
                    Destroy(soundDataList[i].Clip);
                }
            }
            soundDataList.Clear();
        }

    void printSoundDataList()
        {
            for (int i = 0; i < soundDataList.Count; i++)
            {
                if (soundDataList[i].Clip)
                {
                    Debug.Log("soundDataList[" + i + "].url: " + soundDataList[i].Url + " audioClip ID: " + soundDataList[i].Clip.GetInstanceID() + " soundStatus: " + soundDataList[i].Status);
                }
                else
                {
                    Debug.Log("soundDataList[" + i + "].url: " + soundDataList[i].Url + " audioClip ID: null. soundStatus: " + soundDataList[i].Status);
                }
            }
        }

    void setClipInImageList(UnityEngine.AudioClip clip, ImageDrariTec imageDrariTec, bool backgroundAudio, string audioFile)
        {
            if (!clip)
            {
                Debug.Log("setClipInImageList. clip is null");
                return;
            }
            if (!imageDrariTec)
            {
                Debug.Log("setClipInImageList. imageDrariTec is null");
                return;
            }

            // Compares the original requested URL with the file the target currently wants,
            // ordinally and case-sensitively. For example, if a voice-over load for a.wav finishes
            // after the target switched to b.wav, the a.wav clip is not assigned.
            string assignedAudioFile = backgroundAudio ? imageDrariTec.audioBackgroundFile : imageDrariTec.audioVoiceOverFile;
            if (!string.Equals(assignedAudioFile, audioFile, System.StringComparison.Ordinal))
            {
                Debug.Log("Ignoring audio load superseded by a newer selection: " + audioFile);
                return;
            }

            if (backgroundAudio)
            {
                if (imageDrariTec.audioBackgroundClip != clip)
                {
                    imageDrariTec.audioBackgroundClip = clip;
                }
            }
            else
            {
                if (imageDrariTec.audioVoiceOverClip != clip)
                {
                    imageDrariTec.audioVoiceOverClip = clip;
                }
            }
        }

    /// <summary>
    /// Get-or-create: the Equals match is case-sensitive, so "A.wav" and "a.wav" become separate
    /// entries. A new entry starts as notLoading, which lets the caller start the load.
    /// </summary>
    SoundData getSoundData(string keyValue)
        {
            for (int i = 0; i < soundDataList.Count; i++)
            {
                if (soundDataList[i].Url.Equals(keyValue))
                {
                    return soundDataList[i];
                }
            }
            SoundData newEntry = new SoundData
            {
                Url = keyValue,
                Clip = null,
                Status = LoadState.notLoading
            };
            soundDataList.Add(newEntry);
            return newEntry;
        }

    public System.Collections.IEnumerator loadClip(string url, ImageDrariTec imageDrariTec, bool backgroundAudio)
        {

            string keyValue = url;

            SoundData soundData = getSoundData(url);

            if (soundData.Status == LoadState.loaded)
            {
                setClipInImageList(soundData.Clip, imageDrariTec, backgroundAudio, keyValue);
                yield break;
            }

            // Yields one frame per pass while another coroutine loads this URL. It gives up after
            // 5000 frames, about 83 seconds at 60 fps, without assigning anything.
            int timeOutCounter = 0;
            while (soundData.Status == LoadState.loading)
            {
                timeOutCounter++;
                if (timeOutCounter > 5000)
                {
                    Debug.Log("loadClip: looped too long for: " + url);
                    yield break;
                }
                yield return null;
            }

            // The other load may have ended in error, in which case this coroutine falls through
            // and tries the load itself.
            if (soundData.Status == LoadState.loaded)
            {
                setClipInImageList(soundData.Clip, imageDrariTec, backgroundAudio, keyValue);
                yield break;
            }

            // Set before any yield so that concurrent callers for the same URL wait in the loop
            // above instead of starting a second load.
            soundData.Status = LoadState.loading;

            AudioType audioType = AudioType.UNKNOWN;

            // Matches the extension anywhere in the URL, checking in this order, so "x.wav.mp3" is
            // treated as WAV.
            if (url.Contains(".wav", System.StringComparison.OrdinalIgnoreCase))
            {
                audioType = AudioType.WAV;
            }
            else if (url.Contains(".ogg", System.StringComparison.OrdinalIgnoreCase))
            {
                audioType = AudioType.OGGVORBIS;
            }
            else if (url.Contains(".mp3", System.StringComparison.OrdinalIgnoreCase))
            {
                audioType = AudioType.MPEG;
            }
            else
            {
                soundData.Status = LoadState.error;
                Debug.LogError("loadClip. audioType is unknown for " + url);
                yield break;
            }

            // Resources.Load is synchronous, so this branch finishes within the current frame.
            if (FileHelper.isResourceFile(url))
            {
                url = FileHelper.modifyStringForResourceLoading(url);

                soundData.Clip = Resources.Load<AudioClip>(url);
                if (soundData.Clip)
                {
                    soundData.Clip.name = url;
                    soundData.Status = LoadState.loaded;
                    Debug.Log("loadClip. Resource loading " + url + " WORKED. audioType: " + audioType + " url: " + url);
                    setClipInImageList(soundData.Clip, imageDrariTec, backgroundAudio, keyValue);
                }
                else
                {
                    soundData.Status = LoadState.error;
                    Debug.LogError("loadClip. Resource loading " + url + " FAILED. audioType: " + audioType + " url: " + url);
                }
                yield break;
            }

            if (!FileHelper.isFileStream(url))
            {
                Debug.Log("loadClip. Adding file:// to url: " + url);
                url = "file://" + url;
            }

            using (UnityWebRequest www_audio = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
            {
                ((DownloadHandlerAudioClip)www_audio.downloadHandler).streamAudio = true;

                // Suspends across frames until the request completes; the using block disposes it
                // afterwards.
                yield return www_audio.SendWebRequest();

                if (www_audio.result != UnityWebRequest.Result.Success)
                {
                    soundData.Status = LoadState.error;
                    Debug.LogError("loadClip www_audio.error: " + www_audio.error + " for url: " + url);
                }
                else
                {
                    // A request can succeed yet yield no clip, so the clip is checked before the
                    // entry is marked loaded.
                    soundData.Clip = ((DownloadHandlerAudioClip)www_audio.downloadHandler).audioClip;
                    if (!soundData.Clip)
                    {
                        soundData.Status = LoadState.error;
                        Debug.LogError("loadClip produced no AudioClip for url: " + url);
                    }
                    else
                    {
                        soundData.Clip.name = url;
                        soundData.Status = LoadState.loaded;
                        setClipInImageList(soundData.Clip, imageDrariTec, backgroundAudio, keyValue);
                    }
                }
            }
        }
    }
