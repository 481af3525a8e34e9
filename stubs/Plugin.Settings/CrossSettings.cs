// Stand-in for Xam.Plugins.Settings (Plugin.Settings): string settings kept as a JSON file in the
// personal folder. The file is read on every get, so a value stored by another process, or
// before a restart, is seen.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);

        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        static readonly object FileLock = new object();

        static string FilePath
        {
            get
            {
                // The personal folder ($HOME/Documents on Linux) is made when it is missing.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "Plugin.Settings.json");
            }
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (FileLock)
            {
                return Read().TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (FileLock)
            {
                var values = Read();
                if (values.TryGetValue(key, out string old) && old == value)
                {
                    return false;
                }
                values[key] = value;

                var path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var temporary = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
                File.WriteAllText(temporary, JsonConvert.SerializeObject(values, Formatting.Indented));
                if (File.Exists(path))
                {
                    File.Replace(temporary, path, null);
                }
                else
                {
                    File.Move(temporary, path);
                }
                return true;
            }
        }

        static Dictionary<string, string> Read()
        {
            var path = FilePath;
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }
    }
}
