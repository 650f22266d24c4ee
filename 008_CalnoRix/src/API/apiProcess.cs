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

        /// <summary>
        /// The machine's physical memory in whole gigabytes; 0 when it cannot be read.
        /// </summary>
        public static ulong GetTotalRamInGB()
        {
            MEMORYSTATUSEX status = new MEMORYSTATUSEX();
            return sxKernel32.GlobalMemoryStatusEx(status) ? status.ullTotalPhys / (1024UL * 1024UL * 1024UL) : 0;
        }
    }
}
