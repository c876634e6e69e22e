/*
 * Plays the music clips in order, looping back to the start and following the music volume option.
 * A volume of 0 pauses playback and resets the position in the list.
 */
using UnityEngine;

public class MusicManagerGame : MonoBehaviour
{
    public AudioClip[] music;

    private AudioSource audioSource;
    private int counter;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.volume = Options.VolumeMusic;
        if (Options.VolumeMusic > 0)
        {
            // The first track is whatever clip the AudioSource already holds, not music[0].
            audioSource.Play();
        }
    }

    void Update()
    {
        if (Options.VolumeMusic == 0)
        {
            counter = 0;
            audioSource.Pause();
        }
        audioSource.volume = Options.VolumeMusic;
        if (!audioSource.isPlaying && Options.VolumeMusic > 0)
        {
            // The counter advances before playing, so after the first clip the list continues at
            // music[1]; counter 0 wraps again once it reaches music.Length.
            counter++;
            if (counter == music.Length)
            {
                counter = 0;
            }
            audioSource.clip = music[counter];
            audioSource.Play();
        }
    }
}
