/*
 * Defines the kinds of pending change a DBTransaction can queue. Each kind reports the table it
 * targets and a DBUpdateType tag that lets consumers cast to the concrete class, as DBTransaction
 * does for Addition and Modification. Addition and Modification carry a record or record data and
 * derive their table from it. Removals and stress invalidations carry a table name and record id,
 * and channel updates always target RecordsDB.ChannelsTableName. AssociationFeedUpdate uses its
 * association name as its table, and the FolderTreeSync classes have no access modifier, so they
 * are internal to the assembly.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Represents an update transaction to perform on the DB.
    /// </summary>
    public abstract class DBUpdate
    {
        /// <summary>
        /// Used to group and match updates by table; each subclass decides where the name comes
        /// from.
        /// </summary>
        public abstract string TableName
        {
            get;
        }

        /// <summary>
        /// Consumers test this value before casting, as UpdateAlreadyInBatch does, so a subclass
        /// must return the tag that matches its own type.
        /// </summary>
        public abstract DBUpdateType UpdateType
        {
            get;
        }
    }

    /// <summary>
    /// DBTransaction fills in IsConnectivityEvent and OnlyIfRecordNotExit from its call arguments
    /// and its IgnoreNewAdditionsIfExist setting.
    /// </summary>
    public class Addition : DBUpdate
    {
        private paRecord m_record;
        private bool m_isConnectivityEvent;
        private bool m_isAssociationRecord;
        private bool m_onlyIfRecordNotExit;

        public Addition(paRecord record)
        {
            this.Record = record;
        }

        public paRecord Record
        {
            get { return m_record; }
            private set { m_record = value; }
        }

        public bool IsConnectivityEvent
        {
            get { return m_isConnectivityEvent; }
            set { m_isConnectivityEvent = value; }
        }

        /// <summary>
        /// Read from the record on every call, so a null record makes this property throw whenever
        /// the update is matched or filtered by table.
        /// </summary>
        public override string TableName
        {
            get { return this.Record.EntityName; }
        }

        public override DBUpdateType UpdateType
        {
            get { return DBUpdateType.Addition; }
        }

        /// <summary>
        /// No DBTransaction helper sets this, so additions queued through those helpers leave it
        /// false. Only code that builds the object itself and passes it to AddDBUpdate can set it.
        /// </summary>
        public bool IsAssociationRecord
        {
            get { return m_isAssociationRecord; }
            set { m_isAssociationRecord = value; }
        }

        public bool OnlyIfRecordNotExit
        {
            get { return m_onlyIfRecordNotExit; }
            set { m_onlyIfRecordNotExit = value; }
        }
    }

    public class Modification : DBUpdate
    {
        private ZalriVioRecordData m_updatedData;

        public Modification(ZalriVioRecordData latestData)
        {
            this.LatestData = latestData;
        }

        public ZalriVioRecordData LatestData
        {
            get { return m_updatedData; }
            private set { m_updatedData = value; }
        }

        public override string TableName
        {
            // Taken from the data. For source-update and connectivity transactions, that data has
            // already been through the association manager's filter before this object is built.
            get { return this.LatestData.TableName; }
        }

        public override DBUpdateType UpdateType
        {
            get { return DBUpdateType.Modification; }
        }
    }
}

namespace FolderTreeSync
{
    class StressInvalidationUpdate : CalnoRix.ZalriVio.Client.Records.DB.DBUpdate
    {
        private string m_tableName;
        private string m_recordID;
        private IEnumerable<string> m_specificCounters;
        private SeverityUpdateReason m_reason;

        /// <summary>
        /// A null specificCounters is stored as null, not as an empty sequence. reason defaults to
        /// SettingsChanged, and Reason stays writable, so it can be changed after the update is
        /// queued.
        /// </summary>
        public StressInvalidationUpdate(string tableName, string recordID, IEnumerable<string> specificCounters = null, SeverityUpdateReason reason = SeverityUpdateReason.SettingsChanged)
        {
            this.m_tableName = tableName;
            this.RecordID = recordID;
            this.SpecificCounters = specificCounters;
            this.Reason = reason;
        }

        public override string TableName
        {
            get { return m_tableName; }
        }

        public string RecordID
        {
            get { return m_recordID; }
            private set { m_recordID = value; }
        }

        public IEnumerable<string> SpecificCounters
        {
            get { return m_specificCounters; }
            private set { m_specificCounters = value; }
        }

        public SeverityUpdateReason Reason
        {
            get { return m_reason; }
            set { m_reason = value; }
        }

        public override CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType UpdateType
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType.StressInvalidation; }
        }
    }

    /// <summary>
    /// Identifies the record only by table and id, so a removal can be queued without the record
    /// object.
    /// </summary>
    class RecordRemovalUpdate : CalnoRix.ZalriVio.Client.Records.DB.DBUpdate
    {
        private string m_tableName;
        private string m_recordID;
        private bool m_isConnectivityEvent;
        private bool m_isAssociationRecord;

        public RecordRemovalUpdate(string tableName, string recordID)
        {
            this.m_tableName = tableName;
            this.RecordID = recordID;
        }

        public string RecordID
        {
            get { return m_recordID; }
            private set { m_recordID = value; }
        }

        public override string TableName
        {
            get { return m_tableName; }
        }

        public bool IsConnectivityEvent
        {
            get { return m_isConnectivityEvent; }
            set { m_isConnectivityEvent = value; }
        }

        public override CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType UpdateType
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType.Removal; }
        }

        /// <summary>
        /// As with Addition, DBTransaction.RemoveRecord never sets this, so it is false unless the
        /// creator sets it.
        /// </summary>
        public bool IsAssociationRecord
        {
            get { return m_isAssociationRecord; }
            set { m_isAssociationRecord = value; }
        }
    }

    /// <summary>
    /// Uses the association name as its table name, so Filter and GetDBUpdates select it by
    /// association rather than by the table inside LatestData.
    /// </summary>
    class AssociationFeedUpdate : CalnoRix.ZalriVio.Client.Records.DB.DBUpdate
    {
        private ZalriVioRecordData m_newData;
        private string m_associationName;

        public AssociationFeedUpdate(string associationName, ZalriVioRecordData data)
        {
            this.LatestData = data;
            this.AssociationName = associationName;
        }

        public ZalriVioRecordData LatestData
        {
            get { return m_newData; }
            private set { m_newData = value; }
        }

        public string AssociationName
        {
            get { return m_associationName; }
            private set { m_associationName = value; }
        }

        public override string TableName
        {
            get { return m_associationName; }
        }

        public override CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType UpdateType
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType.AssociationOwnerFeed; }
        }
    }

    class ChannelAdditionUpdate : CalnoRix.ZalriVio.Client.Records.DB.DBUpdate
    {
        private ChannelInfo m_channel;

        public ChannelAdditionUpdate(ChannelInfo channel)
        {
            this.Channel = channel;
        }

        public override string TableName
        {
            // A fixed table name puts every channel addition and removal in the same group when
            // DBTransaction.Filter is called with RecordsDB.ChannelsTableName.
            get { return CalnoRix.ZalriVio.Client.Records.DB.RecordsDB.ChannelsTableName; }
        }

        public ChannelInfo Channel
        {
            get { return m_channel; }
            private set { m_channel = value; }
        }

        public override CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType UpdateType
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType.ChannelAddition; }
        }
    }

    class ChannelRemovalUpdate : CalnoRix.ZalriVio.Client.Records.DB.DBUpdate
    {
        /// <summary>
        /// Only the channel's id is kept, unlike ChannelAdditionUpdate, which holds the whole
        /// ChannelInfo.
        /// </summary>
        private Guid m_id;

        public ChannelRemovalUpdate(Guid id)
        {
            this.ID = id;
        }

        public override string TableName
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.RecordsDB.ChannelsTableName; }
        }

        public Guid ID
        {
            get { return m_id; }
            private set { m_id = value; }
        }

        public override CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType UpdateType
        {
            get { return CalnoRix.ZalriVio.Client.Records.DB.DBUpdateType.ChannelRemoval; }
        }
    }
}
