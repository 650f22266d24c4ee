/*
 * Event arguments for a record property update, carrying the update context and its applied
 * result. The base class receives the context's record. Connectivity is derived from the base's
 * transaction type, and the affected properties are read from the result.
 */
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public class UpdateRecordEventArgs : RecordEventArgsBase
    {
        private RecordPropertyUpdateContext m_context;
        private RecordUpdateResult m_results;

        /// <summary>
        /// Only the context supplies the record; the results object is stored without any check.
        /// </summary>
        public UpdateRecordEventArgs(RecordPropertyUpdateContext context, RecordUpdateResult results) : base(context.Record)
        {
            Context = context;
            Results = results;
        }
        /// <summary>
        /// context of this update
        /// </summary>
        public RecordPropertyUpdateContext Context { get => m_context; set => m_context = value; }
        /// <summary>
        /// the final list of updates applied
        /// </summary>
        public RecordUpdateResult Results { get => m_results; set => m_results = value; }

        /// <summary>
        /// true if it is a connectivity status update
        /// </summary>
        public override bool Connectivity
        {
            // True only for updates written in a connectivity transaction, such as the one the
            // hypervisor snapshot handler opens.
            get => TransactionType == DBTransactionType.Connectivity;
        }

        public override ICollection<string> AffectedProperties
        {
            get
            {  
             // The affected properties come from the result, not the context, so they reflect what
             // was actually applied.
             return this.Results.AffectedProperties;
            }
        }

    }
}
