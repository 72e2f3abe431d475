// Stand-in for the Unity engine: assets, renderers, Animator, AudioSource, 2D physics parts, scenes, Debug, Application.
using System;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Vector2 size = new(1, 1);
        public Sprite sprite;
    }

    // Clips are art: the current state's length is a field set in the layout.
    public class Animator : Behaviour
    {
        public float length;
        public string state, trigger;
        public void SetTrigger(string name) => trigger = name;
        public void Play(string stateName) => state = stateName;
        // Clips are art: one length from the layout, so evaluating the state changes nothing here.
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new(length);
    }
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(float length) { this.length = length; }
        public float length { get; }
    }

    // No sound device here: it keeps the state only.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute, loop;
        bool paused;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; paused = false; }
        public void Stop() { isPlaying = paused = false; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { paused = false; isPlaying = true; } }
    }

    public class Rigidbody2D : Component { public float gravityScale = 1f; }
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }
    // World box: transform.position + offset, of size (no rotation or scale).
    public class BoxCollider2D : Collider2D { public Vector2 size = new(1, 1); }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer and a fixed identifier, where Unity reports the running platform and
        /// the app's own identifier.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string identifier => "com.yourcompany.game";
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                // The path comes from the PERSISTENT_DATA_PATH variable or a folder under local
                // application data, created on each read, where Unity picks a per-platform
                // location.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "Game");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        // No browser here.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped, where Unity keeps it in a header field for the Inspector to
    /// draw.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }
    public enum LoadSceneMode { Single, Additive }

    // Loads at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed, then sceneLoaded.
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        internal static void Raise(string name) => sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
