using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace QuaroRio
{
    /// <summary>Stored values, kept by the engine's PlayerPrefs; Save writes them out.</summary>
    public static class Storage
    {
        public static int GetInt(string key, int value = 0) { return PlayerPrefs.GetInt(key, value); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

        public static bool GetBool(string key, bool value = false) { return PlayerPrefs.GetInt(key, value ? 1 : 0) != 0; }

        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

        public static void Save() { PlayerPrefs.Save(); }
    }

    public static class Math
    {
        /// <summary>The value kept between min and max.</summary>
        public static int Range(int value, int min, int max) { return value < min ? min : value > max ? max : value; }

        /// <summary>From min to max, both included.</summary>
        public static int Random(int min, int max)
        {
            return min <= max ? UnityEngine.Random.Range(min, max + 1) : UnityEngine.Random.Range(max, min + 1);
        }

        public static float Random(float min, float max) { return UnityEngine.Random.Range(min, max); }

        /// <summary>True with the given chance in percent.</summary>
        public static bool Probably(int percent) { return UnityEngine.Random.Range(0, 100) < percent; }
    }

    /// <summary>Times in whole seconds since 1970 (UTC).</summary>
    public static class Times
    {
        public static int Now() { return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        public static int Minutes(int minutes) { return minutes * 60; }

        /// <summary>Whole minutes until time.</summary>
        public static int MinutesLeft(int time) { return (time - Now()) / 60; }

        /// <summary>The seconds part (0..59) of the time left; negative once time has passed.</summary>
        public static int SecondsLeft(int time)
        {
            var left = time - Now();
            return left < 0 ? left : left % 60;
        }

        /// <summary>Two digits at least: 5 gives "05".</summary>
        public static string Decorate(int value) { return value.ToString("00", CultureInfo.InvariantCulture); }
    }

    public static class Vibration
    {
        public enum Style { Light, Medium, Heavy }

        public static void Vibrate(Style style) { Handheld.Vibrate(); }
    }

    public static class String_Extensions
    {
        /// <summary>Splits at the separator and trims each part; empty parts are kept.</summary>
        public static string[] TrimSplit(this string value, char separator)
        {
            var parts = value.Split(separator);
            for (var i = 0; i < parts.Length; i++) parts[i] = parts[i].Trim();
            return parts;
        }

        /// <summary>The number in the string, 0 when there is none.</summary>
        public static int ToInt(this string value)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            return (int)value.ToFloat();
        }

        public static float ToFloat(this string value)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;
        }

        /// <summary>"rrggbb" or "rrggbbaa", with or without '#'.</summary>
        public static Color ToColor(this string hex)
        {
            hex = hex.Trim().TrimStart('#');
            float Part(int i) => i + 2 <= hex.Length ? int.Parse(hex.Substring(i, 2), NumberStyles.HexNumber) / 255f : 1f;
            return new Color(Part(0), Part(2), Part(4), Part(6));
        }
    }

    public static class List_Extensions
    {
        /// <summary>Any one item of the list.</summary>
        public static T Random<T>(this IList<T> list) { return list[UnityEngine.Random.Range(0, list.Count)]; }
    }

    public static class MeshRenderer_Extensions
    {
        static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        /// <summary>Puts the texture at a Resources path on the renderer's material.</summary>
        public static void SetTexture(this MeshRenderer renderer, string path)
        {
            renderer.material.mainTexture = Load(path);
        }

        public static void SetTexture(this MeshRenderer renderer, string property, string path)
        {
            renderer.material.SetTexture(property, Load(path));
        }

        static Texture2D Load(string path)
        {
            if (!textures.TryGetValue(path, out var texture)) textures[path] = texture = Resources.Load<Texture2D>(path);
            return texture;
        }
    }
}
