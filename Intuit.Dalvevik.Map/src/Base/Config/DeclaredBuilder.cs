using System;
using System.Xaml;

namespace Intuit.Dalvevik.Map.Base.Config
{
    /// <summary>
    /// Builds objects declared in configuration: a setting holds the XAML of the object.
    /// </summary>
    public static class DeclaredBuilder
    {
        /// <summary>
        /// Builds the object whose XAML the key of the configuration holds. Throws
        /// ConfigModuleException when the configuration has no such key and
        /// DeclaredObjectModelException when the XAML does not build.
        /// </summary>
        public static object ObjectFromConfig(string configName, string key)
        {
            string declaration;
            try
            {
                declaration = ConfigManager.GetString(configName, key, null);
            }
            catch (Exception e)
            {
                throw new ConfigModuleException("Cannot read configuration " + configName, e);
            }
            if (string.IsNullOrEmpty(declaration))
            {
                throw new ConfigModuleException("Configuration " + configName + " declares nothing for " + key, null);
            }
            try
            {
                return XamlServices.Parse(declaration);
            }
            catch (Exception e)
            {
                throw new DeclaredObjectModelException("Cannot build the object declared for " + key, e);
            }
        }
    }

    /// <summary>
    /// A configuration cannot be read or lacks a declaration.
    /// </summary>
    [Serializable]
    public class ConfigModuleException : Exception
    {
        public ConfigModuleException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A declared object cannot be built.
    /// </summary>
    [Serializable]
    public class DeclaredObjectModelException : Exception
    {
        public DeclaredObjectModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
