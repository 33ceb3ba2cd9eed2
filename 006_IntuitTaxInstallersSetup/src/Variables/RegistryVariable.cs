using System;
using Microsoft.Win32;

namespace Intuit.Tax.Installers.Setup
{
    /// <summary>
    /// A registry value written by the installer. The key given to the constructor and to RegistryExists
    /// is relative to SOFTWARE of its root; GetValue and GetSubKeys take full paths under HKEY_LOCAL_MACHINE.
    /// </summary>
    public class RegistryVariable : InstallVariable
    {
        private string m_root;
        private string m_subKey;
        private RegistryValueKind m_kind;

        public RegistryVariable(string root, string subKey, string name, RegistryValueKind kind, object value)
            : base(name, value)
        {
            m_root = root;
            m_subKey = subKey;
            m_kind = kind;
        }

        public string Root
        {
            get { return m_root; }
        }

        public string SubKey
        {
            get { return m_subKey; }
        }

        public RegistryValueKind RegistryKind
        {
            get { return m_kind; }
        }

        /// <summary>
        /// Full path of the key under its root, e.g. SOFTWARE\Intuit\TY15.
        /// </summary>
        private string FullKeyPath
        {
            get { return @"SOFTWARE\" + m_subKey; }
        }

        private RegistryKey RootKey
        {
            get
            {
                switch ((m_root ?? "").ToUpperInvariant())
                {
                    case "HKCU":
                    case "HKEY_CURRENT_USER":
                        return Registry.CurrentUser;
                    case "HKCR":
                    case "HKEY_CLASSES_ROOT":
                        return Registry.ClassesRoot;
                    case "HKU":
                    case "HKEY_USERS":
                        return Registry.Users;
                    default:
                        return Registry.LocalMachine;
                }
            }
        }

        /// <summary>
        /// Creates the key if needed and writes the value with its kind.
        /// </summary>
        public void SaveToRegistry()
        {
            using (RegistryKey key = RootKey.CreateSubKey(FullKeyPath))
            {
                object value = Value;
                switch (m_kind)
                {
                    case RegistryValueKind.DWord:
                        key.SetValue(Name, Convert.ToInt32(value), RegistryValueKind.DWord);
                        break;
                    case RegistryValueKind.QWord:
                        key.SetValue(Name, Convert.ToInt64(value), RegistryValueKind.QWord);
                        break;
                    default:
                        key.SetValue(Name, value == null ? "" : value.ToString(), RegistryValueKind.String);
                        break;
                }
            }
        }

        /// <summary>
        /// Deletes the value; a missing key or value is no error.
        /// </summary>
        public void RemoveRegistryValue()
        {
            using (RegistryKey key = RootKey.OpenSubKey(FullKeyPath, true))
            {
                if (key != null)
                {
                    key.DeleteValue(Name, false);
                }
            }
        }

        /// <summary>
        /// Deletes the value, and the key too when nothing else is left in it.
        /// </summary>
        public void RemoveFromRegistry()
        {
            bool empty = false;
            using (RegistryKey key = RootKey.OpenSubKey(FullKeyPath, true))
            {
                if (key == null)
                {
                    return;
                }
                key.DeleteValue(Name, false);
                empty = key.ValueCount == 0 && key.SubKeyCount == 0;
            }
            if (empty)
            {
                RootKey.DeleteSubKey(FullKeyPath, false);
            }
        }

        /// <summary>
        /// True when HKLM\SOFTWARE\subKey exists.
        /// </summary>
        public static bool RegistryExists(string subKey)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\" + subKey))
            {
                return key != null;
            }
        }

        /// <summary>
        /// Reads a value of HKLM\keyPath as text; throws when the key or value is missing.
        /// </summary>
        public static string GetValue(string keyPath, string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                if (key == null)
                {
                    throw new InstallerException(string.Format("Registry key HKLM\\{0} does not exist", keyPath));
                }
                object value = key.GetValue(name);
                if (value == null)
                {
                    throw new InstallerException(string.Format("Registry value {0} of HKLM\\{1} does not exist", name, keyPath));
                }
                return value.ToString();
            }
        }

        /// <summary>
        /// Names of the subkeys of HKLM\keyPath; none when the key is missing.
        /// </summary>
        public static string[] GetSubKeys(string keyPath)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath))
            {
                return key == null ? new string[0] : key.GetSubKeyNames();
            }
        }
    }
}
