/*
 * Keeps the music AudioSource on this object at Options.VolumeMusic. Playback starts in Awake only
 * when MenuMain.FirstTimeMenu is set. Update compares against a cached copy every frame, so a
 * changed option reaches the source without a call from the options code.
 */
using UnityEngine;

public class MusicManagerMain : MonoBehaviour
{
    AudioSource audiosource;   // Just my song
    private float volumeNow = Options.VolumeMusic;

    void Awake()
    {
        audiosource = GetComponent<AudioSource>();
        audiosource.volume = Options.VolumeMusic;
        if (MenuMain.FirstTimeMenu)
            audiosource.Play();
    }

    void Update()
    {
        if (volumeNow != Options.VolumeMusic)
        {
            volumeNow = Options.VolumeMusic;
            audiosource.volume = Options.VolumeMusic;
        }
    }
} // End of Class MusicManagerMain
