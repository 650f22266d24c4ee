using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interactive;

namespace paConsole.UI
{
    /// <summary>
    /// Information passed with a change of the selected rows: the rows now selected, the
    /// interactive operations available for them and the suggested actions of the selected record.
    /// </summary>
    public class paSelectedRowsChangedEventArgs : EventArgs
    {
        public paSelectedRowCollection SelectedRows { get; set; }

        public InteractiveOperationCollection AvailableOperations { get; set; }

        /// <summary>
        /// May be null when no suggested actions were found.
        /// </summary>
        public List<SuggestedDrillDownEventArgs> PotentialActions { get; set; }
    }
}
