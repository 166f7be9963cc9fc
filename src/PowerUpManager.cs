/*
 * Runs at most one timed power-up at a time. A pickup calls SetActivePowerUp, which is ignored
 * while one is active. StartTimer switches on the entry's object and the buff icon, then repeats
 * UpdateTimer every timerResolution seconds. Each tick drains the timer image, turns the clock
 * and, near the end, sets the icon's Ending animation. At duration, CancelPowerUp undoes all of
 * this; GameManager also calls it on reset and at game over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the power-up bar: the object switched on while it is active, how long it lasts and
/// its timer sprite.
/// </summary>
[System.Serializable]
public class PowerUp
{
    public bool obj;
    public GameObject powerUp;
    public float duration;
    public Sprite sprite;
}


public class PowerUpManager : MonoBehaviour
{
    #region Parameters
    public List<PowerUp> powerUpBar = new List<PowerUp>();
    public GameObject clock;
    public GameObject buffIcon;
    public Image timerImage;

    bool isPowerUpActive;
    PowerUp activePowerUp;

    /// <summary>
    /// Seconds added per UpdateTimer call; it must match the InvokeRepeating interval so that timer
    /// tracks elapsed time.
    /// </summary>
    float timerResolution = 0.05f;
    float timer;
    Animator buffAnim;

  
    #endregion

    #region Singleton
    public static PowerUpManager instance;
    #endregion

    #region Properties

    public bool IsPowerUpActive
    {
        get
        {
            return isPowerUpActive;
        }

    }
    #endregion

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

    // Use this for initialization
    void Start()
    {
        isPowerUpActive = false;
        buffAnim = buffIcon.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    bool isGameActive()
    {
        // False while paused, before the game starts or after game over.
        if (GameManager.instance.IsGamePaused
         || !GameManager.instance.IsGameStarted
         || GameManager.instance.IsGameOver)
        {
            return false;
        }
        return true;
    }

    public void SetActivePowerUp(int index)
    {
        if (!isPowerUpActive)
        {
            // index must fall within powerUpBar.
            activePowerUp = powerUpBar[index];
            timerImage.sprite = powerUpBar[index].sprite;
            StartTimer();
        }
    }

    public void StartTimer()
    {
        activePowerUp.powerUp.SetActive(true);
        buffIcon.SetActive(true);
        isPowerUpActive = true;
        timer = 0;
        InvokeRepeating("UpdateTimer", 0f, timerResolution);
    }

    public void UpdateTimer()
    {
        // timer advances by a fixed step per call rather than by measured time.
        timer += timerResolution;
        float t = activePowerUp.duration - timer;
        // The Ending animation starts with two seconds or less left.
        if (t <= 2f)
        {
            buffAnim.SetBool("Ending", true);
        }
        // With duration 10 and timer 5, the fill is 0.5 and the clock is turned 180°.
        timerImage.fillAmount = 1 - (timer / activePowerUp.duration);
        clock.transform.localRotation = Quaternion.Euler(clock.transform.localRotation.eulerAngles.x,
                                                         clock.transform.localRotation.eulerAngles.y,
                                                         timer / activePowerUp.duration * 360);
        if (timer >= activePowerUp.duration)
        {
            CancelPowerUp();
        }
    }

    public void CancelPowerUp()
    {
        if (isPowerUpActive)
        {
            activePowerUp.powerUp.SetActive(false);
            isPowerUpActive = false;
            activePowerUp = null;
            timerImage.fillAmount = 0;
            buffAnim.SetBool("Ending", false);
            buffIcon.SetActive(false);
            clock.transform.localRotation = Quaternion.Euler(clock.transform.localRotation.eulerAngles.x,
                                                            clock.transform.localRotation.eulerAngles.y,
                                                            0);
            // Stops the repeating tick; the whole method does nothing when no power-up is active.
            CancelInvoke("UpdateTimer");
        }
    }
}
