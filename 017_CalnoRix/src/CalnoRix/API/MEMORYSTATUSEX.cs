using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// The memory status that kernel32 GlobalMemoryStatusEx fills in; dwMemoryLoad is the
    /// system-wide memory load in percent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class MEMORYSTATUSEX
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
}
