using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CalnoRix.API
{
    /// <summary>
    /// Small Win32 helpers: the debugger output and the packing of two 16-bit values into one.
    /// </summary>
    public static class apiHelperFunctions
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "OutputDebugStringW")]
        private static extern void NativeOutputDebugString(string message);

        /// <summary>
        /// Sends the text to the system debugger; where there is none (no kernel32), to the trace.
        /// </summary>
        public static void OutputDebugString(string message)
        {
            try
            {
                NativeOutputDebugString(message);
            }
            catch (DllNotFoundException)
            {
                Trace.WriteLine(message);
            }
            catch (EntryPointNotFoundException)
            {
                Trace.WriteLine(message);
            }
        }

        /// <summary>
        /// The low 16 bits of each value, low word first.
        /// </summary>
        public static int MAKELONG(int low, int high)
        {
            return (high << 16) | (low & 0xFFFF);
        }

        public static IntPtr MAKELPARAM(int low, int high)
        {
            return new IntPtr(MAKELONG(low, high));
        }
    }
}
