using System;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    /// <summary>Tells that a match left a link's match events queue.</summary>
    public class MatchRemovedEventArgs : EventArgs
    {
    }
}
