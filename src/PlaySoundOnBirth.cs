/*
 * Plays the clip at a fixed world point, at the settings sound volume, on each frame where the
 * particle system has more live particles than on the frame before.
 */
using UnityEngine;

public class PlaySoundOnBirth : MonoBehaviour
{
    public AudioClip soundToPlay;
    int numParticles = 0;
    ParticleSystem particles;
    // Use this for initialization
    void Start()
    {
        particles = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if(particles.particleCount > numParticles)
        {
            AudioSource.PlayClipAtPoint(soundToPlay, new Vector3(0, 15, -87), SettingsManager.instance.SoundVolume);
        }
        numParticles = particles.particleCount;
    }
}
