using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// The rules of the event log filter, in the order they were added.
    /// </summary>
    [Serializable]
    public class paEventLogEntryFilterCollection : List<paEventLogEntryFilter>
    {
    }
}
