using System;

namespace CalnoRix.DS
{
    /// <summary>
    /// Reports an error that the directory object recovered from.
    /// </summary>
    public delegate void dlgNonCriticalErrorEvent(Exception exp);
}
