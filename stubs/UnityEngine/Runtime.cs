// Stand-in for the rest of the Unity engine runtime the scripts call (UnityEngine and
// UnityEngine.SceneManagement): Time, the legacy Input with keys and axes the host sets, Cursor,
// Debug (to standard error), PlayerPrefs kept in a file, Application, audio (sounds played are
// recorded for the host), Camera, the Animator state model with clip events, Gizmos, the
// inspector attributes and SceneManager. Only the members the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static long frame;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public enum KeyCode { Joystick1Button0 = 350, Joystick1Button3 = 353, Joystick1Button8 = 358 }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Host: the key goes down in the next frame, for that frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }
        /// <summary>Host: the axis holds this value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        internal static void Reset() { pressed.Clear(); down.Clear(); axes.Clear(); }
        internal static void BeginFrame() { down.UnionWith(pressed); pressed.Clear(); }
        internal static void EndFrame() { down.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Unlike Unity, GetAxis returns the host's value at once, with no smoothing from the Input
        /// Manager's sensitivity and gravity. An axis that was never set gives 0 here, where Unity
        /// throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        /// <summary>Where the log goes: standard error unless the host says otherwise.</summary>
        public static TextWriter writer = Console.Error;
        public static void Log(object message) { writer.WriteLine(message); }
        public static void LogError(object message) { writer.WriteLine("Error: " + message); }
        /// <summary>
        /// DrawRay draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class UnassignedReferenceException : Exception { }

    /// <summary>Saved values, written to the file at path on each change.</summary>
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values;

        public static string path
        {
            get { return file ?? Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Path.GetTempPath(), "treasure-battle.prefs"); }
            set { file = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('\t')))
                            values[line.Split('\t')[0]] = line.Split('\t')[1];
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Each change is written to the file at once, where Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save() { File.WriteAllLines(path, Values.Select(kv => kv.Key + "\t" + kv.Value)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends the run.</summary>
        public static bool isQuitting { get; internal set; }
        /// <summary>
        /// Quit only sets the flag here; Unity closes the player.
        /// </summary>
        public static void Quit() { isQuitting = true; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { Record(clip); }
        public void Play() { Record(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { Record(clip); }
        static void Record(AudioClip clip)
        {
            if (clip != null) Engine.sounds.Add(clip.name);
        }
    }

    public class AudioListener : Behaviour { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public static Camera main
        {
            get { return Engine.ActiveObjects().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AnimationClip : Object { }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;
        /// <summary>
        /// This is the .NET string hash of the bare state name, not Animator.StringToHash of the
        /// full path as in Unity, so it matches no hash made by Unity's method.
        /// </summary>
        public int fullPathHash { get { return state.GetHashCode(); } }
        /// <summary>
        /// IsTag compares with the state's name, where Unity compares with the tag given to the
        /// state in the controller.
        /// </summary>
        public bool IsTag(string tag) { return state == tag; }
    }

    /// <summary>A clip event of the scene's: at the state's time (seconds), the method is sent to the object.</summary>
    [Serializable]
    public class ClipEvent
    {
        public string state;
        public float time;
        public string method;
    }

    /// <summary>Parameters, and a one-second state that each trigger or CrossFade starts, named after it.</summary>
    public class Animator : Behaviour
    {
        public List<ClipEvent> events = new List<ClipEvent>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state { get; private set; } = "Idle";
        float stateTime;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetTrigger(string name) { Play(name); }
        /// <summary>
        /// The transition time is ignored: the state changes at once, with no blend.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        void Play(string stateName)
        {
            state = stateName;
            stateTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state, normalizedTime = stateTime };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
        }

        internal void Step(float deltaTime)
        {
            if (!enabled) return;
            float from = stateTime;
            stateTime += deltaTime;
            string playing = state;
            foreach (ClipEvent e in events.Where(e => e.state == playing && e.time >= from && e.time < stateTime).ToList())
                gameObject.SendMessage(e.method);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the named scene at the end of the frame, through the host's builder.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
