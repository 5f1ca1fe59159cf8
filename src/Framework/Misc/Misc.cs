using UnityEngine;

namespace QuaroRio.Misc
{
    public static class Json
    {
        /// <summary>The JSON resource of that name (Resources/NAME.json) read into T; default when missing.</summary>
        public static T Get<T>(string name)
        {
            var asset = Resources.Load<TextAsset>(name);
            return asset ? JsonUtility.FromJson<T>(asset.text) : default;
        }
    }

    public static class Settings
    {
        /// <summary>The remote-config key that holds the song list.</summary>
        public static string GetSongConfig() { return "song_config"; }
    }
}
