using System;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy
{
    /// <summary>
    /// Event data for records whose security policy was updated. The security policy factory
    /// keeps a handler of this type; no caller reads members of it.
    /// </summary>
    public class SecurityPolicyUpdatedRecordsEventArgs : EventArgs
    {
    }
}
