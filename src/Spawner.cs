/*
 * Drops falling items at a fixed game-time interval while a game is running. Update adds scaled
 * deltaTime to timer only while the game has started and is neither paused nor over, so a time
 * scale of 0 also halts spawning. Spawn picks an item with one roll, clones it above the play area
 * and adds one to totalSpawned, which later apples read for their drag.
 */
using UnityEngine;

/// <summary>
/// Drops apples, golden apples and power-ups from above during play, every spawnInterval scaled
/// seconds, and counts them in GameManager.totalSpawned. The items read the speed parameters.
/// </summary>
public class Spawner : MonoBehaviour
{
    [Header("Spawn Parameters")]
    public GameObject apple;
    public GameObject goldenApple;
    public GameObject[] powerUps;
    public float goldenAppleChance;
    public float powerUpChance;
    public float spawnInterval;
    public float spawnRangeX;
    public float spawnHeight;

    [Header("Speed Parameters")]
    public float appleSpeedIncreaseEach;
    public float appleInitialDrag;
    public float appleSpeedMod;
    public float appleMinSpeed;

    public static Spawner instance;

    float timer;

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

    void Update()
    {
        if (!GameManager.instance.IsGameStarted || GameManager.instance.IsGamePaused || GameManager.instance.IsGameOver)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= spawnInterval)
        {
            // Any overshoot past spawnInterval is dropped rather than carried into the next
            // interval.
            timer = 0;
            Spawn();
        }
    }

    void Spawn()
    {
        float roll = Random.Range(0f, 1f);
        // The int Random.Range excludes its upper bound, so every index stays within powerUps.
        GameObject item = roll < powerUpChance ? powerUps[Random.Range(0, powerUps.Length)]
                        : roll < powerUpChance + goldenAppleChance ? goldenApple : apple;
        Instantiate(item, new Vector3(Random.Range(-spawnRangeX, spawnRangeX), spawnHeight, 0), Quaternion.identity);
        GameManager.instance.totalSpawned++;
    }
}
