/*
 * Bit flags for the Win32 SetWindowPos call, combined with bitwise OR as a uint.
 */
using System;
using System.Windows.Forms;

namespace paConsole.UI.IncidentsViewer.Controls
{
    [Flags]
    public enum SetWindowPosFlags : uint
    {
        SWP_ASYNCWINDOWPOS = 0x4000,
        SWP_DEFERERASE = 0x2000,
        SWP_DRAWFRAME = 0x0020,
        /// <summary>
        /// Shares 0x0020 with SWP_DRAWFRAME, and SWP_NOREPOSITION shares 0x0200 with
        /// SWP_NOOWNERZORDER, so flag tests and ToString cannot tell either pair apart.
        /// </summary>
        SWP_FRAMECHANGED = 0x0020,
        SWP_HIDEWINDOW = 0x0080,
        SWP_NOACTIVATE = 0x0010,
        SWP_NOCOPYBITS = 0x0100,
        SWP_NOMOVE = 0x0002,
        SWP_NOOWNERZORDER = 0x200,
        SWP_NOREDRAW = 0x0008,
        SWP_NOREPOSITION = 0x0200,
        SWP_NOSENDCHANGING = 0x0400,
        SWP_NOSIZE = 0x0001,
        SWP_NOZORDER = 0x0004,
        SWP_SHOWWINDOW = 0x0040,
    }
}
