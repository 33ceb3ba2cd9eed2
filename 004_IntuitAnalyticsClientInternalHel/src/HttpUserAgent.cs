/*
 * Builds a single user-agent string once, when the shared instance is first created. It has the
 * form Library/version Process/fileVersion .Net/runtimeVersion OSName/osVersion (rest of the OS
 * version string). Whitespace is removed from the names so that each part stays a single token.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Intuit.Analytics.Client.Internal.Helper
{
    /// <summary>
    ///     Helper class to get the User Agent String.
    /// </summary>
    internal class HttpUserAgent
    {
        private static readonly HttpUserAgent sHttpUserAgent = new HttpUserAgent();

        public static HttpUserAgent Instance
        {
            get
            {
                return sHttpUserAgent;
            }
        }
        private HttpUserAgent()
        {
            Text = GenerateUserAgentText();
        }

        public string Text { get; private set; }

        private static string GenerateUserAgentText()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyName name = assembly.GetName();
            Process process = Process.GetCurrentProcess();
            // Whitespace is stripped so multi-word names such as an OS caption stay one token
            // before the slash.
            string libraryName = Regex.Replace(name.Name, @"\s+", "");
            string processName = Regex.Replace(process.MainModule.ModuleName, @"\s+", "");
            string osName = Regex.Replace(EnvironmentInfo.Instance.WindowsDisplayName, @"\s+", "");
            string userAgent = libraryName + "/" + assembly.GetName().Version +
                              " " +
                              processName + "/" + process.MainModule.FileVersionInfo.FileVersion +
                              " .Net/" + Environment.Version +
                              " " +
                              osName + "/" + Environment.OSVersion.Version +
                              " (" + Environment.OSVersion.VersionString.Replace(Environment.OSVersion.Version.ToString(), "").Trim() + ")";
            return userAgent;
        }
    }
}
