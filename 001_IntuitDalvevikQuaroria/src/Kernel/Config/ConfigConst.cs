using System;
using System.IO;

namespace Intuit.Dalvevik.Quaroria.Kernel.Config
{
    /// <summary>
    /// The names (XML files) of the application's configurations for ConfigManager. The
    /// product's own are read from the application folder; the user's preferences live in the
    /// user's application data folder.
    /// </summary>
    public static class ConfigConst
    {
        public const string WntaConfiguration = "WntaConfiguration.xml";

        public const string ProductAttributes = "ProductAttributes.xml";

        public const string ProductConfiguration = "ProductConfiguration.xml";

        public const string ProductUrlConfiguration = "ProductUrlConfiguration.xml";

        public static readonly string WntaPreferences = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Intuit.Dalvevik", "WntaPreferences.xml");
    }
}
