namespace CalnoRix.Windows
{
    /// <summary>
    /// Windows message numbers (WM_*), as Message.Msg carries them, for the messages a message
    /// filter looks at.
    /// </summary>
    public enum WindowMessages
    {
        PAINT = 0x000F,
        KEYDOWN = 0x0100,
        KEYUP = 0x0101,
        TIMER = 0x0113,
        SYSTIMER = 0x0118,
        MOUSEFIRST = 0x0200,
        LBUTTONDOWN = 0x0201,
        LBUTTONUP = 0x0202,
        LBUTTONDBLCLK = 0x0203,
        RBUTTONDOWN = 0x0204,
        RBUTTONDBLCLK = 0x0206,
        MBUTTONDOWN = 0x0207,
        MBUTTONDBLCLK = 0x0209,
        MOUSEWHEEL = 0x020A,
        MOUSELEAVE = 0x02A3,
    }
}
