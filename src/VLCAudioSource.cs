/*
 * Receives interleaved 32-bit float audio from a LibVLCSharp media player through callbacks and
 * streams it into a looping Unity AudioClip. Attach sets the player's audio format, registers
 * HandlePlay and OnFlush, and creates a streaming clip whose reader is OnReadBuffer. HandlePlay
 * fills a shared ring buffer, OnReadBuffer drains it, and OnFlush empties it, all under one lock.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;
using LibVLCSharp;

/// <summary>
/// runs LibVLCSharp audio and adds it to an AudioClip 
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class VLCAudioSource : MonoBehaviour
{
    /// <summary>
    /// e.g. 44100
    /// </summary>
    public int SampleRate = 48000;
    /// <summary>
    /// e.g. 2
    /// </summary>
    public int Channels = 2;
    
    /// <summary>
    /// sync read write access
    /// </summary>
    private readonly object _lock = new object();
    private AudioSource _source;
    private AudioClip _clip;

    private float[] _buffer;
    private int _bufferLength;
    private float[] _bufferFilled;
    private int _bufferWritePosition;
    private int _bufferReadPosition;

    public void Attach(MediaPlayer mediaPlayer)
    {
        _source = GetComponent<AudioSource>();
        _source.loop = true;
        
        mediaPlayer.SetAudioFormat("FL32", (uint)SampleRate, (uint)Channels);
        mediaPlayer.SetAudioCallbacks(HandlePlay, null, null, OnFlush, null);

        // One second of interleaved samples: 48000 Hz times 2 channels gives a 96000-float ring
        // buffer.
        _bufferLength = SampleRate * Channels;
        _bufferFilled = new float[_bufferLength];

        _clip = AudioClip.Create("VLCAudio", _bufferLength, Channels, SampleRate, true, OnReadBuffer);

        _source.clip = _clip;
        _source.Play();
    }

    #region handling interleaved media samples...

    private void HandlePlay(IntPtr data, IntPtr samples, uint count, long pts)
    {
        // count is frames per channel, so 512 stereo frames become 1024 floats.
        var length = (int)count * Channels;
        if (_buffer == null || _buffer.Length != length)
            _buffer = new float[length];

        Marshal.Copy(samples, _buffer, 0, length);

        lock (_lock)
        {
            for (int i = 0; i < length; i++)
            {
                _bufferFilled[_bufferWritePosition] = _buffer[i];
                _bufferWritePosition = (_bufferWritePosition + 1) % _bufferFilled.Length;

                // When the write position catches up with the read position the ring is full, so
                // the oldest sample is dropped; since equal positions also mean empty, the ring
                // holds at most its length minus one samples.
                if (_bufferWritePosition == _bufferReadPosition)
                {
                    _bufferReadPosition = (_bufferReadPosition + 1) % _bufferFilled.Length;
                }
            }
        }
    }

    private void OnReadBuffer(float[] data)
    {
        lock (_lock)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (_bufferReadPosition != _bufferWritePosition)
                {
                    data[i] = _bufferFilled[_bufferReadPosition];
                    _bufferReadPosition = (_bufferReadPosition + 1) % _bufferFilled.Length;
                }
                else
                {
                    // An empty ring yields silence rather than repeating stale samples.
                    data[i] = 0f;
                }

            }
        }
    }

    private void OnFlush(IntPtr data, long pts)
    {
        lock (_lock)
        {
            _bufferReadPosition = _bufferWritePosition = 0;
        }
    }

    #endregion
}
