// Stands in for Unity: PlayerPrefs, kept in memory; Save writes them to a file that the next run reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, float> values;

        // Where Save writes; the PLAYERPREFS_PATH setting points it elsewhere.
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        private static Dictionary<string, float> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, float>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                            values[line[0]] = float.Parse(line[1], CultureInfo.InvariantCulture);
                    }
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value.ToString("R", CultureInfo.InvariantCulture)));

        // Drops what is in memory; the next read loads the saved file, as a new run would.
        internal static void Reset() => values = null;
    }
}
