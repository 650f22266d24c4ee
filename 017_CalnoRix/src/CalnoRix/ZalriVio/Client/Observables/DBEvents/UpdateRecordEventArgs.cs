using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    public class UpdateRecordEventArgs : RecordEventArgsBase
    {
        private RecordPropertyUpdateContext m_context;
        private RecordUpdateResult m_results;
        /// <summary>
        /// Takes the record from the context, so a null context throws here before anything is
        /// stored.
        /// </summary>
        public UpdateRecordEventArgs(RecordPropertyUpdateContext context, RecordUpdateResult results) : base(context.Record)
        {
            Context = context;
            Results = results;
        }


        /// <summary>
        /// Gets the context of the results of the update.
        /// </summary>
        public RecordPropertyUpdateContext Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        /// <summary>
        /// Gets the object which summarizes the results of the Record-update that triggered these 
        /// event-args and that specifically lists the Schema fields that are adjoined to the updated 
        /// properties.
        /// </summary>
        public RecordUpdateResult Results
        {
            get { return m_results; }
            set { m_results = value; }
        }

        /// <summary>
        /// Read-only here: connectivity is worked out from the transaction type, and the base
        /// setter cannot be reached through this override.
        /// </summary>
        public override bool Connectivity
        {
            get { return TransactionType == DBTransactionType.Connectivity; }
        }


        /// <summary>
        /// Uses the update result's list instead of every property key of the record, so only
        /// changed columns are reported.
        /// </summary>
        public override ICollection<string> AffectedProperties
        {
            get { return Results.AffectedProperties; }
        }
    }
}
