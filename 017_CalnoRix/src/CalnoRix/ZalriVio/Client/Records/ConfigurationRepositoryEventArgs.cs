/*
 * Collects the outcome of a configuration check-in for event handlers. After construction
 * IsSuccess is true. ParseResults fills the committed and failed sets from a CheckInReport, and
 * ParseFault records an exception and clears IsSuccess. Committed updates are mapped back to
 * records of the folder given at construction, while failed updates stay keyed by their tree item.
 */
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class ConfigurationRepositoryEventArgs : EventArgs
    {
        private Dictionary<paRepositoryRecord, ConfigurationElementUpdate> _CommitedRecords;
        private Dictionary<cuTreeItem, ConfigurationElementUpdate> _FailedRecords;
        private paFolderTree _Folder;

        private bool _IsSuccess = false;
        private Exception _Ex = null;

        internal ConfigurationRepositoryEventArgs(paFolderTree _folder)
        {
            this._CommitedRecords = new Dictionary<paRepositoryRecord, ConfigurationElementUpdate>();
            this._FailedRecords = new Dictionary<cuTreeItem, ConfigurationElementUpdate>();
            this._Folder = _folder;
            // Starts as a success. Only ParseFault sets it false, so failed updates reported
            // through ParseResults alone leave IsSuccess true.
            IsSuccess = true;
        }


        public IEnumerable<paRepositoryRecord> CommitedRecords
        {
            get { return this._CommitedRecords.Keys; }
        }

        public IEnumerable<cuTreeItem> FailedRecords
        {
            get { return this._FailedRecords.Keys; }
        }

        /// <summary>
        /// Returns the committed update for a record, or null when the record is null or was not
        /// committed.
        /// </summary>
        public ConfigurationElementUpdate this[paRepositoryRecord record]
        {
            get {
                    if (record == null)
                        return null;
                    ConfigurationElementUpdate o = null;
                    this._CommitedRecords.TryGetValue(record, out o);
                    return o; 
                }
        }

        /// <summary>
        /// Same lookup for failed updates, keyed by tree item and returning null for a null or
        /// unknown item.
        /// </summary>
        public ConfigurationElementUpdate this[cuTreeItem record]
        {
            get
            {
                if (record == null)
                    return null;
                ConfigurationElementUpdate o = null;
                this._FailedRecords.TryGetValue(record, out o);
                return o;
            }
        }

        public bool IsSuccess 
        { 
            get { return this._IsSuccess; }
            private set { this._IsSuccess = value; }
        }

        public System.Exception Exception 
        {
            get { return this._Ex; }
            private set { this._Ex = value; }
        }

        internal void ParseResults(CheckInReport report)
        {
            if (report == null)
                return;
            // Updates whose element is not a cuTreeItem, or whose ObjectGuid is not found in the
            // folder, are skipped. A record seen twice keeps its last update.
            foreach (var ce in report.CommitedUpdates) {
                cuTreeItem c = ce.ElementObject as cuTreeItem;
                if (c != null) {
                    paRepositoryRecord rec = this._Folder.FindRecordByGuid(c.ObjectGuid);
                    if (rec != null)
                        this._CommitedRecords[rec] = ce;
                }
            }

            // Failed items are kept by the tree item itself, since no folder lookup is done for
            // them.
            foreach (var ce in report.FailedUpdates) {
                cuTreeItem c = ce.ElementObject as cuTreeItem;
                if (c != null)
                    this._FailedRecords[c] = ce;
            }
        }

        /// <summary>
        /// Records the exception of a failed check-in; results already parsed are kept.
        /// </summary>
        internal void ParseFault(Exception ex)
        {
            this.Exception = ex;
            this.IsSuccess = false;
        }
    }
}
