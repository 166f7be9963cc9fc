using UnityEngine;

/// <summary>
/// Player settings that other scripts read through the static instance.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    public float soundVolume = 1f;

    public static SettingsManager instance;

    public float SoundVolume
    {
        get
        {
            return soundVolume;
        }
    }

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
}
