/*
 * Drives the game from a console. Start sets invariant number formatting, resets the quit flag and
 * time scale, picks the resolution, registers the scene builders and loads scene 0, and Main then
 * prints the first screen. Each input line goes to Do, which turns it into input fields, a direct
 * button call, an engine contact or a scroll. Do then runs one or more frames through Run and
 * returns Show's report. The loop ends at end of input or once Engine.quit is set.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

/// <summary>
/// The start program, doing the engine's part: it opens the loading screen, then reads commands
/// from standard input, one a line, runs the frames they take at 30 a second, and after each prints
/// what the screen shows. Escape ends it.
/// </summary>
public static class Host
{
    const float Step = 1f / 30;
    const string Usage = "commands: wait S, tap X Y, key NAME, click NAME, catch, miss, scroll V";

    public static void Main()
    {
        Start();
        Console.Write(Show());
        // quit is checked before reading, so a command that sets it ends the program without
        // waiting for another line.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
            Console.Write(Do(line));
    }

    /// <summary>
    /// Opens scene 0 with normal time and the first resolution.
    /// </summary>
    public static void Start()
    {
        // Parsing and ToString across the game then use '.' as the decimal mark, whatever the
        // machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Resetting quit and timeScale makes a second Start begin from the same state after a run
        // that quit or changed time.
        Engine.quit = false;
        Time.timeScale = 1;
        Screen.SetResolution(720, 1280, true);
        Scenes.Register();
        SceneManager.LoadScene(0);
    }

    static void Run(float seconds)
    {
        // The frame count is rounded: wait 1 runs 30 frames, while wait 0.01 or a negative wait
        // runs none. The loop also stops as soon as a frame sets quit.
        for (int i = 0; i < Math.Round(seconds / Step) && !Engine.quit; i++) Engine.Frame(Step);
    }

    /// <summary>
    /// Accepts exponent forms such as 1e-1 as well as 0.5.
    /// </summary>
    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    /// <summary>
    /// Inactive objects are skipped, so a hidden player or windmill leaves its part out of Show's
    /// status line.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

    /// <summary>
    /// Carries out one command and returns what the screen then shows, or a one-line answer.
    /// </summary>
    public static string Do(string line)
    {
        // An empty or blank line leaves no words, so command is null and the usage text is
        // returned.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        float x = 0, y = 0;
        if (command == "wait" && words.Length == 2 && Number(words[1], out x))
            Run(x);
        else if (command == "tap" && words.Length == 3 && Number(words[1], out x) && Number(words[2], out y))
        {
            // Press and release fall on separate frames because Engine.Frame clears the mouse
            // flags at the end of each frame, so a tap takes two frames.
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
            Run(Step);
            Input.mouseUp = true;
            Run(Step);
        }
        else if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key))
        {
            // Enum.TryParse also accepts digit strings, which IsDefined rejects when they name no
            // key. Names match case-sensitively, so "Space" works and "space" does not. The key is
            // down for one frame only.
            Input.key = key;
            Run(Step);
        }
        else if (command == "click" && words.Length == 2)
        {
            // buttons holds only the open scene's buttons, because each scene build clears it.
            if (!Scenes.buttons.TryGetValue(words[1], out var button)) return "no button " + words[1] + " here\n";
            // activeInHierarchy also fails when a parent is hidden, as replay is while the
            // game-over panel is off.
            if (!button.button.activeInHierarchy) return "the " + words[1] + " button is not on screen\n";
            // The handler is called directly, with no pointer position, and its effects are then
            // given one frame.
            button.click();
            Run(Step);
        }
        else if ((command == "catch" || command == "miss") && words.Length == 1)
        {
            // Engine.objects keeps creation order, so the oldest active apple or power-up is the
            // one caught or missed.
            var item = Engine.objects.FirstOrDefault(g => (g.tag == "Apple" || g.tag == "PowerUp") && g.activeInHierarchy);
            // catch pairs the item with the player and miss with the ground. Contact delivers
            // OnTriggerEnter to both sides, and Apple reacts to either tag.
            var other = GameObject.FindGameObjectsWithTag(command == "catch" ? "Player" : "Ground").FirstOrDefault();
            if (item == null || other == null) return "nothing is falling\n";
            Engine.Contact(item, other);
            Run(Step);
        }
        else if (command == "scroll" && words.Length == 2 && Number(words[1], out y))
        {
            // Only an active ScrollRect is found, so this works only while the help window is
            // open.
            var list = Object.FindObjectOfType<ScrollRect>();
            if (list == null) return "the help list is not on screen\n";
            list.normalizedPosition = new Vector2(0, y);
            Run(Step);
        }
        else return Usage + "\n";
        return Show();
    }

    /// <summary>
    /// Each active text with its words, each visible image or panel with its fill (and its turn),
    /// each animation flag that is on, then the state of the game.
    /// </summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (var g in Engine.objects.Where(g => g.activeInHierarchy))
        {
            var text = g.GetComponent<Text>();
            var image = g.GetComponent<Image>();
            // Lists the names of Animator parameters whose value is the boolean true; null when
            // the object has no Animator.
            var flags = g.GetComponent<Animator>()?.parameters.Where(p => p.Value is true).Select(p => p.Key).ToList();
            if (text != null) screen.AppendLine(g.name + ": \"" + text.text + "\"");
            // Fully transparent images are left out.
            if (image != null && image.color.a > 0)
            {
                float turn = g.transform.localRotation.eulerAngles.z;
                // A turn is shown only beyond half a degree either way from 0, so 30 prints
                // "turned 30" while 0.3 and 359.7 print nothing.
                screen.AppendLine(g.name + " [fill " + image.fillAmount.ToString("0.##") + (turn > 0.5f && turn < 359.5f ? ", turned " + turn.ToString("0") : "") + "]");
            }
            if (flags?.Count > 0) screen.AppendLine(g.name + " animates " + string.Join(", ", flags));
        }
        var player = Find("Player");
        var windmill = Find("Windmill");
        var video = Object.FindObjectOfType<VideoPlayer>();
        var demo = Find("DemoPlayer");
        screen.Append("time scale " + Time.timeScale + " | " + Screen.width + "x" + Screen.height);
        if (Advertisement.isInitialized) screen.Append(" | ads on" + (Advertisement.testMode ? " in test mode" : ""));
        if (player != null) screen.Append(" | player x " + player.transform.position.x.ToString("0.##"));
        if (SoundManager.instance != null) screen.Append(" | music " + (SoundManager.instance.musicSource.clip?.name ?? "none"));
        if (Object.FindObjectOfType<Light>() is Light sun) screen.Append(" | shadows " + sun.shadows);
        if (windmill != null)
            screen.Append(" | windmill spin " + windmill.GetComponent<Animator>().speed.ToString("0.##") + ", tilt " + windmill.transform.parent.localRotation.eulerAngles.y.ToString("0"));
        if (video != null) screen.Append(" | video " + (video.isPlaying ? "playing" : "paused"));
        if (demo != null) screen.Append(" | demo x " + demo.transform.position.x.ToString("0.##"));
        if (AudioSource.heard.Count > 0) screen.Append(" | heard " + string.Join(", ", AudioSource.heard));
        // Clearing after printing reports each sound once, in the first Show after it played.
        AudioSource.heard.Clear();
        return screen.AppendLine().ToString();
    }
}
