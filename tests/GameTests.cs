/*
 * Drives the game end to end by sending text commands to Host (wait, click, tap, catch, miss,
 * scroll, key), then checks either the text screen that comes back or fields of the game's own
 * objects, such as GameManager.instance and Spawner.instance. xUnit builds a new GameTests for
 * each test. So before every test the constructor points PlayerPrefs at a fresh file and calls
 * Host.Start, and after it Dispose removes that file. Most tests first wait 0.8 s before they use
 * the start screen. Play adds a start click and one second of play on top of that wait.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test runs the start program's own scenes through its commands, as a player would, and reads
/// what it prints; the rules' tests call the game's scripts in those scenes.
/// </summary>
public class GameTests : IDisposable
{
    public GameTests()
    {
        // A new GUID in the name gives each test its own prefs file, so a high score saved in one
        // test is never read by another. PlayerPrefs.path is static, so it is set before
        // Host.Start; anything that later reads or writes prefs then goes to the new file.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Host.Start();
    }

    /// <summary>
    /// File.Delete throws nothing when the file is missing. That is the case for tests that never
    /// save a pref, since in the stub only SetInt writes the file.
    /// </summary>
    public void Dispose() => File.Delete(PlayerPrefs.path);

    /// <summary>
    /// ToList runs every command, in order, before Last takes the final output. Calling Last
    /// directly on the projected array can call Host.Do for the last command only. With no
    /// commands, Last throws.
    /// </summary>
    static string Do(params string[] commands) => commands.Select(Host.Do).ToList().Last();

    static GameManager Game => GameManager.instance;

    /// <summary>
    /// Evaluated afresh at each use, so every read lists the apples and power-ups present at that
    /// moment.
    /// </summary>
    static GameObject[] Falling => Engine.objects.Where(g => g.tag == "Apple" || g.tag == "PowerUp").ToArray();

    /// <summary>
    /// Opens the game scene and starts a game in which one item has been dropped; the spawner
    /// drops power-ups and golden apples only as often as asked.
    /// </summary>
    static string Play(float powerUpChance = 0, float goldenAppleChance = 0)
    {
        Do("wait 0.8");
        // The chances are set after the wait and before the start click, so the item dropped in
        // the first second of play already uses them.
        Spawner.instance.powerUpChance = powerUpChance;
        Spawner.instance.goldenAppleChance = goldenAppleChance;
        return Do("click start", "wait 1");
    }

    [Fact]
    public void LoadingShowsPercentageAndTurnsThenOpensTheGame()
    {
        // Takes up to thirty steps of 0.03 s. TakeWhile is lazy, so stepping stops at the first
        // screen that shows startButton, and screens keeps only the loading screens before it. The
        // first is at 00%, and the last is at 100% with its ring full. A count below 30 means the
        // start screen came within 0.9 s.
        var screens = Enumerable.Range(0, 30).Select(i => Do("wait 0.03")).TakeWhile(s => !s.Contains("startButton")).ToList();
        Assert.StartsWith("Progress: \"00%\"", screens[0]);
        Assert.StartsWith("Progress: \"100%\"\nRing [fill 1, turned", screens.Last());
        Assert.True(screens.Count < 30 && Advertisement.testMode);
    }

    [Fact]
    public void StartShowsScoreAndFullLivesAndHidesTheButton()
    {
        string screen = Do("wait 0.8", "click start");
        Assert.Contains("Logo animates StartGame\nScore: \"0\"", screen);
        Assert.Contains("Life3Fill [fill 1]", screen);
        // The button is gone after the first click, so a second click gets the host's message
        // instead of restarting the game.
        Assert.Equal("the start button is not on screen\n", Do("click start"));
    }

    [Fact]
    public void TapSlidesThePlayerClampedAndNotBeforeTheStartOrOverUI()
    {
        // Before the start, a tap leaves the player at x 0. After the start, the same tap at (540,
        // 640) moves it to 3.25.
        Assert.Contains("player x 0 |", Do("wait 0.8", "tap 540 640"));
        Do("click start");
        Assert.Contains("player x 3.25 |", Do("tap 540 640"));
        // A tap at the left edge takes the player to -5 and no further. The later tap at (650,
        // 1210) leaves it there after 0.2 s, so that point does not steer the player.
        Assert.Contains("player x -5 |", Do("tap 0 900", "wait 0.2"));
        Assert.Contains("player x -5 |", Do("tap 650 1210", "wait 0.2"));
    }

    [Fact]
    public void SpawnerDropsItemsOnlyDuringPlayWithLessDragAsMoreAreSpawned()
    {
        // Two seconds on the start screen drop nothing, while two seconds of play drop two items,
        // each with drag 4.
        Do("wait 0.8", "wait 2");
        Assert.Empty(Falling);
        Do("click start", "wait 2");
        Assert.Equal(2, Game.totalSpawned);
        Assert.All(Falling, g => Assert.Equal(4f, g.GetComponent<Rigidbody>().drag));
        // totalSpawned is set directly, as though 20 items had already dropped. The next drop's
        // drag is then 4 / 2.25, about 1.7778, checked to four places. At 100 the drag is 0.5.
        Game.totalSpawned = 20;
        Do("wait 1");
        Assert.Equal(4 / 2.25f, Falling.Last().GetComponent<Rigidbody>().drag, 4);
        Game.totalSpawned = 100;
        Do("wait 1");
        Assert.Equal(0.5f, Falling.Last().GetComponent<Rigidbody>().drag);
    }

    [Fact]
    public void CaughtAppleScoresAndPlaysCollect()
    {
        Play();
        string screen = Do("catch");
        Assert.Contains("Score: \"1\"", screen);
        Assert.Contains("heard COLLECT", screen);
        // The stub Animator stores a trigger as its count of pulls, so 1 means Collect fired
        // exactly once. The caught apple has left the field.
        Assert.Equal(1, Object.FindObjectOfType<PlayerMovement>().GetComponentInChildren<Animator>().parameters["Collect"]);
        Assert.Empty(Falling);
    }

    [Fact]
    public void LifeItemHealsOnlyBelowMaxAndBonusLifeComesAfterCollectForBonusCatches()
    {
        Play();
        // Trace: at the full 3 lives, CollectItem(5, 1) changes nothing and shows no LifeAdded.
        // After a miss (2 lives), the same call restores 3 and shows +1. After another miss, the
        // first CollectItem(1, 0) brings Life3Fill to 0.2. Four such calls still leave 2 lives,
        // and the fifth makes 3 and plays POWERUP.
        Game.CollectItem(5, 1);
        Assert.Equal(3, Game.curLife);
        Assert.DoesNotContain("LifeAdded", Host.Show());
        Game.MissItem();
        Game.CollectItem(5, 1);
        Assert.Equal(3, Game.curLife);
        Assert.Contains("LifeAdded: \"+1\"", Host.Show());
        Game.MissItem();
        Game.CollectItem(1, 0);
        Assert.Contains("Life3Fill [fill 0.2]", Host.Show());
        for (int i = 0; i < 3; i++) Game.CollectItem(1, 0);
        Assert.Equal(2, Game.curLife);
        Game.CollectItem(1, 0);
        Assert.Equal(3, Game.curLife);
        Assert.Contains("heard POWERUP", Host.Show());
    }

    [Fact]
    public void MissedAppleCostsALifeWithShakeAndFlash()
    {
        Play();
        string screen = Do("miss");
        // Assert.NotEqual compares with Equals, which is exact, so any camera offset at all from
        // (0, 4, -20) counts as a shake.
        Assert.Equal(2, Game.curLife);
        Assert.Contains("Life3Fill [fill 0]\n", screen);
        Assert.Contains("Flash [fill 1]", screen);
        Assert.NotEqual(new Vector3(0, 4, -20), Camera.main.transform.position);
    }

    [Fact]
    public void GameOverWithANewHighScoreShowsItsPanelSavesItThenTheScores()
    {
        Play();
        // A score of 1 against a prefs file with no HIGH_SCORE is a new high score. The third miss
        // ends the game: its panel and HIGHSCORE music show first, the score is already saved, and
        // nothing is left falling.
        Do("catch", "wait 2");
        Game.MissItem();
        Game.MissItem();
        string screen = Do("miss");
        Assert.Contains("NewHighScorePanel", screen);
        Assert.Contains("music HIGHSCORE", screen);
        Assert.DoesNotContain("GameOverPanel", screen);
        Assert.Empty(Falling);
        Assert.Equal(1, PlayerPrefs.GetInt("HIGH_SCORE"));
        // Five seconds later the new-high-score panel has given way to the game-over panel,
        // showing the final and high scores beside the rate panel.
        screen = Do("wait 5");
        Assert.DoesNotContain("NewHighScorePanel", screen);
        Assert.Contains("GameOverPanel [fill 1]\nFinalScore: \"Final Score: 1\"\nHighScore: \"High Score: 1\"", screen);
        Assert.Contains("RatePanel", screen);
        Assert.Empty(Falling);
    }

    [Fact]
    public void TiedScoreIsNoNewHighScoreAndReplayRestoresTheGame()
    {
        // The saved 1 is written to this test's own file before play. Catching one apple only ties
        // it, so the game ends with END music and no new-high-score panel.
        PlayerPrefs.SetInt("HIGH_SCORE", 1);
        Play();
        Do("catch");
        Game.MissItem();
        Game.MissItem();
        Game.MissItem();
        string screen = Host.Show();
        Assert.DoesNotContain("NewHighScorePanel", screen);
        Assert.Contains("HighScore: \"High Score: 1\"", screen);
        Assert.Contains("music END", screen);
        // Replay resets the score and lives, hides the game-over panel and plays GAME music.
        screen = Do("click replay");
        Assert.Contains("Score: \"0\"", screen);
        Assert.Contains("Life3Fill [fill 1]", screen);
        Assert.DoesNotContain("GameOverPanel", screen);
        Assert.Contains("music GAME", screen);
    }

    [Fact]
    public void ResumeAfterTheStartCountsDownInRealTimeWhileTimeIsFrozen()
    {
        Play();
        Assert.Contains("HelpWindow", Do("click pause"));
        Assert.True(Game.IsGamePaused);
        // After a pause during play, resume counts down 2, then 1, on one-second waits.
        string screen = Do("click resume");
        Assert.Contains("Countdown: \"2\"", screen);
        Assert.DoesNotContain("HelpWindow", screen);
        Assert.Contains("Countdown: \"1\"", Do("wait 1"));
        screen = Do("wait 1");
        Assert.DoesNotContain("Countdown", screen);
        // Host output ends with a newline, as the start-button message shows, so [^2] is the last
        // text line. That is the status line, which begins with the time scale, back at 1 once the
        // countdown is gone.
        Assert.StartsWith("time scale 1 |", screen.Split('\n')[^2]);
    }

    [Fact]
    public void PauseBeforeTheStartResumesAtOnceAndReopeningRandomizesThePauseText()
    {
        Do("wait 0.8", "click pause");
        // Before the start, pause freezes time and resume restores it at once, with no countdown.
        // Opening and closing help leaves time at 1.
        Assert.Equal(0, Time.timeScale);
        Assert.DoesNotContain("Countdown", Do("click resume"));
        Assert.Equal(1, Time.timeScale);
        Do("click help", "click closehelp");
        Assert.Equal(1, Time.timeScale);
        Do("click help");
        // The stub Animator keeps every parameter that is set, so the key Blend shows that
        // reopening help set it.
        Assert.True(Object.FindObjectOfType<RandomizePauseTextAnim>().GetComponent<Animator>().parameters.ContainsKey("Blend"));
    }

    [Fact]
    public void PowerUpRunsItsTimerIgnoresASecondPickupAndEnds()
    {
        Play(powerUpChance: 1);
        // With powerUpChance 1 the caught item is a power-up, and the buff icon and a full rocket
        // show.
        string screen = Do("catch");
        Assert.Contains("BuffIcon", screen);
        Assert.Contains("Rocket [fill 1]", screen);
        // One second on, the timer reads 0.89, and after a second catch exactly one item is still
        // falling.
        screen = Do("wait 1", "catch");
        Assert.Contains("Timer [fill 0.89]", screen);
        Assert.Single(Falling);
        screen = Do("wait 7");
        Assert.Contains("BuffIcon animates Ending", screen);
        Assert.Contains("Clock [fill 1, turned 292]", screen);
        // After a miss and two more seconds the buff is over, and the miss has cost no life.
        screen = Do("miss", "wait 2");
        Assert.DoesNotContain("BuffIcon", screen);
        Assert.DoesNotContain("Rocket", screen);
        Assert.Equal(3, Game.curLife);
    }

    [Fact]
    public void GraphicsSettingsSetTheResolutionAndToggleShadows()
    {
        Do("wait 0.8");
        // Each resolution button sets the size shown on the status line. The first shadows click
        // shows None and the next shows Hard.
        Assert.Contains("540x960", Do("click 540p"));
        Assert.Contains("1080x1920", Do("click 1080p"));
        Assert.Contains("720x1280 | ads on in test mode | player x 0 | music none | shadows None", Do("click 720p", "click shadows"));
        Assert.Contains("shadows Hard", Do("click shadows"));
    }

    [Fact]
    public void ScreenshotIsWrittenWithItsButtonsHiddenForASecond()
    {
        var before = Directory.GetFiles(".", "screenshot*.png");
        Assert.DoesNotContain("screenshotButton", Do("wait 0.8", "click screenshot"));
        // Except drops files that were there before, so Single fails unless the click wrote
        // exactly one new screenshot. The file is deleted before the name check, so a failed match
        // leaves nothing behind.
        var taken = Directory.GetFiles(".", "screenshot*.png").Except(before).Single();
        File.Delete(taken);
        Assert.Matches(@"screenshot\d{6}\.png$", taken);
        // The button is off screen right after the click and back after a second.
        Assert.Contains("screenshotButton", Do("wait 1"));
    }

    [Fact]
    public void EscapeQuits()
    {
        Do("wait 0.8", "key Escape");
        // In the stub, Application.Quit only sets Engine.quit.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HelpVideoPlaysWhenShownAndPausesWhenHidden()
    {
        Assert.Contains("video playing", Do("wait 0.8", "click help"));
        var video = Object.FindObjectOfType<VideoPlayer>();
        // The stub VideoPlayer is prepared at once when it has a clip. Closing help pauses the
        // video, and reopening help plays it again.
        Assert.True(Object.FindObjectOfType<HelpManager>().ready);
        Do("click closehelp");
        Assert.False(video.isPlaying);
        Do("click help");
        Assert.True(video.isPlaying);
    }

    [Fact]
    public void HelpDemoMovesThePlayerWhileTimeIsFrozen()
    {
        Do("wait 0.8", "click help");
        // Takes eight samples, half a second apart, of everything after "demo x " (the rest of the
        // screen, not only the number). More than two distinct samples show the demo moving while
        // timeScale stays 0.
        var seen = Enumerable.Range(0, 8).Select(i => Do("wait 0.5").Split("demo x ")[1]).Distinct();
        Assert.True(seen.Count() > 2);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void ScrollArrowsHideNearTheirEnds()
    {
        Do("wait 0.8", "click help");
        // At 0.05 only UpArrow shows, at 0.5 both arrows show, and at 0.95 UpArrow is gone.
        string screen = Do("scroll 0.05");
        Assert.Contains("UpArrow", screen);
        Assert.DoesNotContain("DownArrow", screen);
        screen = Do("scroll 0.5");
        Assert.Contains("UpArrow", screen);
        Assert.Contains("DownArrow", screen);
        Assert.DoesNotContain("UpArrow", Do("scroll 0.95"));
    }

    [Fact]
    public void SceneryTurnsTheWindmillAndFireworksSound()
    {
        string screen = Do("wait 0.8");
        Assert.Contains("heard FIREWORK", screen);
        // FIREWORK is heard within the first 0.8 s. Three seconds later the windmill line no
        // longer reads spin 1, tilt 0.
        Assert.DoesNotContain("windmill spin 1, tilt 0", Do("wait 3"));
    }
}
