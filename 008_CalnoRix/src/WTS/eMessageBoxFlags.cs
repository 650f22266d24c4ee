using System;

namespace CalnoRix.WTS
{
    /// <summary>
    /// The style of a message sent to a session (the Win32 MessageBox flags).
    /// </summary>
    [Flags]
    public enum eMessageBoxFlags
    {
        MB_ICONERROR = 0x00000010,
        MB_ICONQUESTION = 0x00000020,
        MB_ICONWARNING = 0x00000030,
        MB_ICONINFORMATION = 0x00000040,
        MB_SYSTEMMODAL = 0x00001000,
        MB_TOPMOST = 0x00040000,
    }
}
