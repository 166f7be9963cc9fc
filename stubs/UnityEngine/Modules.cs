// Stand-in for the Unity engine's modules, which can't be had here: camera, light, animation,
// physics bodies, particles, audio, screen, settings storage, scenes, UI and video, with only the
// members the game's scripts use. Nothing is rendered, simulated or heard: each keeps what it is
// told, so that the host program can show it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60;
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>
        /// A perspective camera: the screen point's z is the distance in front of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = p.z * (float)Math.Tan(fieldOfView * Math.PI / 360), w = h * Screen.width / Screen.height;
            return transform.position + transform.rotation * new Vector3((2 * p.x / Screen.width - 1) * w, (2 * p.y / Screen.height - 1) * h, p.z);
        }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Component
    {
        public LightShadows shadows;
    }

    /// <summary>
    /// Keeps the parameters the scripts set: bools and floats as set, triggers as a count of pulls.
    /// </summary>
    public class Animator : Component
    {
        public float speed = 1;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = (parameters.GetValueOrDefault(name) as int? ?? 0) + 1;
        public void Play(int stateNameHash) { }
        public void Play(string stateName) { }
    }

    public enum ForceMode { VelocityChange }

    /// <summary>
    /// No physics runs: forces are not applied, and contacts come from the host.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public bool isKinematic;

        public void AddForce(Vector3 force) { }
        public void AddTorque(Vector3 torque, ForceMode mode) { }
    }

    public class Collider : Component { }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    /// <summary>
    /// No particles are drawn. A playing system gives birth at its start and, when it loops, every
    /// duration seconds after; particleCount is 1 on the frame of a birth. It runs in real time.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public int particleCount { get; private set; }
        double start;
        int born;

        public void Play()
        {
            isPlaying = true;
            start = Time.real;
            born = -1;
        }

        internal void Tick()
        {
            int cycle = (int)((Time.real - start) / duration);
            if (!loop && cycle > 0) isPlaying = false;
            particleCount = isPlaying && cycle != born ? 1 : 0;
            born = cycle;
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }

    /// <summary>
    /// Nothing is heard: the names of the clips played are kept in heard, for the host to show.
    /// </summary>
    public class AudioSource : Component
    {
        public static readonly List<string> heard = new List<string>();
        public AudioClip clip;

        public void Play() => heard.Add(clip.name);
        public void PlayOneShot(AudioClip clip, float volumeScale) => heard.Add(clip.name);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => heard.Add(clip.name);
    }

    public static class Screen
    {
        public static int width = 720, height = 1280;
        public static bool fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static void Quit() => Engine.quit = true;
    }

    /// <summary>
    /// Kept in a text file, one key=value a line, written at each change.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        static Dictionary<string, int> Read() => File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Read().ContainsKey(key);
        public static int GetInt(string key) => Read().GetValueOrDefault(key);

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// There is no renderer: the file holds a blank 1x1 image.
        /// </summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(filename, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
    }

    /// <summary>
    /// A background scene load: its progress rises a step each frame and waits at 0.9 until
    /// activation is allowed; the scene is then built.
    /// </summary>
    public class AsyncOperation
    {
        internal int index;
        public float progress { get; internal set; }
        public bool isDone => progress == 1;
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.loading = new AsyncOperation { index = sceneBuildIndex };
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element. It takes pointer hits inside anchorMin to anchorMax, in screen fractions from
    /// the bottom left; where both are zero it takes none. There is no layout.
    /// </summary>
    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public Vector2 anchorMin, anchorMax;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class ScrollRect : Component
    {
        public class ScrollRectEvent
        {
            Action<Vector2> listeners;
            public void AddListener(Action<Vector2> call) => listeners += call;
            internal void Invoke(Vector2 value) => listeners?.Invoke(value);
        }

        public readonly ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 position = new Vector2(0, 1);

        public Vector2 normalizedPosition
        {
            get => position;
            set
            {
                position = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Component
    {
        public static EventSystem current => Object.FindObjectOfType<EventSystem>();

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            float x = eventData.position.x / Screen.width, y = eventData.position.y / Screen.height;
            raycastResults.AddRange(Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<UI.Graphic>())
                .Where(e => e.anchorMin.x <= x && x <= e.anchorMax.x && e.anchorMin.y <= y && y <= e.anchorMax.y && e.anchorMax.x > 0)
                .Select(e => new RaycastResult { gameObject = e.gameObject }));
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip }
    public enum VideoAudioOutputMode { None }
    public class VideoClip : Object { }

    /// <summary>
    /// No decoder: a player with a clip is prepared at once, and its texture is blank.
    /// </summary>
    public class VideoPlayer : Component
    {
        public bool playOnAwake, isLooping;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        public VideoClip clip;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        public void Prepare()
        {
            isPrepared = clip != null;
            texture = new Texture();
        }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
    }
}
