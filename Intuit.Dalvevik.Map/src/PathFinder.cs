using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Finds files relative to the application's assemblies and long forms of file names.
    /// </summary>
    public static class PathFinder
    {
        /// <summary>
        /// The full path of relativePath taken from the folder of the assembly that calls this.
        /// Backslashes count as folder separators on every platform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CombineWithAbsolutePathOfCallingAssembly(string relativePath)
        {
            string folder = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);
            string relative = (relativePath ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(Path.Combine(folder, relative));
        }

        /// <summary>
        /// The long (not 8.3) form of a file name; the name itself where it has no other form.
        /// </summary>
        public static string GetLongFileNameFromShort(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }
            try
            {
                StringBuilder longName = new StringBuilder(1024);
                int length = GetLongPathName(fileName, longName, longName.Capacity);
                return length > 0 && length < longName.Capacity ? longName.ToString() : fileName;
            }
            catch (DllNotFoundException)
            {
                return fileName;
            }
            catch (EntryPointNotFoundException)
            {
                return fileName;
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetLongPathName(string shortPath, StringBuilder longPath, int bufferLength);
    }
}
