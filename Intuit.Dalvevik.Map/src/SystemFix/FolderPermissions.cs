using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Intuit.Dalvevik.Map.SystemFix
{
    /// <summary>
    /// Makes sure the user can write in a folder.
    /// </summary>
    public static class FolderPermissions
    {
        /// <summary>
        /// Creates the folder when missing and checks that a file can be written in it; where it
        /// cannot, grants the current user full control and checks again. Answers an empty
        /// string when the folder is writable, otherwise what went wrong.
        /// </summary>
        public static string EnsureFolderPermissions(string folder)
        {
            Directory.CreateDirectory(folder);
            if (CanWrite(folder))
            {
                return string.Empty;
            }
            try
            {
                DirectoryInfo info = new DirectoryInfo(folder);
                DirectorySecurity security = info.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().Name, FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                info.SetAccessControl(security);
            }
            catch (Exception e)
            {
                return "Cannot grant write access to " + folder + ": " + e.Message;
            }
            return CanWrite(folder) ? string.Empty : "Cannot write in " + folder;
        }

        private static bool CanWrite(string folder)
        {
            string probe = Path.Combine(folder, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
