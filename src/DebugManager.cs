using UnityEngine;

/// <summary>
/// Debug counters for a run, kept only while active. GameManager resets them at each start.
/// </summary>
public class DebugManager : MonoBehaviour
{
    public bool active;
    public float startTime;
    public int goldenAppleCount;
    public int powerUpCount;

    public static DebugManager instance;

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
