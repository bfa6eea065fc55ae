// Stand-in for the Unity engine's audio: AudioClip (length, channels, frequency, samples; made by AudioClip.Create
// with an optional reader callback or decoded from a file), AudioSource (plays a clip by its clock: isPlaying,
// time, volume, loop; no sound device) and AudioDecoder, which decodes wav itself (plain PCM) and hands ogg to
// NVorbis and mp3 to NLayer. Clips keep their samples; a decoded file's samples are decoded when first read.
using System;
using System.IO;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }
    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);
        float[] data;
        Func<float[]> decode;
        PCMReaderCallback streamReader;
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
        public bool LoadAudioData() => true;
        public bool UnloadAudioData() => true;

        /// <summary>The interleaved samples (samples × channels floats), decoded on first use.</summary>
        internal float[] Data => data ?? (data = decode?.Invoke() ?? new float[samples * channels]);

        internal static AudioClip Decoded(int samples, int channels, int frequency, Func<float[]> decode) =>
            new AudioClip { samples = samples, channels = channels, frequency = frequency, decode = decode };

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            Create(name, lengthSamples, channels, frequency, stream, null);

        /// <summary>
        /// A clip of lengthSamples frames. Not streamed, the reader callback fills the whole clip now, 4096 floats a
        /// call; streamed, it is asked for the samples whenever they are read.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            var clip = new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
            if (stream) clip.streamReader = pcmreadercallback;
            else if (pcmreadercallback != null)
                for (int pos = 0; pos < clip.data.Length; pos += 4096)
                {
                    var chunk = new float[Math.Min(4096, clip.data.Length - pos)];
                    pcmreadercallback(chunk);
                    Array.Copy(chunk, 0, clip.data, pos, chunk.Length);
                }
            return clip;
        }

        public bool GetData(float[] buffer, int offsetSamples)
        {
            if (streamReader != null) { streamReader(buffer); return true; }
            var d = Data;
            int from = Math.Min(offsetSamples * channels, d.Length);
            Array.Copy(d, from, buffer, 0, Math.Min(buffer.Length, d.Length - from));
            return true;
        }

        public bool SetData(float[] buffer, int offsetSamples)
        {
            var d = Data;
            int to = Math.Min(offsetSamples * channels, d.Length);
            Array.Copy(buffer, 0, d, to, Math.Min(buffer.Length, d.Length - to));
            return true;
        }
    }

    /// <summary>
    /// Plays its clip by the real clock: time runs from where it was started or set, isPlaying turns false at the
    /// clip's end unless it loops (then time wraps), Stop returns to the start. Nothing is heard.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip clipValue;
        double startedAt;
        float position, volumeValue = 1f;
        bool playing, paused;
        public AudioClip clip { get => clipValue; set { if (value != clipValue) Stop(); clipValue = value; } }
        public float volume { get => volumeValue; set => volumeValue = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;

        float Length => clipValue == null ? 0f : clipValue.length;
        float Elapsed => (float)(Time.realtimeSinceStartupAsDouble - startedAt);

        public bool isPlaying
        {
            get
            {
                if (!playing || clipValue == null) return false;
                if (!loop && Elapsed >= Length) { playing = false; position = 0; }
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (!isPlaying) return clipValue == null ? 0f : position;
                return loop && Length > 0 ? Elapsed % Length : Math.Min(Elapsed, Length);
            }
            set
            {
                float t = Mathf.Clamp(value, 0, Length);
                if (isPlaying) startedAt = Time.realtimeSinceStartupAsDouble - t;
                else position = t;
            }
        }

        public int timeSamples { get => clipValue == null ? 0 : (int)(time * clipValue.frequency); set => time = clipValue == null ? 0 : (float)value / clipValue.frequency; }

        /// <summary>Starts from the set or paused position (the start after Stop or the clip's end).</summary>
        public void Play()
        {
            if (clipValue == null) return;
            startedAt = Time.realtimeSinceStartupAsDouble - position;
            playing = true; paused = false;
        }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { playing = false; paused = false; position = 0; }
        public void Pause() { if (isPlaying) { position = time; paused = true; playing = false; } }
        public void UnPause() { if (paused) Play(); }
    }

    /// <summary>Decodes a sound file into an AudioClip by its contents: wav (PCM), ogg (NVorbis) or mp3 (NLayer).</summary>
    public static class AudioDecoder
    {
        public static AudioClip Decode(string path)
        {
            var clip = Decode(File.ReadAllBytes(path));
            if (clip != null) clip.name = Path.GetFileNameWithoutExtension(path);
            return clip;
        }

        /// <summary>The clip, or null (with an error logged, as Unity's FMOD does) when the bytes are no sound it reads.</summary>
        public static AudioClip Decode(byte[] b)
        {
            try
            {
                if (b.Length >= 12 && Tag(b, 0) == "RIFF" && Tag(b, 8) == "WAVE") return Wav(b);
                if (b.Length >= 4 && Tag(b, 0) == "OggS") return Ogg(b);
                if (b.Length >= 3 && (Tag(b, 0).StartsWith("ID3") || b[0] == 0xFF && (b[1] & 0xE0) == 0xE0)) return Mp3(b);
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Debug.LogError("Error: Cannot create FMOD::Sound instance for clip (" + e.Message + ")");
                return null;
            }
            Debug.LogError("Error: Cannot create FMOD::Sound instance for clip (FMOD error: Unsupported file or audio format.)");
            return null;
        }

        static string Tag(byte[] b, int at) => System.Text.Encoding.ASCII.GetString(b, at, Math.Min(4, b.Length - at));

        static AudioClip Wav(byte[] b)
        {
            int channels = 1, rate = 44100, bits = 16, pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Tag(b, pos);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, pos + 10); rate = BitConverter.ToInt32(b, pos + 12); bits = BitConverter.ToInt16(b, pos + 22); }
                else if (id == "data")
                {
                    int bytesPer = bits / 8, start = pos + 8, count = Math.Min(size, b.Length - start) / bytesPer;
                    return AudioClip.Decoded(count / Math.Max(1, channels), channels, rate, () =>
                    {
                        var data = new float[count];
                        for (int i = 0; i < count; i++)
                        {
                            int o = start + i * bytesPer;
                            data[i] = bits == 8 ? (b[o] - 128) / 128f : bits == 16 ? BitConverter.ToInt16(b, o) / 32768f
                                : bits == 32 ? BitConverter.ToInt32(b, o) / 2147483648f : ((b[o] | b[o + 1] << 8 | (sbyte)b[o + 2] << 16) / 8388608f);
                        }
                        return data;
                    });
                }
                pos += 8 + size + (size & 1);
            }
            throw new InvalidDataException("no data chunk in the wav file");
        }

        static AudioClip Ogg(byte[] b)
        {
            using (var reader = new NVorbis.VorbisReader(new MemoryStream(b), true))
                return AudioClip.Decoded((int)reader.TotalSamples, reader.Channels, reader.SampleRate, () =>
                {
                    using (var r = new NVorbis.VorbisReader(new MemoryStream(b), true)) return ReadAll((buf, n) => r.ReadSamples(buf, 0, n), r.TotalSamples * r.Channels);
                });
        }

        static AudioClip Mp3(byte[] b)
        {
            using (var file = new NLayer.MpegFile(new MemoryStream(b)))
            {
                // NLayer's Length counts the decoded bytes: 4 a float, channels floats a frame.
                long floats = file.Length / sizeof(float);
                if (floats <= 0) throw new InvalidDataException("no MPEG audio frames");
                return AudioClip.Decoded((int)(floats / file.Channels), file.Channels, file.SampleRate, () =>
                {
                    using (var f = new NLayer.MpegFile(new MemoryStream(b))) return ReadAll((buf, n) => f.ReadSamples(buf, 0, n), floats);
                });
            }
        }

        static float[] ReadAll(Func<float[], int, int> read, long total)
        {
            var data = new float[total];
            var buf = new float[4096];
            long at = 0;
            int n;
            while (at < total && (n = read(buf, (int)Math.Min(buf.Length, total - at))) > 0)
            {
                Array.Copy(buf, 0, data, at, n);
                at += n;
            }
            return data;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
