using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Event data for a change of the list of disabled permission entries. The security policy
    /// factory keeps a handler of this type; no caller reads members of it.
    /// </summary>
    public class DisabledEntriesListChangedEventArgs : EventArgs
    {
    }
}
