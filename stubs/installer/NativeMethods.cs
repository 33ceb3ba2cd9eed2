// Stand-in for the Win32 calls (user32, kernel32, advapi32) that Mono lacks, each mapped to its .NET
// equivalent: windows are this process's Windows Forms windows, processes are System.Diagnostics processes.
// There is no desktop shell or access token here: FindWindow finds no "Progman", and the token calls
// hand back the process handle they were given.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Intuit.Tax.Installers.Setup
{
    public static class User32NativeMethods
    {
        public enum ShowWindowFlags
        {
            SW_RESTORE = 9
        }

        private static Form FormOf(IntPtr hWnd)
        {
            return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd) as Form;
        }

        public static bool IsIconic(IntPtr hWnd)
        {
            Form form = FormOf(hWnd);
            return form != null && form.WindowState == FormWindowState.Minimized;
        }

        /// <summary>
        /// SW_RESTORE (the one flag asked for) shows the window at its normal size.
        /// </summary>
        public static bool ShowWindowAsync(IntPtr hWnd, ShowWindowFlags flags)
        {
            Form form = FormOf(hWnd);
            if (form == null)
            {
                return false;
            }
            form.BeginInvoke(new MethodInvoker(delegate
            {
                // The flags are ignored: every call restores and shows the form, whereas Win32
                // applies the show command passed.
                form.WindowState = FormWindowState.Normal;
                form.Visible = true;
            }));
            return true;
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Form form = FormOf(hWnd);
            if (form == null)
            {
                return false;
            }
            form.BeginInvoke(new MethodInvoker(form.Activate));
            return true;
        }

        public static IntPtr FindWindow(string className, string windowName)
        {
            foreach (Form form in Application.OpenForms)
            {
                // Only this process's open forms are searched, matching the class name against the
                // form's .NET type name; Win32 searches all top-level windows by window class.
                if ((className == null || form.GetType().Name == className) && (windowName == null || form.Text == windowName))
                {
                    return form.Handle;
                }
            }
            return IntPtr.Zero;
        }

        public static uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId)
        {
            processId = FormOf(hWnd) == null ? 0u : (uint)Process.GetCurrentProcess().Id;
            return processId == 0 ? 0u : (uint)AppDomain.GetCurrentThreadId();
        }
    }

    public static class Kernel32NativeMethods
    {
        public static IntPtr OpenProcess(uint desiredAccess, bool inheritHandle, uint processId)
        {
            try
            {
                return Process.GetProcessById((int)processId).Handle;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        public static uint GetWindowsDirectory(StringBuilder buffer, uint size)
        {
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            if (windows.Length >= size)
            {
                return (uint)windows.Length + 1;
            }
            buffer.Clear().Append(windows);
            return (uint)windows.Length;
        }

        public static int ExpandEnvironmentStrings(string source, StringBuilder destination, int size)
        {
            string expanded = Environment.ExpandEnvironmentVariables(source);
            if (expanded.Length < size)
            {
                destination.Clear().Append(expanded);
            }
            return expanded.Length + 1;
        }
    }

    public static class Advapi32NativeMethods
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct STARTUPINFO
        {
            public uint cb;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PROCESS_INFORMATION
        {
            public uint dwProcessId;
        }

        public struct SECURITY_ATTRIBUTES
        {
        }

        public struct LUID
        {
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct LUID_AND_ATTRIBUTES
        {
            public LUID Luid;
            public uint Attributes;
        }

        public struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            public LUID_AND_ATTRIBUTES[] Privileges;
        }

        public enum SECURITY_IMPERSONATION_LEVEL
        {
            SecurityImpersonation = 2
        }

        public enum TOKEN_TYPE
        {
            TokenPrimary = 1
        }

        public static bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle)
        {
            // The token is the process handle itself here; Win32 opens a separate access-token
            // handle.
            tokenHandle = processHandle;
            return processHandle != IntPtr.Zero;
        }

        public static bool DuplicateTokenEx(IntPtr existingToken, uint desiredAccess, ref SECURITY_ATTRIBUTES attributes,
            SECURITY_IMPERSONATION_LEVEL level, TOKEN_TYPE type, out IntPtr newToken)
        {
            newToken = existingToken;
            return existingToken != IntPtr.Zero;
        }

        /// <summary>
        /// Starts the program; the command line holds the quoted program first, as CreateProcess expects.
        /// </summary>
        public static bool CreateProcessWithTokenW(IntPtr token, int logonFlags, string applicationName, string commandLine,
            int creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation)
        {
            processInformation = new PROCESS_INFORMATION();
            string quoted = "\"" + applicationName + "\"";
            string arguments = commandLine.StartsWith(quoted) ? commandLine.Substring(quoted.Length).TrimStart() : commandLine;
            try
            {
                // The token, flags, environment and startup info are ignored, so the program runs
                // as the current user; Win32 runs it under the token's account.
                Process process = Process.Start(new ProcessStartInfo(applicationName, arguments) { UseShellExecute = false, WorkingDirectory = currentDirectory ?? "" });
                processInformation.dwProcessId = (uint)process.Id;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// There are no token privileges here: no privilege name is known.
        /// </summary>
        public static bool LookupPrivilegeValue(string systemName, string name, out LUID luid)
        {
            luid = new LUID();
            // Always fails in this stub; Win32 finds the LUID of any known privilege name.
            return false;
        }

        public static bool AdjustTokenPrivileges_NoPreviousState(IntPtr tokenHandle, bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState,
            uint bufferLength, IntPtr previousState, out uint returnLength)
        {
            returnLength = 0;
            return false;
        }
    }
}

namespace Intuit.Dalvevik.Esd.UI.Kernel.Forms
{
    public static class ConsoleInterop
    {
        /// <summary>
        /// The window of this process's console: its main window, none when it has no window.
        /// </summary>
        public static IntPtr GetConsoleWindow()
        {
            return Process.GetCurrentProcess().MainWindowHandle;
        }
    }
}
