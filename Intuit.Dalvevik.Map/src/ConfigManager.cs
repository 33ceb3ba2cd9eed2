using System;
using System.Collections.Generic;
using System.IO;
using Intuit.Dalvevik.Map.Base.Config;
using Intuit.Dalvevik.Map.Config;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Hands out the application's configurations by name. A name is an XML file path; a
    /// relative one is taken from the application folder. Each file is read once and the same
    /// configuration is handed out afterwards.
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// The key of the setting that lists the configuration's items (Item elements with
        /// Section and file attributes).
        /// </summary>
        public const string ConfigSettingsKey = "Intuit.Dalvevik.Map.ConfigSettings";

        private static readonly ConfigManager sInstance = new ConfigManager();
        private readonly Dictionary<string, XmlConfiguration> myConfigurations = new Dictionary<string, XmlConfiguration>(StringComparer.OrdinalIgnoreCase);

        private ConfigManager()
        {
        }

        public static ConfigManager Instance
        {
            get { return sInstance; }
        }

        public static IBaseConfiguration GetConfiguration(string name)
        {
            return sInstance.Get(name);
        }

        public static string GetString(string name, string key, string defaultValue)
        {
            return sInstance.Get(name).GetString(key, defaultValue);
        }

        public static bool GetBoolean(string name, string key, bool defaultValue)
        {
            return sInstance.Get(name).GetBoolean(key, defaultValue);
        }

        public static string GetStringUsingXPath(string name, string key, string xpath, string defaultValue)
        {
            return sInstance.Get(name).GetStringUsingXPath(key, xpath, defaultValue);
        }

        /// <summary>
        /// Sets the key and stores the configuration at once.
        /// </summary>
        public static void SetString(string name, string key, string value)
        {
            XmlConfiguration config = sInstance.Get(name);
            config.SetString(key, value);
            config.Store();
        }

        /// <summary>
        /// Sets the key and stores the configuration at once.
        /// </summary>
        public static void SetBoolean(string name, string key, bool value)
        {
            XmlConfiguration config = sInstance.Get(name);
            config.SetBoolean(key, value);
            config.Store();
        }

        /// <summary>
        /// Writes the configuration to the file of name; it becomes the one handed out for name.
        /// </summary>
        public void StoreConfiguration(string name, IBaseConfiguration configuration)
        {
            XmlConfiguration config = configuration as XmlConfiguration;
            if (config == null)
            {
                throw new ArgumentException("Only configurations from ConfigManager can be stored", "configuration");
            }
            lock (myConfigurations)
            {
                myConfigurations[PathOf(name)] = config;
            }
            config.Store();
        }

        private XmlConfiguration Get(string name)
        {
            string path = PathOf(name);
            lock (myConfigurations)
            {
                XmlConfiguration config;
                if (!myConfigurations.TryGetValue(path, out config))
                {
                    myConfigurations[path] = config = new XmlConfiguration(path);
                }
                return config;
            }
        }

        private static string PathOf(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            return Path.IsPathRooted(name) ? name : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }
    }
}
