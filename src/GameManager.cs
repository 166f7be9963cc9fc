/*
 * Central game state singleton that keeps score, lives and the started, paused and over flags,
 * which other scripts read through instance. Pickups and misses arrive through CollectItem and
 * MissItem, which route into UpdateScore and UpdateLife. UpdateLife redraws the life bar and, at
 * exactly zero lives, starts the GameOver coroutine. That coroutine raises GameOverEvent, clears
 * the falling apples and saves a beaten high score to PlayerPrefs. Start must run before any of
 * this, because it fills the life bar lists and caches the animators. Camera shake and a coloured
 * screen flash give hit and heal feedback, and a few UI methods change resolution and shadows and
 * take screenshots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    #region Parameters
    [Header("Score Parameters")]
    public int score;
    /// <summary>
    /// Best score, loaded from the HIGH_SCORE PlayerPrefs key in Start and compared with score only
    /// at game over.
    /// </summary>
    int highScore = 0;
    public Text scoreText;
    public Transform target;
    public float flyToScoreSpeed;

    [Header("Life Parameters")]
    public int curLife;
    public int maxLife;
    public Transform lifeHolder;
    public float collectForBonus;

    [Header("Gameplay Parameters")]
    public float speedMod;
    /// <summary>
    /// Read by PowerUpObject, which divides it to decide how fast a new pickup falls.
    /// </summary>
    public float totalSpawned;
    public bool isHighScore;
    
    [Header("GUI")]
    public GameObject gameOverPanel;
    public GameObject ratePanel;
    public GameObject newHighScorePanel;
    public Text scoreGameOverText;
    public Text highScoreGameOverText;
    public LifeAddedUIScript lifeAddUI;
    public Animator logoAnim;
    Animator scoreAnim;
    public GameObject resumePanel;
    public Text resumeCountdownText;
    Animator resumeCountdownAnimator;
    
    [Header("Camera Shake Parameteres")]
    public float duration;
    public float power;

    [Header("Damage Overlay Parameters")]
    public float flashDuration;
    public Image flashImage;
    public Color32 damageColor;
    public Color32 healColor;

    /// <summary>
    /// Set by the first GameManager to wake; other scripts reach score, lives and flags through it.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Count of items gathered toward the next bonus life; it is a float so that UpdateLifeBar's
    /// division gives a fraction.
    /// </summary>
    float collected;
    /// <summary>
    /// Set by a miss and cleared when lives are full again; collections build toward a bonus life
    /// only while it is set.
    /// </summary>
    bool collectBonus;
    /// <summary>
    /// lifeBar and lifeBarAnim are filled together in Start, one entry per lifeHolder child, so
    /// index i in both lists is the same slot.
    /// </summary>
    List<Image> lifeBar = new List<Image>();
    List<Animator> lifeBarAnim = new List<Animator>();
    Transform mainCam;
    /// <summary>
    /// Camera position taken in Start; Shake offsets from it and returns the camera to it.
    /// </summary>
    Vector3 cameraStartPos;
    public GameObject ss_button;

    #endregion

    #region Delegates
    public delegate void GameOverDelegate();
    /// <summary>
    /// Raised at the start of GameOver, before apples are cleared and the final score is shown.
    /// </summary>
    public event GameOverDelegate GameOverEvent;

    #endregion

    #region Properties
    public Animator ScoreAnim
    {
        get
        {
            return scoreAnim;
        }
    }

    public bool IsGameStarted
    {
        get;
        set;
    }

    public bool IsGamePaused
    {
        get;
        set;
    }

    public bool IsGameOver
    {
        get;
        set;
    }

    public Vector3 ScorePos
    {
        get
        {
            return target.position;
        }
    }
    #endregion

    void Awake()
    {
        // The first instance claims the static slot; a later one removes only this component and
        // leaves its GameObject in place.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    void Start()
    {
        scoreText.gameObject.SetActive(false);

        // check if we have a high score, set it
        if (PlayerPrefs.HasKey("HIGH_SCORE"))
        {
            highScore = PlayerPrefs.GetInt("HIGH_SCORE");
        }
        else
        {
            // With no saved value, writing 0 creates the key so that later reads find it.
            UpdateHighScore(0);
        }
        resumeCountdownAnimator = resumeCountdownText.GetComponent<Animator>();
        IsGameStarted = false;
        IsGamePaused = false;
        IsGameOver = false;
        mainCam = Camera.main.transform;
        cameraStartPos = mainCam.localPosition;
        Application.targetFrameRate = 30;

        foreach (Transform child in lifeHolder)
        {
            // Takes the second Image found under each child (the search includes the child
            // itself), so every slot needs at least two Images; this is the one tinted and filled.
            lifeBar.Add(child.GetComponentsInChildren<Image>()[1]);
            lifeBarAnim.Add(child.GetComponent<Animator>());
        }

        scoreAnim = scoreText.GetComponent<Animator>();
    }

    void Update()
    {
        // check if key esc pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Restarts play after a game over; unlike StartGame it also hides the game-over panel, cancels
    /// any running power-up, restarts game music and clears the debug counters.
    /// </summary>
    public void ResetGame()
    {
        UpdateScore(0);
        curLife = maxLife;
        score = 0;
        gameOverPanel.SetActive(false);
        collected = 0;
        UpdateLifeBar();
        PowerUpManager.instance.CancelPowerUp();
        IsGameOver = false;
        SoundManager.instance.PlayMusic(MusicState.GAME);
        if(DebugManager.instance.active)
        {
            DebugManager.instance.startTime = Time.time;
            DebugManager.instance.goldenAppleCount = 0;
            DebugManager.instance.powerUpCount = 0;
        }
    }

    public void StartGame(GameObject sender)
    {
        // First start from the menu: plays the logo's start animation, shows the score and hides
        // the button that sent the call.
        logoAnim.SetBool("StartGame", true);
        scoreText.gameObject.SetActive(true);
        sender.gameObject.SetActive(false);
        IsGameStarted = true;
        IsGameOver = false;
        UpdateScore(0);
        curLife = maxLife;
        score = 0;
        collected = 0;
        UpdateLifeBar();
        if (DebugManager.instance.active)
        {
            DebugManager.instance.startTime = Time.time;
        }
    }

    public void PauseResumeGame()
    {
        // Only ever resumes: the paused flag clears at once, but while a game is running time
        // stays frozen until the two-second countdown ends.
        if (IsGameStarted)
        {
            IsGamePaused = false;
            resumePanel.SetActive(true);
            StartCoroutine(ResumeWithDelay(2));
        }
        else
        {
            IsGamePaused = false;
            Time.timeScale = 1;
        }

    }

    /// <summary>
    /// Shows delay, delay-1 and so on down to 1, one per real second, then restores time; with
    /// delay 2 the text reads "2", then "1", and play resumes after two seconds. Real-time waits
    /// are needed because scaled waits do not advance while Time.timeScale is 0.
    /// </summary>
    public IEnumerator ResumeWithDelay(int delay)
    {
        for (int i = delay; i > 0; i--)
        {
            resumeCountdownText.text = i.ToString();
            resumeCountdownAnimator.Play(0);
            yield return new WaitForSecondsRealtime(1f);
        }
        Time.timeScale = 1;
        resumePanel.SetActive(false);
    }

    public void CollectItem(int scoreVal, int lifeVal)
    {
        UpdateScore(score + scoreVal);
        // Life after the pickup, capped at maxLife: with maxLife 3, curLife 2 and lifeVal 2, it is
        // 3.
        int newLife = curLife + lifeVal < maxLife ? curLife + lifeVal : maxLife;
        // A healing pickup while hurt shows heal feedback and restarts the bonus count.
        if (lifeVal > 0 && curLife < maxLife)
        {
            collected = 0;
            lifeAddUI.ShowMe();
            SoundManager.instance.PlaySFXSound(AudioState.POWERUP);
            StartCoroutine(ScreenFlash(healColor));
            UpdateLife(newLife);
        }
        else
        {
            // A plain pickup, or a heal at full life, counts toward the bonus. UpdateLife runs
            // before the check, so a pickup that fills lives turns the bonus off first.
            collected++;
            UpdateLife(newLife);
            // With collectForBonus 5, the fifth pickup since the last miss or bonus gives one
            // extra life and restarts the count.
            if (collectBonus && (collected % collectForBonus == 0))
            {
                collected = 0;
                lifeAddUI.ShowMe();
                UpdateLife(curLife + 1);
                SoundManager.instance.PlaySFXSound(AudioState.POWERUP);
                StartCoroutine(ScreenFlash(healColor));
            }
        }
    }

    public void MissItem()
    {
        // A missed item shakes the camera, flashes the damage colour, restarts the bonus count
        // from zero and takes one life.
        StartCoroutine(Shake());
        StartCoroutine(ScreenFlash(damageColor));
        EnableBonus();
        UpdateLife(curLife-1);
    }

    public void UpdateScore(int newScore)
    {
        score = newScore;
        scoreText.text = newScore.ToString();
    }

    /// <summary>
    /// Slots below curLife are full, slots above it are hidden, and the slot at curLife is tinted
    /// and shows bonus progress. Example: curLife 2, collectForBonus 4, collected 1 with the bonus
    /// on gives slots 0 and 1 full, slot 2 a quarter filled and slot 3 hidden. A negative curLife
    /// leaves the bar unchanged.
    /// </summary>
    public void UpdateLifeBar()
    {
        if (curLife >= 0)
        {
            for (int i = 0; i < lifeBar.Count; i++)
            {
                if (i < curLife)
                {
                    lifeBar[i].color = new Color(1f, 1f, 1f, 1f);
                    lifeBar[i].fillAmount = 1f;
                }
                else if (i > curLife)
                {
                    lifeBar[i].color = new Color(1f, 1f, 1f, 0f);
                }
                else if(i == curLife)
                {
                    lifeBar[i].color = new Color(0.75f, 1f, 1f, 1f);
                    lifeBar[i].fillAmount = collectBonus? collected / collectForBonus : 1f;
                    if(collected > 0)
                    {
                        // Plays the slot's collect animation whenever some progress has been made.
                        lifeBarAnim[i].SetTrigger("Collect");
                    }
                }
            }
        }
    }

    public void UpdateLife(int newLife)
    {
        // Reaching maxLife ends bonus collection; only a value of exactly 0 starts GameOver.
        curLife = newLife;
        if (curLife == maxLife)
        {
            DisableBonus();
        }
        UpdateLifeBar();
        if (curLife == 0)
            StartCoroutine(GameOver());
    }

    public void EnableBonus()
    {
        collectBonus = true;
        collected = 0;
    }

    public void DisableBonus()
    {
        collectBonus = false;
    }

    /// <summary>
    /// Runs once lives reach zero. A beaten high score is saved at once and its panel shows for
    /// five scaled seconds before the game-over panel; otherwise the end music plays and the panel
    /// appears right away.
    /// </summary>
    public IEnumerator GameOver()
    {
        IsGameOver = true;
        //call event
        if (GameOverEvent != null)
        {  // if alguem esta escutando o evento, envie-o. 
            GameOverEvent();
        }
        PowerUpManager.instance.CancelPowerUp();

        // destroy all apples to avoid score leecher
        GameObject[] apples = GameObject.FindGameObjectsWithTag("Apple");
        foreach (GameObject apple in apples)
        {
            // Every object tagged Apple must carry an Apple component, or GetComponent returns
            // null here.
            apple.GetComponent<Apple>().Die();
        }

        if (highScore < score)
        {
            // isHighScore stays true only while the high score panel is shown and is cleared at
            // the end.
            isHighScore = true;
            newHighScorePanel.SetActive(true);
            SoundManager.instance.PlayMusic(MusicState.HIGHSCORE);
            UpdateHighScore(score);
            yield return new WaitForSeconds(5f);
            newHighScorePanel.SetActive(false);
        }
        else SoundManager.instance.PlayMusic(MusicState.END);

        gameOverPanel.SetActive(true);
        ratePanel.SetActive(true);
        scoreGameOverText.text = "Final Score: " + score.ToString();
        highScoreGameOverText.text = "High Score: " + highScore.ToString();
        isHighScore = false;
    }

    /// <summary>
    /// Each frame moves the camera to a random point within power of its start position, for
    /// duration seconds of scaled time or until the game is paused, then puts it back.
    /// </summary>
    IEnumerator Shake()
    {
        float elapsed = 0.0f;

        while (elapsed < duration && !IsGamePaused)
        {
            elapsed += Time.deltaTime;
            mainCam.localPosition = cameraStartPos + Random.insideUnitSphere * power;
            yield return null;
        }

        mainCam.localPosition = cameraStartPos;
    }

    IEnumerator ScreenFlash(Color32 color)
    {
        float elapsed = 0f;
        flashImage.gameObject.SetActive(true);
        flashImage.color = color;
        Color32 targetColor = new Color32(color.r, color.g, color.b, 0);
        while (elapsed < flashDuration)
        {
            elapsed += Time.deltaTime;
            // Each frame lerps from the current colour with a growing t, so the fade speeds up;
            // with flashDuration 0.5, after 0.25 s each step covers half the remaining way, and
            // once t reaches 1 the colour is fully transparent.
            flashImage.color = Color32.Lerp(flashImage.color, targetColor, elapsed / flashDuration);
            yield return null;
        }
        // Forces full transparency whatever the last step left.
        flashImage.color = new Color(0, 0, 0, 0);
        flashImage.gameObject.SetActive(false);
    }
    #region GraphicConfigs
    /// <summary>
    /// Portrait resolutions, given as width then height, in full screen.
    /// </summary>
    public void Set720p()
    {
        Screen.SetResolution(720, 1280, true);
    }

    public void Set540p()
    {
        Screen.SetResolution(540, 960, true);
    }

    public void Set1080p()
    {
        Screen.SetResolution(1080, 1920, true);
    }

    public void SetShadows()
    {
        // Toggles the first Light found between no shadows and hard shadows.
        Light sun = FindObjectOfType<Light>();
        if (sun.shadows == LightShadows.None)
            sun.shadows = LightShadows.Hard;
        else
            sun.shadows = LightShadows.None;
    }
    #endregion
    /// <summary>
    /// Keeps the field and the saved HIGH_SCORE value in step.
    /// </summary>
    private void UpdateHighScore(int value)
    {
        highScore = value;
        PlayerPrefs.SetInt("HIGH_SCORE", highScore);
    }

    public void TakeScreenShot(GameObject sender)
    {
        ss_button = sender;
        // Hides the button's parent so it is left out of the captured image;
        // UnhideScreenShotButton shows it again a second later through the stored ss_button.
        ss_button.transform.parent.gameObject.SetActive(false);
        // The name uses the local hour, minute and second, so two shots taken in the same second
        // share a file name.
        string fileName = "screenshot" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + ".png";
        ScreenCapture.CaptureScreenshot(fileName);
        Invoke("UnhideScreenShotButton", 1f);
    }

    void UnhideScreenShotButton()
    {
        ss_button.transform.parent.gameObject.SetActive(true);
    }
}
