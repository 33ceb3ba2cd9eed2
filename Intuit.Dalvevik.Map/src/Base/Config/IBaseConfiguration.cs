namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// One configuration: keyed settings read from and stored to an XML file.
    /// </summary>
    public interface IBaseConfiguration
    {
        /// <summary>
        /// The XML file the configuration is read from and stored to.
        /// </summary>
        string XmlFilePathProperty { get; }

        /// <summary>
        /// The value of key, or defaultValue when the key is absent.
        /// </summary>
        string GetString(string key, string defaultValue);

        /// <summary>
        /// The value of key as a boolean, or defaultValue when the key is absent or not a boolean.
        /// </summary>
        bool GetBoolean(string key, bool defaultValue);

        /// <summary>
        /// Sets key in memory; ConfigManager.StoreConfiguration writes it to the file.
        /// </summary>
        void SetString(string key, string value);

        void SetBoolean(string key, bool value);
    }
}
