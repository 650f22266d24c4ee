using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CalnoRix.General
{
    /// <summary>
    /// How long no keyboard or mouse input has been given: in the whole user session, and in the
    /// windows of this process once MonitorProcessIdleTime has started watching them.
    /// </summary>
    public static class IdleInputTime
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Sees every message of the process's message loop and notes when the last keyboard or
        /// mouse message came; no message is consumed.
        /// </summary>
        private class InputMessageFilter : IMessageFilter
        {
            private const int WM_KEYFIRST = 0x0100;
            private const int WM_KEYLAST = 0x0109;
            private const int WM_MOUSEFIRST = 0x0200;
            private const int WM_MOUSELAST = 0x020E;

            public bool PreFilterMessage(ref Message m)
            {
                if ((m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST) || (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST))
                {
                    Interlocked.Exchange(ref lastProcessInputTicks, DateTime.UtcNow.Ticks);
                }
                return false;
            }
        }

        private static long lastProcessInputTicks = DateTime.UtcNow.Ticks;
        private static int monitoring;

        /// <summary>
        /// Time since the last keyboard or mouse input anywhere in the user session.
        /// </summary>
        public static TimeSpan SessionIdleTime
        {
            get
            {
                LASTINPUTINFO info = new LASTINPUTINFO();
                info.cbSize = (uint)Marshal.SizeOf(info);
                if (!GetLastInputInfo(ref info))
                {
                    return TimeSpan.Zero;
                }
                // Both values are milliseconds since start-up and wrap together, so the unsigned
                // difference stays right across the wrap.
                uint idleMilliseconds = unchecked((uint)Environment.TickCount - info.dwTime);
                return TimeSpan.FromMilliseconds(idleMilliseconds);
            }
        }

        /// <summary>
        /// Time since the last keyboard or mouse input in this process's windows, counted from
        /// the start when no input has come yet.
        /// </summary>
        public static TimeSpan ProcessIdleTime
        {
            get { return TimeSpan.FromTicks(DateTime.UtcNow.Ticks - Interlocked.Read(ref lastProcessInputTicks)); }
        }

        /// <summary>
        /// Starts noting the input of this process's message loop; later calls do nothing.
        /// </summary>
        public static void MonitorProcessIdleTime()
        {
            if (Interlocked.Exchange(ref monitoring, 1) == 1)
            {
                return;
            }
            Interlocked.Exchange(ref lastProcessInputTicks, DateTime.UtcNow.Ticks);
            Application.AddMessageFilter(new InputMessageFilter());
        }
    }
}
