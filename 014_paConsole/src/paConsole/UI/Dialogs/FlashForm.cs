using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// Draws the user's attention to a dialog that opened behind other windows by flashing its
    /// caption and taskbar button until it is brought forward.
    /// </summary>
    public static class FlashForm
    {
        private const uint FLASHW_ALL = 3;
        private const uint FLASHW_TIMERNOFG = 12;

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO
        {
            public uint cbSize;
            public IntPtr hwnd;
            public uint dwFlags;
            public uint uCount;
            public uint dwTimeout;
        }

        [DllImport("user32.dll")]
        private static extern bool FlashWindowEx(ref FLASHWINFO pwfi);

        public static void Flashing(Form form)
        {
            FLASHWINFO info = new FLASHWINFO
            {
                hwnd = form.Handle,
                dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG,
                uCount = uint.MaxValue,
                dwTimeout = 0
            };
            info.cbSize = (uint)Marshal.SizeOf(info);
            try
            {
                FlashWindowEx(ref info);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                // Without the window manager's flash, the dialog is brought forward instead.
                form.Activate();
            }
        }
    }
}
