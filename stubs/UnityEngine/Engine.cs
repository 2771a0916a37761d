// A plain stand-in for the Unity engine's services that the scripts use: the log, the saved
// preferences, the application's folder and language, and assets loaded from Resources folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Held in memory for the life of the program.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return ints.TryGetValue(key, out var value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static bool HasKey(string key)
        {
            return ints.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            ints.Remove(key);
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        Unknown
    }

    public static class Application
    {
        /// <summary>
        /// The folder the program runs from, where the build copies the Resources folders.
        /// </summary>
        public static string dataPath
        {
            get { return Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory); }
        }

        /// <summary>
        /// The user interface language of the operating system.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                // An English name such as "Russian (Russia)" starts with the language's name.
                var language = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(language, out SystemLanguage found) ? found : SystemLanguage.Unknown;
            }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// The first file named path with any extension in a Resources folder below dataPath, or
        /// null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (var folder in Directory.EnumerateDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
                foreach (var file in Directory.EnumerateFiles(folder, path + ".*"))
                    return new TextAsset(File.ReadAllBytes(file)) as T;
            return null;
        }
    }
}
