/*
 * Reports which running processes hold a given file open. GetProcessesLockingFile first asks the
 * Windows Restart Manager for the holders inside a short-lived session. It falls back to reading
 * every /proc/<pid>/fd link only when rstrtmgr.dll or one of its entry points cannot be loaded; it
 * then looks for a link whose target is the file's full path. Both routes yield process ids, which
 * become Process objects, skipping ids whose process has already exited.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Finds the processes that hold a file open: through the Windows Restart Manager, or where
    /// it is missing through the open-file table of /proc.
    /// </summary>
    public class LockProcessFinder
    {
        /// <summary>
        /// The processes holding path open; empty when none (or none can be found).
        /// </summary>
        public List<Process> GetProcessesLockingFile(string path)
        {
            List<Process> processes = new List<Process>();
            // A null or empty path answers an empty list instead of throwing.
            if (string.IsNullOrEmpty(path))
            {
                return processes;
            }
            try
            {
                foreach (int id in RestartManagerHolders(path))
                {
                    AddProcess(processes, id);
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // The path is made absolute because /proc fd links name absolute targets, so a
                // relative path could never match.
                foreach (int id in ProcHolders(Path.GetFullPath(path)))
                {
                    AddProcess(processes, id);
                }
            }
            return processes;
        }

        private static void AddProcess(List<Process> processes, int id)
        {
            try
            {
                processes.Add(Process.GetProcessById(id));
            }
            catch (ArgumentException)
            {
                // the process has ended meanwhile
            }
        }

        private static IEnumerable<int> ProcHolders(string path)
        {
            List<int> ids = new List<int>();
            // Without a /proc folder there is nothing to scan, so the answer is no holders.
            if (!Directory.Exists("/proc"))
            {
                return ids;
            }
            foreach (string processDir in Directory.GetDirectories("/proc"))
            {
                int id;
                // Only numeric entries of /proc are processes; every other entry is skipped.
                if (!int.TryParse(Path.GetFileName(processDir), out id))
                {
                    continue;
                }
                try
                {
                    foreach (string fd in Directory.GetFiles(Path.Combine(processDir, "fd")))
                    {
                        // Each fd entry is a symbolic link to what that descriptor has open. One
                        // match is enough to count the process, and the break keeps its id from
                        // being added twice.
                        if (ReadLink(fd) == path)
                        {
                            ids.Add(id);
                            break;
                        }
                    }
                }
                catch (Exception e) when (e is UnauthorizedAccessException || e is IOException)
                {
                    // another user's process, or it has ended
                }
            }
            return ids;
        }

        private static string ReadLink(string link)
        {
            // readlink returns the byte count without a terminating zero, or -1 on error, so only
            // that many bytes are decoded. A target longer than 4096 bytes comes back cut short
            // and so cannot equal the path.
            byte[] buffer = new byte[4096];
            int length = readlink(link, buffer, buffer.Length);
            return length > 0 ? System.Text.Encoding.UTF8.GetString(buffer, 0, length) : null;
        }

        private static IEnumerable<int> RestartManagerHolders(string path)
        {
            List<int> ids = new List<int>();
            uint session;
            // A fresh GUID string gives each call its own session key. A non-zero return is a
            // failure and is answered with no holders.
            if (RmStartSession(out session, 0, Guid.NewGuid().ToString()) != 0)
            {
                return ids;
            }
            try
            {
                // Registers the one file as the only resource, with no applications or services.
                if (RmRegisterResources(session, 1, new[] { path }, 0, null, 0, null) != 0)
                {
                    return ids;
                }
                uint needed = 0, count = 0, reasons;
                // The first call passes no array and a count of zero. When some process holds the
                // file, it fails with ErrorMoreData and sets needed to the entry count. A zero
                // result means no holders, which leaves ids empty.
                int result = RmGetList(session, out needed, ref count, null, out reasons);
                if (result == ErrorMoreData)
                {
                    // Example: needed 3 makes a 3-entry array with count 3, and the second call
                    // fills it and sets count to the entries written. If more holders appeared in
                    // between, that call fails too, and the loop adds nothing because result is
                    // not zero.
                    RM_PROCESS_INFO[] infos = new RM_PROCESS_INFO[needed];
                    count = needed;
                    result = RmGetList(session, out needed, ref count, infos, out reasons);
                    for (int i = 0; result == 0 && i < count; i++)
                    {
                        ids.Add(infos[i].Process.dwProcessId);
                    }
                }
            }
            finally
            {
                // In finally, so the session also ends on the early returns above.
                RmEndSession(session);
            }
            return ids;
        }

        /// <summary>
        /// The Win32 code returned when the supplied array is too small for the list.
        /// </summary>
        private const int ErrorMoreData = 234;

        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        /// <summary>
        /// The fixed 256- and 64-character string fields make each array element the size the
        /// native call writes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, out uint lpdwRebootReasons);

        /// <summary>
        /// Binds readlink from the C library: link path and buffer in, count of bytes written out.
        /// </summary>
        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int bufferSize);
    }
}
