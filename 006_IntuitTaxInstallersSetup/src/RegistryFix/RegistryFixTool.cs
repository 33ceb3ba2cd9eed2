using System;
using System.Security;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup.RegistryFix
{
    /// <summary>
    /// Gives the installer back write access to an HKLM key and its subkeys where it was taken away.
    /// Keys that open for writing are left as they are.
    /// </summary>
    public static class RegistryFixTool
    {
        public static void FixRegistry(string keyPath)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(keyPath, true);
            }
            catch (Exception e)
            {
                if (!(e is SecurityException || e is UnauthorizedAccessException))
                {
                    throw;
                }
                ApplicationUtils.WriteLiteLog(string.Format("RegistryFix: no write access to HKLM\\{0}, granting it", keyPath));
                ApplicationUtils.changeRegistryPermission(keyPath);
                key = Registry.LocalMachine.OpenSubKey(keyPath, true);
            }

            if (key == null)
            {
                return;
            }

            using (key)
            {
                foreach (string subKey in key.GetSubKeyNames())
                {
                    FixRegistry(keyPath + @"\" + subKey);
                }
            }
        }
    }
}
