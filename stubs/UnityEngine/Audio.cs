// Stand-in for the Unity engine's audio: clips keep their length and samples; a source "plays" by its clock
// (isPlaying, time) with no sound device.
using System;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        internal float[] data = new float[0];
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            Create(name, lengthSamples, channels, frequency, stream, null);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            var clip = new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
            pcmreadercallback?.Invoke(clip.data);
            return clip;
        }
        public bool GetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(data, Math.Min(offsetSamples * channels, data.Length), buffer, 0, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples * channels)));
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(buffer, 0, data, Math.Min(offsetSamples * channels, data.Length), Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples * channels)));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        double startedAt;
        float pausedAt;
        bool playing, paused;
        public AudioClip clip { get => clipValue; set { Stop(); clipValue = value; } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        float Elapsed => (float)(Time.realtimeSinceStartupAsDouble - startedAt);
        public bool isPlaying
        {
            get
            {
                if (!playing || clipValue == null) return false;
                if (!loop && Elapsed >= clipValue.length) playing = false;
                return playing;
            }
        }
        public float time
        {
            get
            {
                if (clipValue == null) return 0f;
                if (paused || !playing) return pausedAt;
                float t = Elapsed;
                return loop && clipValue.length > 0 ? t % clipValue.length : Math.Min(t, clipValue.length);
            }
            set
            {
                float t = clipValue == null ? 0 : Mathf.Clamp(value, 0, clipValue.length);
                pausedAt = t;
                startedAt = Time.realtimeSinceStartupAsDouble - t;
            }
        }
        public int timeSamples { get => clipValue == null ? 0 : (int)(time * clipValue.frequency); set => time = clipValue == null ? 0 : (float)value / clipValue.frequency; }

        public void Play()
        {
            if (clipValue == null) return;
            startedAt = Time.realtimeSinceStartupAsDouble - (paused ? pausedAt : 0);
            playing = true; paused = false;
        }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playing = false; paused = false; pausedAt = 0; }
        public void Pause() { if (isPlaying) { pausedAt = time; paused = true; playing = false; } }
        public void UnPause() { if (paused) Play(); }
    }

    /// <summary>Decodes a sound file into an AudioClip (wav: plain PCM).</summary>
    public static class AudioDecoder
    {
        public static AudioClip Decode(string path)
        {
            var bytes = System.IO.File.ReadAllBytes(path);
            var clip = Decode(bytes);
            if (clip != null) clip.name = System.IO.Path.GetFileNameWithoutExtension(path);
            return clip;
        }

        public static AudioClip Decode(byte[] b)
        {
            if (b.Length < 12 || System.Text.Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || System.Text.Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int channels = 1, rate = 44100, bits = 16, pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, pos + 10); rate = BitConverter.ToInt32(b, pos + 12); bits = BitConverter.ToInt16(b, pos + 22); }
                else if (id == "data")
                {
                    int bytesPer = bits / 8, count = Math.Min(size, b.Length - pos - 8) / bytesPer;
                    var data = new float[count];
                    for (int i = 0; i < count; i++)
                    {
                        int o = pos + 8 + i * bytesPer;
                        data[i] = bits == 8 ? (b[o] - 128) / 128f : bits == 16 ? BitConverter.ToInt16(b, o) / 32768f
                            : bits == 32 ? BitConverter.ToInt32(b, o) / 2147483648f : ((b[o] | b[o + 1] << 8 | (sbyte)b[o + 2] << 16) / 8388608f);
                    }
                    return new AudioClip { samples = count / Math.Max(1, channels), channels = channels, frequency = rate, data = data };
                }
                pos += 8 + size + (size & 1);
            }
            return null;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
