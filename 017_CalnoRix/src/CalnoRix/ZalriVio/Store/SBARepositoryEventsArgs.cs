using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Store
{
    /// <summary>
    /// Carries the script actions a repository change concerns and the kind of change.
    /// </summary>
    public class SBARepositoryEventsArgs : EventArgs
    {
        public ListChangedType ChangeType { get; set; }

        public List<SBADescriptor> Items { get; set; }
    }
}
