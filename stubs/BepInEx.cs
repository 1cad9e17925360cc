// Stand-in for BepInEx, the plug-in loader: its plug-in attributes, base class and config file.
using System;
using System.IO;
using BepInEx.Configuration;

namespace BepInEx
{
    public class BepInDependency : Attribute { public BepInDependency(string GUID) { } }
    public class BepInPlugin : Attribute { public BepInPlugin(string GUID, string Name, string Version) { } }
    public class BepInProcess : Attribute { public BepInProcess(string ProcessName) { } }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ConfigFile Config { get; } = new ConfigFile();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        /// <summary>
        /// Each entry gets its own section.key.cfg file here and the description is dropped;
        /// BepInEx writes one file per plugin.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            new ConfigEntry<T> { path = $"{section}.{key}.cfg", defaultValue = defaultValue };
    }

    public class ConfigEntry<T>
    {
        internal string path;
        internal T defaultValue;

        public T Value
        {
            get => File.Exists(path) ? (T)Convert.ChangeType(File.ReadAllText(path), typeof(T)) : defaultValue;
            set => File.WriteAllText(path, value.ToString());
        }
    }
}
