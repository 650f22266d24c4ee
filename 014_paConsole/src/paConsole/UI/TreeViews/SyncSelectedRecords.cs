/*
 * Turns a tree-node selection change into one of three events: records added to the selection,
 * records removed from it, or the selection reset. OnSelectionChanged maps the node change type to
 * a SelectionChangeType, wraps the records and source in SelectionChangeEventArgs, and raises the
 * matching event. The private On* methods raise an event only when it has subscribers.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.Controls;

namespace paConsole.UI.TreeViews
{
    public class SyncSelectedRecords
    {
        public event EventHandler<SelectionChangeEventArgs> AddRecordsToSelection;

        private void OnAddRecordsToSelection(SelectionChangeEventArgs e)
        {
            AddRecordsToSelection?.Invoke(this, e);
        }

        public event EventHandler<SelectionChangeEventArgs> RemoveRecordsFromSelection;

        private void OnRemoveRecordsFromSelection(SelectionChangeEventArgs e)
        {
            RemoveRecordsFromSelection?.Invoke(this, e);
        }

        public event EventHandler<SelectionChangeEventArgs> ResetRecordSelection;

        private void OnResetRecordSelection(SelectionChangeEventArgs e)
        {
            ResetRecordSelection?.Invoke(this, e);
        }

        public void OnSelectionChanged(List<paMachineRecord> records, SelectionChangeSource source,
            SelectedNodeChangeType changeType)
        {
            SelectionChangeEventArgs args = null;
            // A change type other than Add, Remove or Reset matches no case and raises nothing.
            switch (changeType)
            {
                case SelectedNodeChangeType.Add:
                    // Add and Remove are skipped when records is null, so their listeners always
                    // get a non-null list.
                    if (records != null)
                    {

                        args = new SelectionChangeEventArgs(records, SelectionChangeType.Add, source);
                        OnAddRecordsToSelection(args);
                  }
                    break;

                case SelectedNodeChangeType.Remove:
                    if (records != null)
                    {
                        args = new SelectionChangeEventArgs(records, SelectionChangeType.Remove, source);
                       OnRemoveRecordsFromSelection(args);
                    }
                    break;

                case SelectedNodeChangeType.Reset:
                     // Reset is raised even when records is null, so its listeners must handle a
                     // null Records value.
                     args = new SelectionChangeEventArgs(records, SelectionChangeType.Reset, source);
                   OnResetRecordSelection(args);
                    break;
            }
        }
    }
}
