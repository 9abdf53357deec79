// A stand-in for Unity, not Unity: logging, saved settings, sound sources, lights, the cursor and
// the attributes the game's scripts carry. It plays no sound and draws no light.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);

        public static void LogWarning(object message) => System.Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => System.Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Values live in memory; Save writes them to the file that PLAYERPREFS_FILE names (by default
    /// playerprefs.txt in the user's local data folder), and a new run reads it back.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> _values;

        private static string FilePath =>
            System.Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
            ?? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "playerprefs.txt");

        private static Dictionary<string, float> Values => _values ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0f) => Values.GetValueOrDefault(key, defaultValue);

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
        }

        internal static void Reset() => _values = null;
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// A blank clip: it holds a name and no sound.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new() { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void Stop() => isPlaying = false;

        /// <summary>
        /// No sound is made: the host reads the last one-shot and the volume it would play at.
        /// </summary>
        public AudioClip LastOneShot { get; private set; }
        public float LastOneShotVolume { get; private set; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            LastOneShot = clip;
            LastOneShotVolume = volume * volumeScale;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
        public bool useColorTemperature;
        public float colorTemperature = 6570f;
    }

    public enum CursorLockMode
    {
        None,
        Locked,
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class RangeAttribute : System.Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class TextAreaAttribute : System.Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : System.Attribute
    {
        public string menuName { get; set; }
    }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type type)
        {
        }
    }
}
