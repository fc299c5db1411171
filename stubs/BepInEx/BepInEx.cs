// Stand-in for BepInEx 5: the plug-in base class with its config file and log, config entries
// read from and written to "<config folder>/<GUID>.cfg", and a log source printing to the console.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    public static class Paths
    {
        /// The host sets it before loading plug-ins.
        public static string ConfigPath { get; set; } = Path.Combine("BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = (BepInPlugin)GetType().GetCustomAttributes(typeof(BepInPlugin), false).Single();
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
            Logger = new ManualLogSource(info.Name);
        }

        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        internal string Section;
        internal string Key;
        internal string Description;
        internal abstract string DefaultText { get; }
        internal abstract string ValueText { get; set; }
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private readonly ConfigFile _file;
        private readonly T _default;
        private T _value;

        internal ConfigEntry(ConfigFile file, T defaultValue)
        {
            _file = file;
            _default = _value = defaultValue;
        }

        public event EventHandler SettingChanged;

        /// A new value is written to the file, then announced.
        public T Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                _file.Save();
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override string DefaultText => Text(_default);

        internal override string ValueText
        {
            get { return Text(_value); }
            set { _value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value); }
        }

        /// <summary>
        /// Strings are written as they are, so a value holding a line break spills onto further
        /// lines of the file; BepInEx's converter escapes such characters instead.
        /// </summary>
        private static string Text(T value) => value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value);
    }

    public sealed class ConfigFile
    {
        private readonly List<ConfigEntryBase> _entries = new List<ConfigEntryBase>();
        private readonly Dictionary<string, string> _stored = new Dictionary<string, string>();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath)) return;
            string section = "";
            foreach (string raw in File.ReadAllLines(configPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    int equals = line.IndexOf('=');
                    _stored[section + "." + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public string ConfigFilePath { get; }

        /// Takes the value already in the file, if it reads as a T, and writes the file.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Each call makes a new entry even for a section and key already bound, so the key is
            // then written twice; BepInEx instead returns the entry already bound.
            ConfigEntry<T> entry = new ConfigEntry<T>(this, defaultValue) { Section = section, Key = key, Description = description };
            string stored;
            if (_stored.TryGetValue(section + "." + key, out stored))
            {
                // An unreadable stored value is dropped silently and the default kept; BepInEx
                // also keeps the default but logs a warning.
                try { entry.ValueText = stored; }
                catch (Exception) { }
            }
            _entries.Add(entry);
            Save();
            return entry;
        }

        internal void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            using (StreamWriter writer = new StreamWriter(ConfigFilePath))
                foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(entry => entry.Section))
                {
                    writer.WriteLine("[" + section.Key + "]");
                    writer.WriteLine();
                    foreach (ConfigEntryBase entry in section)
                    {
                        writer.WriteLine("## " + entry.Description.Replace("\n", "\n## "));
                        writer.WriteLine("# Default value: " + entry.DefaultText);
                        writer.WriteLine(entry.Key + " = " + entry.ValueText);
                        writer.WriteLine();
                    }
                }
        }
    }
}

namespace BepInEx.Logging
{
    public sealed class ManualLogSource
    {
        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public string SourceName { get; }

        public void LogInfo(object data) => Log("Info", data);

        public void LogWarning(object data) => Log("Warning", data);

        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data) => Console.WriteLine("[{0,-7}:{1}] {2}", level, SourceName, data);
    }
}
