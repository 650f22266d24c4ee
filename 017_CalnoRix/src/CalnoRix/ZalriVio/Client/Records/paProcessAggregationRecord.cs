using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A record that gathers processes by one key (an executable, an account). It counts the
    /// processes that refer to it, and its owners are the machines those processes run on, each
    /// counted once per referring process.
    /// </summary>
    public abstract class paProcessAggregationRecord<TData> : paRecord, IAggregationRecord
        where TData : paProcessAggregationRecordData
    {
        private readonly HashSet<string> _processIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        protected paProcessAggregationRecord(ProcessAggregationCreationParams p)
            : base(p)
        {
            oOwnersCollection = new paOwnerMachineIDCollection();
            oOwnerMachine = oOwnersCollection;
        }

        public TData oData { get; protected set; }

        public paOwnerMachineIDCollection oOwnersCollection { get; }

        public string sKey => GetKeyValue();

        public abstract string GetKeyValue();

        public abstract string GetUniqueIdentifierElement();

        /// <summary>
        /// Counts the process and its machine. False, with nothing changed, when the process is
        /// already counted.
        /// </summary>
        public bool AddProcessRefrence(paProcessRecord oProcessRecord, CacheChanges delta)
        {
            lock (_processIds)
            {
                if (!_processIds.Add(oProcessRecord.ID))
                {
                    return false;
                }

                if (oProcessRecord.oOwnerMachine != null)
                {
                    oOwnersCollection.Add(oProcessRecord.oOwnerMachine);
                }

                return true;
            }
        }

        /// <summary>
        /// Uncounts the process and its machine. False, with nothing changed, when the process was
        /// not counted.
        /// </summary>
        public bool RemoveProcessReference(paProcessRecord oProcessRecord, CacheChanges delta)
        {
            lock (_processIds)
            {
                if (!_processIds.Remove(oProcessRecord.ID))
                {
                    return false;
                }

                if (oProcessRecord.oOwnerMachine != null)
                {
                    oOwnersCollection.Remove(oProcessRecord.oOwnerMachine);
                }

                return true;
            }
        }
    }
}
