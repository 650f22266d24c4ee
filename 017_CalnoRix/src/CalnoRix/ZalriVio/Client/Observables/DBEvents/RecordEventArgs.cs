using System;
using System.Collections.Generic;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Observables.DBEvents
{
    /// <summary>
    /// Base class for add-, remove- and update-records events.
    /// </summary>
    public abstract class RecordEventArgsBase : DBResourceChangeEventArgs, IRecordEventArgs
    {
        /// <summary>
        /// Plain backing fields; derived classes may override Connectivity and ignore
        /// m_bConnectivity.
        /// </summary>
        private bool m_bConnectivity, m_bIsFromSnapshot;
        /// <summary>
        /// The record is stored through the base Record property, so the base keeps the only
        /// reference.
        /// </summary>
        public RecordEventArgsBase(paRecord record)
        {
            Record = record;
        }

        /// <summary>
        /// Gets or sets connectivity loss indication for corresponding record. In case connectivity flag is true then 
        /// all records in streaming packet (session) are going to be removed.
        /// </summary>
        /// <value><c>true</c> if connectivity; otherwise, <c>false</c>.</value>
        public virtual bool Connectivity
        {
            get { return m_bConnectivity; }
            set { m_bConnectivity = value; }
        }

        /// <summary>
        /// Gets the names of the mapped DataColumns and/or CalculatedColumns whose values are affected (changed) by the 
        /// update. If Record was not yet added to the RecordsDatabase when this event arrives, then this collection will list 
        /// all the mapped DataColumns and/or CalculatedColumns, since it is assumed that the entire Record was added. Otherwise 
        /// this collection will contain only the DataColumns and/or CalculatedColumns which had their values changed 
        /// in the updated RecordPropertiesBatch.
        /// </summary>
        public virtual ICollection<string> AffectedProperties
        {
            // A null Record throws.
            get { return Record.Properties.Keys; }
        }

        /// <summary>
        /// Gets the type of the streamed event.
        /// </summary>
        public EventTypeEnum EventType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the notification is originated in the snapshot bootstrap
        /// </summary>
        public bool IsFromSnapshot
        {
            get { return m_bIsFromSnapshot; }
            set { m_bIsFromSnapshot = value; }
        }

        /// <summary>
        /// Adds the update time to the base text with millisecond precision, for example
        /// "Record.ID=5 TimeStamp=2024-01-02 03:04:05.678".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + String.Format(" TimeStamp={0:yyyy-MM-dd HH:mm:ss.fff}", UpdateTime);
        }
    }

    /// <summary>
    /// Common state for every record change event; all members are settable so the raiser can fill
    /// them after construction.
    /// </summary>
    public class DBResourceChangeEventArgs
    {
        private paRecord m_record;
        private DBTransactionType m_eTransactionType;
        private DateTime m_dUpdateTime;
        private DBUpdateBatch m_batch;

        public DBResourceChangeEventArgs()
        {
        }

        /// <summary>
        /// Gets or sets the Record affected by the change.
        /// </summary>
        public paRecord Record
        {
            get { return m_record; }
            set { m_record = value; }
        }

        /// <summary>
        /// Gets the type of DB transaction that led to an update to the Record and the firing of this 
        /// event. There are two types of DB transactions: a 'Connectivity' DB transaction, which is 
        /// the results of a connectivity state change in the AgentsManager database. For instance, if an 
        /// Agent that is not connected to the AgentHost was suddenly added to it, a 'Connectivity' transaction 
        /// will occur. There are also 'Update' DB transactions that relate merely to a change in one or many 
        /// properties of a Record.
        /// </summary>
        public DBTransactionType TransactionType
        {
            get { return m_eTransactionType; }
            set { m_eTransactionType = value; }
        }

        /// <summary>
        /// Gets the exact time that the updated occured (was added to the DB).
        /// </summary>
        public DateTime UpdateTime
        {
            get { return m_dUpdateTime; }
            set { m_dUpdateTime = value; }
        }

        /// <summary>
        /// Gets the batch of values that was put into the RecordsDatabase as part of the update for which this event has been raised.
        /// </summary>
        public DBUpdateBatch Batch
        {
            get { return m_batch; }
            set { m_batch = value; }
        }

        public override string ToString()
        {
            // Throws if Record is null, so ToString needs a record to be set first.
            return String.Format("Record.ID={0}", Record.GetRecordIdentifier());
        }
    }

    /// <summary>
    /// A class from which all <see cref="PropertyValueGroupsObservable"/>-events inherit, 
    /// that concerns the addition/removal of a PropertyValue-group.
    /// </summary>
    public class GroupEventArgs
    {
        private string m_sTableName;
        private string m_sPropertyName;
        private object m_PropertyValue;
        private paRecord m_oTriggeringRecord;
        /// <summary>
        /// The triggering record can only be set here; table, property and key are filled in later
        /// by the raiser.
        /// </summary>
        public GroupEventArgs(paRecord record)
        {
            TriggeringRecord = record;
        }

        /// <summary>
        /// The name of the Table (DataSource) related to
        /// these events.
        /// </summary>
        public string TableName { get => m_sTableName; set => m_sTableName = value; }

        /// <summary>
        /// The name of Table (DataSource) property related to
        /// these events.
        /// </summary>
        public string PropertyName { get => m_sPropertyName; set => m_sPropertyName = value; }

        /// <summary>
        /// The value that was acted upon -- added or removed 
        /// from inclusion amonth the groups observed.
        /// </summary>
        public object GroupKey { get => m_PropertyValue; set => m_PropertyValue = value; }

        /// <summary>
        /// The record that lead to the group's creation/removal
        /// </summary>
        public paRecord TriggeringRecord { get => m_oTriggeringRecord; private set => m_oTriggeringRecord = value; }
    }

    /// <summary>
    /// A class from which all <see cref="PropertyValueGroupsObservable"/>-events inherit, 
    /// that concerns changes to the content of the given PropertyValue-group.
    /// </summary>
    public class GroupContentChangedEventArgs
    {
        private string m_sTableName;
        private string m_sPropertyName;
        private GroupContentChangeType m_GroupContentChangeType;
        private string m_PersistentIdentifier;

        /// <summary>
        /// All members start unset and are filled in by the raiser after construction.
        /// </summary>
        public GroupContentChangedEventArgs()
        {
        }

        /// <summary>
        /// The name of the Table (DataSource) related to
        /// these events.
        /// </summary>
        public string TableName
        {
            get { return m_sTableName; }
            set { m_sTableName = value; }
        }

        /// <summary>
        /// The name of Table (DataSource) property related to
        /// these events.
        /// </summary>
        public string PropertyName
        {
            get { return m_sPropertyName; }
            set { m_sPropertyName = value; }
        }

        /// <summary>
        /// Gets or sets the type of change made to the group's content.
        /// </summary>
        public GroupContentChangeType ChangeType
        {
            get { return m_GroupContentChangeType; }
            set { m_GroupContentChangeType = value; }
        }

        /// <summary>
        /// Gets or sets the identifier of the record related to the change in content.
        /// </summary>
        public string RecordID
        {
            get { return m_PersistentIdentifier; }
            set { m_PersistentIdentifier = value; }
        }
    }
}
