using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intuit.Dalvevik.Quaroria.App.Tests
{
    /// <summary>
    /// Keeps the preferences (ConfigConst.WntaPreferences) and the registry of the tests in a
    /// folder of their own; each test class calls Init before it touches either.
    /// </summary>
    internal static class TestEnvironment
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "AppTests-" + System.Diagnostics.Process.GetCurrentProcess().Id);

        static TestEnvironment()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        public static void Init()
        {
        }
    }
}
