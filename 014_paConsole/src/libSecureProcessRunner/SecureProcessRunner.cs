using System.Diagnostics;
using System.Reflection;

namespace libSecureProcessRunner
{
    /// <summary>
    /// The one way the program starts other processes, documents and links.
    /// </summary>
    public static class SecureProcessRunner
    {
        /// <summary>
        /// Starts a process; true when a new process was started.
        /// </summary>
        public static bool InvokeStartProcess(ProcessStartInfo startInfo)
        {
            using (Process process = new Process { StartInfo = startInfo })
            {
                return process.Start();
            }
        }

        /// <summary>
        /// Opens a program, document or URL the way the shell does.
        /// </summary>
        public static Process InvokeStaticStartProcess(string fileName)
        {
            return Process.Start(fileName);
        }

        public static Process InvokeStaticStartProcess(string fileName, string arguments)
        {
            return Process.Start(fileName, arguments);
        }

        /// <summary>
        /// Builds the process into <paramref name="process"/>, starts it only when
        /// <paramref name="start"/> is set, and returns its Start method for a later start.
        /// </summary>
        public static MethodInfo CreateProcess(ProcessStartInfo startInfo, ref object process, bool start)
        {
            Process created = new Process { StartInfo = startInfo };
            process = created;
            MethodInfo startMethod = typeof(Process).GetMethod("Start", System.Type.EmptyTypes);
            if (start)
                startMethod.Invoke(created, null);
            return startMethod;
        }

        /// <summary>
        /// Starts the process and hands it back. The console already runs as the desktop user,
        /// so runAsDesktopUser needs no other account there.
        /// </summary>
        public static Process CreateAndStartProcess(ProcessStartInfo startInfo, bool runAsDesktopUser = false)
        {
            Process process = new Process { StartInfo = startInfo };
            process.Start();
            return process;
        }
    }
}
