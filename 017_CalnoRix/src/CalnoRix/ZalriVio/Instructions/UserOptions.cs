using System;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// The buttons a prompt offers, combined as flags, and the one the user answered with; None
    /// when the prompt was closed without an answer.
    /// </summary>
    [Flags]
    public enum UserOptions
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 4,
        No = 8
    }
}
