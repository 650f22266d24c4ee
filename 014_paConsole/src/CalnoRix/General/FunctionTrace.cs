using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace CalnoRix.General
{
    /// <summary>
    /// Writes a function's entry and exit to the trace ("Write to trace information" where a
    /// handler starts, "Write exit to trace information" in its finally).
    /// </summary>
    public static class FunctionTrace
    {
        /// <summary>
        /// Writes the entry of the calling function.
        /// </summary>
        public static void Enter([CallerMemberName] string function = "")
        {
            sxTrace.WriteEvent(TraceEventType.Verbose, "Enter {0}", function);
        }

        /// <summary>
        /// Writes the exit of the calling function.
        /// </summary>
        public static void Exit([CallerMemberName] string function = "")
        {
            sxTrace.WriteEvent(TraceEventType.Verbose, "Exit {0}", function);
        }
    }
}
