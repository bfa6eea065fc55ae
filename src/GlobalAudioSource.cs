/*
 * Holds two assignable audio sources and a pause flag; Start is empty.
 */
using UnityEngine;
using UnityEngine.Networking;


public class GlobalAudioSource : MonoBehaviour
{
    public AudioSource backgroundAudio;
    public AudioSource voiceoverAudio;
    public bool isPaused = false;

    void Start()
    {

    }
}
