/*
 * Carries one selection change as event data: the machine records involved, whether they were
 * added, removed or reset, and where the change came from.
 */
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Collections.Generic;

namespace paConsole.UI.TreeViews
{
    public class SelectionChangeEventArgs : EventArgs
    {
        private List<paMachineRecord> _records;
        public SelectionChangeEventArgs(List<paMachineRecord> records, SelectionChangeType selectionType, SelectionChangeSource source)
        {
            // Records is kept as passed in and may be null, since a Reset change can pass a null
            // list.
            this.Records = records;
            this.SelectionType = selectionType;
            this.Source = source;
        }

        public List<paMachineRecord> Records
        {
            get => _records;
            set => _records = value;
        }
        public SelectionChangeType SelectionType { get; set; }
        public SelectionChangeSource Source { get; set; }
    }
}
