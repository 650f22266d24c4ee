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

        [StructLayout(LayoutKind.Sequential)]
        private class MEMORYSTATUSEX
        {
            public uint dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
            public uint dwMemoryLoad;
            public ulong ullTotalPhys;
            public ulong ullAvailPhys;
            public ulong ullTotalPageFile;
            public ulong ullAvailPageFile;
            public ulong ullTotalVirtual;
            public ulong ullAvailVirtual;
            public ulong ullAvailExtendedVirtual;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// The machine's physical memory in whole gigabytes; 0 when it cannot be read.
        /// </summary>
        public static ulong GetTotalRamInGB()
        {
            MEMORYSTATUSEX status = new MEMORYSTATUSEX();
            return GlobalMemoryStatusEx(status) ? status.ullTotalPhys / (1024UL * 1024UL * 1024UL) : 0;
        }
    }
}
