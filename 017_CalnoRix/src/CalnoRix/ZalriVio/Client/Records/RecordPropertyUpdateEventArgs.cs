/*
 * Event data for a record property update, bundling the record, its RecordUpdateResult and the
 * RecordPropertyUpdateContext. All three properties have public setters, so any handler holding
 * the object can replace them after construction.
 */
using System;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Fields;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordPropertyUpdateEventArgs : EventArgs
    {
        private RecordPropertyUpdateContext _updateContext;
        private RecordUpdateResult _updateResult;

        private paRecord _record;

        /// <summary>
        /// Stores the three arguments as given with no checks; nulls are kept.
        /// </summary>
        public RecordPropertyUpdateEventArgs(paRecord record, RecordUpdateResult result, RecordPropertyUpdateContext context)
        {
            Record = record;
            UpdateResult = result;
            UpdateContext = context;
        }

        public RecordPropertyUpdateContext UpdateContext
        {
            get => _updateContext;
            set => _updateContext = value;
        }

        public RecordUpdateResult UpdateResult
        {
            get => _updateResult;
            set => _updateResult = value;
        }

        public paRecord Record
        {
            get => _record;
            set => _record = value;
        }
    }
}
