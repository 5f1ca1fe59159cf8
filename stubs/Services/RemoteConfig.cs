// Stands in for the remote-config server: the values come from a local JSON object file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public static class RemoteConfig
    {
        static string path;
        static Dictionary<string, string> values;

        /// <summary>The JSON file: env REMOTE_CONFIG, else remote-config.json beside the assembly. Setting it reloads.</summary>
        public static string Path
        {
            get => path ??= Environment.GetEnvironmentVariable("REMOTE_CONFIG") is string p && p.Length > 0
                ? p : System.IO.Path.Combine(AppContext.BaseDirectory, "remote-config.json");
            set { path = value; values = null; }
        }

        /// <summary>The value as an invariant string (bools as true/false, objects and arrays as JSON); null when absent.</summary>
        public static string GetValue(string key)
        {
            values ??= Load();
            return key != null && values.TryGetValue(key, out var v) ? v : null;
        }

        static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(Path)) { Console.Error.WriteLine("[RemoteConfig] no file " + Path); return result; }
            foreach (var p in JObject.Parse(File.ReadAllText(Path)).Properties())
                result[p.Name] = p.Value switch
                {
                    JValue { Type: JTokenType.Boolean } b => (bool)b ? "true" : "false",
                    JValue { Type: JTokenType.Null } => null,
                    JValue v => Convert.ToString(v.Value, CultureInfo.InvariantCulture),
                    var other => other.ToString(Formatting.None),
                };
            return result;
        }
    }
}
