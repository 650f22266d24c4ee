using System;
using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// Win32 kernel32 calls.
    /// </summary>
    public static class sxKernel32
    {
        [DllImport("kernel32.dll")]
        private static extern ulong GetTickCount64();

        /// <summary>
        /// Fills the given memory status; false when the call fails.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX lpBuffer);

        /// <summary>
        /// The time since the machine started, from the system tick count.
        /// </summary>
        public static TimeSpan MachineUpTime
        {
            get { return TimeSpan.FromMilliseconds(GetTickCount64()); }
        }
    }
}
