/*
 * Builds the game's scenes in code. Register gives Engine one builder per scene index, and
 * Engine.Load runs that builder while Engine.building is set, so the SetActive and AddComponent
 * calls inside run no Awake or OnEnable until Load wakes the active roots afterwards. Each builder
 * clears buttons first, creates objects with the helpers below and wires the game scripts by
 * setting their public fields. Button records each clickable object under a short name for the
 * host's click command. Prefab objects leave the scene and serve only as templates for Spawner's
 * Instantiate calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// The game's two scenes, built in code as the engine would load them from its scene files: scene 0
/// is the loading screen, scene 1 the game. UI places are screen fractions from the bottom left.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The open scene's buttons by name, with what a click on each calls.
    /// </summary>
    public static readonly Dictionary<string, (GameObject button, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

    public static void Register()
    {
        Engine.Register(0, Loading);
        Engine.Register(1, Game);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent?.transform;
        // An object made inactive keeps its scripts asleep after Load, since Load wakes only
        // active roots and Toggle skips children whose activeSelf is false. A later
        // SetActive(true) wakes them.
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// With the default corners both anchors are 0,0; full-screen panels pass 0,0,1,1.
    /// </summary>
    static Image Panel(string name, GameObject parent, bool active = true, float x0 = 0, float y0 = 0, float x1 = 0, float y1 = 0)
    {
        var image = Make(name, parent, active).AddComponent<Image>();
        image.anchorMin = new Vector2(x0, y0);
        image.anchorMax = new Vector2(x1, y1);
        return image;
    }

    static Text Label(string name, GameObject parent, string text, bool active = true)
    {
        var label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static void Button(string name, GameObject parent, float x0, float y0, float x1, float y1, Action<GameObject> click)
    {
        // The object is named with a Button suffix, so start becomes startButton, while the
        // dictionary key is the bare name. A later Button with the same name replaces the earlier
        // entry.
        var button = Panel(name + "Button", parent, true, x0, y0, x1, y1).gameObject;
        // The handler receives the button's own object, which is what gm.StartGame and
        // gm.TakeScreenShot are given.
        buttons[name] = (button, () => click(button));
    }

    static GameObject Prefab(string name, string tag)
    {
        var item = Make(name, tag: tag);
        item.AddComponent<Rigidbody>();
        item.AddComponent<Collider>();
        // Engine.Prefab removes the template from Engine.objects, so it never gets frames,
        // contacts or Show lines. Instantiate still copies every component but its Transform,
        // including an Apple or PowerUpObject added after this returns.
        Engine.Prefab(item);
        return item;
    }

    /// <summary>
    /// Gives one clip per name in Enum.GetNames order, which follows the members' values, so
    /// SoundManager's index (int)state picks the clip named after that state when the values run 0,
    /// 1, 2 and so on.
    /// </summary>
    static AudioClip[] Clips<T>() => Enum.GetNames(typeof(T)).Select(n => new AudioClip { name = n }).ToArray();

    static void Loading()
    {
        // Clearing drops the previous scene's buttons, whose objects Load has already destroyed.
        buttons.Clear();
        var loading = Make("Loading");
        var circle = loading.AddComponent<Circle>();
        loading.AddComponent<LoadGame>();
        circle.loadText = Label("Progress", loading, "");
        circle.ring = Panel("Ring", loading).transform;
        // Circle.RotateProgress subtracts rotateStep from the ring's z angle, so each poll turns
        // it 30 degrees and Show prints "turned 330" after the first.
        circle.rotateStep = 30;
    }

    static void Game()
    {
        buttons.Clear();
        var camera = Make("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 4, -20);
        // Show reports the first active Light's shadows setting, which starts here as Hard.
        Make("Sun").AddComponent<Light>().shadows = LightShadows.Hard;
        Make("EventSystem").AddComponent<EventSystem>();
        // The miss command pairs an item with this Ground object, and Apple counts contact with
        // the Ground tag as a miss.
        Make("Ground", tag: "Ground").AddComponent<Collider>();

        var player = Make("Player", tag: "Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        player.AddComponent<PlayerMovement>().moveLimit = 5;
        Make("Model", player).AddComponent<Animator>();
        Make("CollectEffect", player).AddComponent<ParticleSystem>();

        // Windmill must be the pivot's child because Show reads the tilt from
        // windmill.transform.parent and the spin from the windmill's own Animator speed.
        var windmill = Make("Windmill", Make("WindmillPivot"));
        windmill.AddComponent<Animator>();
        var scenery = Make("Scenery").AddComponent<WindmillRandomizer>();
        scenery.windmill = windmill;
        scenery.minRotTimeInterval = scenery.minTiltTimeInterval = 2;
        scenery.maxRotTimeInterval = scenery.maxTiltTimeInterval = 6;
        scenery.minRotSpeed = 0.5f;
        scenery.maxRotSpeed = 2;
        scenery.maxAngleTilt = 15;
        var fireworks = Make("Fireworks");
        var sparks = fireworks.AddComponent<ParticleSystem>();
        sparks.loop = true;
        sparks.duration = 4;
        sparks.Play();
        fireworks.AddComponent<PlaySoundOnBirth>().soundToPlay = new AudioClip { name = "FIREWORK" };

        var managers = Make("Managers");
        var sound = managers.AddComponent<SoundManager>();
        sound.musicSource = managers.AddComponent<AudioSource>();
        // Music and effects use separate AudioSources, and Show names musicSource's clip.
        sound.sfxSource = managers.AddComponent<AudioSource>();
        sound.musicClips = Clips<MusicState>();
        sound.sfxClips = Clips<AudioState>();
        // SoundManager reads SettingsManager.instance.SoundVolume for every effect it plays, so
        // both sit on the same Managers object.
        managers.AddComponent<SettingsManager>();
        managers.AddComponent<DebugManager>();
        var gm = managers.AddComponent<GameManager>();
        var powerUps = managers.AddComponent<PowerUpManager>();
        var spawner = managers.AddComponent<Spawner>();
        spawner.apple = Prefab("Apple", "Apple");
        spawner.apple.AddComponent<Apple>().scoreVal = 1;
        spawner.goldenApple = Prefab("GoldenApple", "Apple");
        var golden = spawner.goldenApple.AddComponent<Apple>();
        golden.scoreVal = 5;
        golden.lifeVal = 1;
        spawner.powerUps = new[] { Prefab("RocketItem", "PowerUp") };
        spawner.powerUps[0].AddComponent<PowerUpObject>();
        // A roll below 0.1 drops the rocket, a roll below 0.2 a golden apple, and anything else a
        // plain apple.
        spawner.goldenAppleChance = spawner.powerUpChance = 0.1f;
        spawner.spawnInterval = 1;
        spawner.spawnRangeX = 5;
        spawner.spawnHeight = 15;
        // Each Apple's drag is appleInitialDrag divided by appleSpeedMod raised to the number of
        // whole tens spawned, floored at appleMinSpeed. After 25 spawns it is 4 / 1.5² ≈ 1.78, and
        // from 60 spawns 4 / 1.5⁶ ≈ 0.35 is raised to 0.5.
        spawner.appleSpeedIncreaseEach = 10;
        spawner.appleInitialDrag = 4;
        spawner.appleSpeedMod = 1.5f;
        spawner.appleMinSpeed = 0.5f;

        var canvas = Make("Canvas");
        gm.logoAnim = Make("Logo", canvas).AddComponent<Animator>();
        Button("start", canvas, 0.3f, 0.45f, 0.7f, 0.55f, gm.StartGame);
        gm.scoreText = Label("Score", canvas, "0");
        gm.target = gm.scoreText.transform;
        // maxLife must be set before the loop below, which makes one slot per life, Life1 to
        // Life3, each with an Animator and a Fill child.
        gm.maxLife = 3;
        gm.collectForBonus = 5;
        gm.lifeHolder = Make("Lives", canvas).transform;
        for (int i = 1; i <= gm.maxLife; i++)
        {
            var slot = Panel("Life" + i, gm.lifeHolder.gameObject).gameObject;
            slot.AddComponent<Animator>();
            Panel("Life" + i + "Fill", slot);
        }
        gm.lifeAddUI = Label("LifeAdded", canvas, "+1", false).gameObject.AddComponent<LifeAddedUIScript>();
        gm.flashImage = Panel("Flash", canvas, false);
        gm.flashDuration = 0.5f;
        // Alpha 128 of 255 makes both flash colours about half transparent.
        gm.damageColor = new Color32(255, 0, 0, 128);
        gm.healColor = new Color32(0, 255, 0, 128);
        gm.duration = gm.power = 0.3f;
        gm.resumePanel = Panel("ResumePanel", canvas, false).gameObject;
        gm.resumeCountdownText = Label("Countdown", gm.resumePanel, "");
        gm.resumeCountdownText.gameObject.AddComponent<Animator>();
        gm.newHighScorePanel = Panel("NewHighScorePanel", canvas, false).gameObject;
        // The game-over panel covers the screen. Replay is its child, so the click command refuses
        // replay until the panel is active.
        gm.gameOverPanel = Panel("GameOverPanel", canvas, false, 0, 0, 1, 1).gameObject;
        gm.scoreGameOverText = Label("FinalScore", gm.gameOverPanel, "");
        gm.highScoreGameOverText = Label("HighScore", gm.gameOverPanel, "");
        Button("replay", gm.gameOverPanel, 0.3f, 0.3f, 0.7f, 0.4f, b => gm.ResetGame());
        gm.ratePanel = Panel("RatePanel", canvas, false).gameObject;

        powerUps.buffIcon = Panel("BuffIcon", canvas, false).gameObject;
        powerUps.buffIcon.AddComponent<Animator>();
        powerUps.clock = Panel("Clock", powerUps.buffIcon).gameObject;
        powerUps.timerImage = Panel("Timer", powerUps.buffIcon);
        powerUps.powerUpBar.Add(new PowerUp { powerUp = Panel("Rocket", canvas, false).gameObject, duration = 10, sprite = new Sprite() });

        var settings = Make("Settings", canvas);
        // The settings buttons form one row along the bottom, each 0.16 of the width wide,
        // starting every 0.18.
        Button("screenshot", settings, 0.02f, 0.02f, 0.18f, 0.08f, gm.TakeScreenShot);
        Button("540p", settings, 0.2f, 0.02f, 0.36f, 0.08f, b => gm.Set540p());
        Button("720p", settings, 0.38f, 0.02f, 0.54f, 0.08f, b => gm.Set720p());
        Button("1080p", settings, 0.56f, 0.02f, 0.72f, 0.08f, b => gm.Set1080p());
        Button("shadows", settings, 0.74f, 0.02f, 0.9f, 0.08f, b => gm.SetShadows());

        var helpRoot = Make("Help", canvas);
        var help = helpRoot.AddComponent<HelpManager>();
        var window = help.helpWindow = Panel("HelpWindow", helpRoot, false, 0, 0, 1, 1).gameObject;
        Button("help", canvas, 0.3f, 0.33f, 0.7f, 0.43f, b => help.OnOpenWindow());
        // Pause sets the paused flag, which stops Spawner, before opening the help window. Resume
        // hides the window itself before calling PauseResumeGame.
        Button("pause", canvas, 0.85f, 0.92f, 0.98f, 0.98f, b =>
        {
            gm.IsGamePaused = true;
            help.OnOpenWindow();
        });
        Button("resume", window, 0.3f, 0.1f, 0.7f, 0.18f, b =>
        {
            window.SetActive(false);
            gm.PauseResumeGame();
        });
        Button("closehelp", window, 0.85f, 0.92f, 0.98f, 0.98f, b => help.OnCloseWindow());
        var pausedText = Label("PausedText", window, "PAUSED").gameObject;
        pausedText.AddComponent<Animator>();
        pausedText.AddComponent<RandomizePauseTextAnim>();
        var video = Make("Video", window).AddComponent<StreamVideo>();
        video.image = video.gameObject.AddComponent<RawImage>();
        video.videoToPlay = new VideoClip();
        var demo = Make("DemoTap", window);
        demo.AddComponent<ParticleSystem>();
        var demoAnimation = demo.AddComponent<HelpInputScriptedAnimation>();
        // Demo taps range over x from -4 to 4 and up to y 3. DemoPlayer is the object whose x Show
        // prints as demo x.
        demoAnimation.minX = -4;
        demoAnimation.maxX = 4;
        demoAnimation.maxY = 3;
        demoAnimation.player = Make("DemoPlayer", window);
        // HelpList holds the ScrollRect that the scroll command moves; the up arrow starts hidden
        // and the down arrow shown.
        var list = Make("HelpList", window);
        list.AddComponent<ScrollRect>();
        var arrows = list.AddComponent<ScrollRectPosition>();
        arrows.upArrow = Panel("UpArrow", list, false).gameObject;
        arrows.downArrow = Panel("DownArrow", list).gameObject;
    }
}
