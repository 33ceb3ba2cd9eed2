using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Expands folder macros in paths.
    /// </summary>
    public static class FolderMapperStrategy
    {
        /// <summary>
        /// Replaces each %Name% by the special folder of that name (Environment.SpecialFolder,
        /// e.g. %Personal%) or else by the environment variable; backslashes become the
        /// platform's folder separator.
        /// </summary>
        public static string ReplaceMacroFolder(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            string expanded = Regex.Replace(path, "%([A-Za-z]+)%", match =>
            {
                Environment.SpecialFolder folder;
                return Enum.TryParse(match.Groups[1].Value, true, out folder) ? Environment.GetFolderPath(folder) : match.Value;
            });
            return Environment.ExpandEnvironmentVariables(expanded).Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
