using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. MusicState and AudioState values index musicClips and
/// sfxClips.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource sfxSource;
    public AudioClip[] musicClips;
    public AudioClip[] sfxClips;

    public static SoundManager instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public void PlayMusic(MusicState state)
    {
        musicSource.clip = musicClips[(int)state];
        musicSource.Play();
    }

    public void PlaySFXSound(AudioState state)
    {
        sfxSource.PlayOneShot(sfxClips[(int)state], SettingsManager.instance.SoundVolume);
    }
}
