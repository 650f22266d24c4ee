using System;
using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// Win32 process calls.
    /// </summary>
    public static class apiProcess
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GetExitCodeProcess(IntPtr hProcess, out int lpExitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool CloseHandle(IntPtr hObject);
    }
}
