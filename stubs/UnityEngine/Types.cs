// Stand-in for the Unity engine: its values, time, random numbers, attributes and PlayerPrefs, with the
// members that the scripts and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 v)
        {
            return new Vector2(-v.x, -v.y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return a + -b;
        }

        // t is clamped between 0 and 1
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 one { get { return new Vector3 { x = 1, y = 1, z = 1 }; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red { get { return new Color { r = 1, a = 1 }; } }
        public static Color white { get { return new Color { r = 1, g = 1, b = 1, a = 1 }; } }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        // Each frame is a fixed step of 1/60 s
        public static float deltaTime { get { return timeScale / 60f; } }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        // max is left out
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, where Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    // Keeps its keys in a file beside the program: Save writes it and the next run reads it
    public static class PlayerPrefs
    {
        private static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, string> keys = File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            return keys.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            keys[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            // Strings and floats share one table here, so text stored with SetString that is no
            // number makes GetFloat throw, where Unity gives the default.
            return keys.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            keys[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void DeleteAll()
        {
            keys.Clear();
        }

        public static void Save()
        {
            File.WriteAllLines(path, keys.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
