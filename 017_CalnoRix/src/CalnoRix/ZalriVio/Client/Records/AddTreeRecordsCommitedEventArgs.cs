/*
 * Event data for records added to a tree: the source of the request and the new records.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class AddTreeRecordsCommitedEventArgs : System.EventArgs
    {
        private IEnumerable<paRepositoryRecord> _NewRecords;

        public AddTreeRecordsCommitedEventArgs(TreeUpdateSource source, IEnumerable<paRepositoryRecord> machines)
        {
            this.RequestSource = source;
            this.NewRecords = machines;
            // A null sequence is replaced by an empty list, so handlers can enumerate NewRecords
            // without a null check.
            if (this.NewRecords == null)
                this.NewRecords = new List<paRepositoryRecord>();
        }

        public TreeUpdateSource RequestSource { get; private set; }

        public IEnumerable<paRepositoryRecord> NewRecords
        {
            get { return this._NewRecords; }
            private set { this._NewRecords = value; }
        }
    }
}
