/*
 * Combinable flags; CompleteConfiguration | CloseOnSuccess gives 3, and None is 0.
 */
using System;

namespace paConsole.UI.LinuxDC
{
    [Flags]
    public enum CommandFollowupActions
    {
        None = 0,
        CompleteConfiguration = 1 << 0,
        CloseOnSuccess = 1 << 1
    }
}
