// Stand-in for the Windows shell namespace library (ShellDll) behind the installer's folder browser:
// shell items are folders of the file system, special folders are Environment's (the file system root
// where Mono has none).
using System;
using System.ComponentModel;
using System.IO;

namespace ShellDll
{
    public enum SpecialFolders
    {
        ProgramFiles
    }

    public class ShellItem
    {
        public ShellItem(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public string Text
        {
            get
            {
                string name = System.IO.Path.GetFileName(Path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
                return name.Length == 0 ? Path : name;
            }
        }

        /// <summary>
        /// The sub folders that can be listed; an unreadable folder has none.
        /// </summary>
        public ShellItem[] GetSubFolders()
        {
            try
            {
                string[] dirs = Directory.GetDirectories(Path);
                Array.Sort(dirs, StringComparer.OrdinalIgnoreCase);
                return Array.ConvertAll(dirs, d => new ShellItem(d));
            }
            catch (Exception)
            {
                return new ShellItem[0];
            }
        }

        public static string GetRealPath(ShellItem item)
        {
            return item.Path;
        }
    }

    public class ShellBrowser : Component
    {
        public ShellItem GetSpecialFolder(SpecialFolders folder)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            return new ShellItem(path.Length > 0 ? path : System.IO.Path.GetPathRoot(System.IO.Path.GetTempPath()));
        }
    }
}
