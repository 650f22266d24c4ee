/*
 * Declares the records database contract and its helpers: observers, transactions, schema access
 * and record creation. A record is built in two steps, CreateCreationParams and then CreateRecord,
 * and the resulting paRecord can then be passed to AddRecord. Updates arrive as
 * ZalriVioRecordData, and removals name a table and a record id. Changes can also be grouped in a
 * DBTransaction tagged with a DBTransactionType, or applied together as a DBUpdateBatch. Observers
 * live in an IDBObserverContainer, which is itself a list, is started and stopped as a whole, and
 * has each observer return an IDisposable from Subscribe.
 */
using LibCalnoRix.Core;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Because it is an IList, the usual Add and Remove are available alongside RemoveObserver;
    /// Find&lt;T&gt; accepts only IDBObserver types.
    /// </summary>
    public interface IDBObserverContainer 
        : IList<IDBObserver>
    {
        void Start();
        void Stop();

        T Find<T>() where T : IDBObserver;

        void RemoveObserver(IDBObserver item);
    }

    /// <summary>
    /// There are two things to dispose here: the IDisposable returned by Subscribe, and the
    /// observer itself.
    /// </summary>
    public interface IDBObserver 
        : IDisposable
    {
        IDisposable Subscribe();
    }

    public interface IAssociationObserver
        : IDBObserver
    {
        NamedAssociationDescriptor NamedAssoication { get; }

        paRecord FindAssociatedRecord(paRecord record, string targetTable);

        AssociationRecord FindAssociation(string recordId);

        /// <summary>
        /// Returns void and receives updateData as an argument, so the result is written into the
        /// caller's object; properties defaults to null.
        /// </summary>
        void FillAssociationFeedUpdate(AssociationRecord association, ZalriVioRecordData updateData, AssociationMemberInfo member, bool reset, IEnumerable<string> properties = null);

        AssociationItemOptions[] GetAssociationItemsOptions();
    }

    public interface IComputerRepositoryObserver
        : IDBObserver
    {
        bool HasComputers { get; }

        event EventHandler HasComputerChanged;
    }

    /// <summary>
    /// Mirrors the AddRecord and RemoveRecord signatures on IRecordsDB, including the connectivity
    /// flag that defaults to false, and adds Commit.
    /// </summary>
    public interface IDBTransaction
    {
        void AddRecord(paRecord record, bool connectivity = false);
        void Update(ZalriVioRecordData data);
        void RemoveRecord(string tableName, string recordID, bool connectivity = false);
        void Commit();
    }

    public interface IExtensibleSchema
    {
        void AddTable(ZalriVioTableSchema table);
        void AddIndex(ZalriVioTableIndexDescriptor index);
    }

    public interface IOrganizationProvider
    {
        Guid ComputeHash(string value);
    }

    /// <summary>
    /// Same as the IRecordsDB creation methods but with an explicit IServiceProvider; since
    /// IRecordsDB is an IServiceProvider, a database instance can be passed as that argument.
    /// </summary>
    public interface IRecordCreationProvider
    {
        RecordCreationParams CreateCreationParams(string tableName, string recordID,
            IServiceProvider serviceProvider);
        RecordCreationParams CreateCreationParams(ZalriVioRecordData data,
            IServiceProvider serviceProvider);
        paRecord CreateRecord(RecordCreationParams creationParams);
    }

    /// <summary>
    /// Besides records, it is an IServiceProvider, ICloneable and IDisposable, so a holder can
    /// resolve services through it, copy it and must dispose it.
    /// </summary>
    public interface IRecordsDB
        : IServiceProvider
        , ICloneable
        , IDisposable
    {
        // record update related APIs:

        /// <summary>
        /// Creates a <see cref="RecordCreationParams"/> which can then be used in
        /// <see cref="CreateRecord(RecordCreationParams)"/> to create a record with specified table and id.
        /// </summary>
        RecordCreationParams CreateCreationParams(string tableName, string id);

        /// <summary>
        /// Creates a <see cref="RecordCreationParams"/> which can then be used in
        /// <see cref="CreateRecord(RecordCreationParams)"/> to create a record based on a specified
        /// <see cref="ZalriVioRecordData"/>.
        /// </summary>
        RecordCreationParams CreateCreationParams(ZalriVioRecordData data);

        /// <summary>
        /// Creates a record based on <see cref="RecordCreationParams"/>.
        /// </summary>
        paRecord CreateRecord(RecordCreationParams creationParams);

        /// <summary>
        /// connectivity defaults to false here and on RemoveRecord.
        /// </summary>
        void AddRecord(paRecord record, bool connectivity = false);
        void RemoveRecord(string tableName, string recordID, bool connectivity = false);
        void UpdateRecord(ZalriVioRecordData newData);
        

        // observable creation related APIs:
        DBRecordObservable CreateRecordObservable(ResourceDescriptor descriptor);

        DBRecordFieldsObservable CreateRecordFieldsObservable(ResourceDescriptor descriptor,
            List<string> propertyNames);

        PropertyValueGroupsObservable CreatePropertyValueGroupsObservable(string tableName, string propName);

        DBChannelObservable CreateChannelObservable();

        /// <summary>
        /// A batch observable is created, then activated, then unregistered, each through a
        /// separate call.
        /// </summary>
        BatchObservable CreateBatchObservable();
        void ActivateBatchObservable(BatchObservable batchObservable);
        void UnregisterBatchObserver(BatchObservable batchObservable);

        /// <summary>
        /// Runs a query against the DB and returns the result.
        /// </summary>
        List<object> Query(ResourceDescriptor query);

        paRecord GetRecord(string tableName, string recordID);

        void BatchUpdate(DBUpdateBatch batch);

        List<paRecord> QueryRecordsByPropertyValue(string tableName, string propertyName, object propertyValue);

        /// <summary>
        /// type defaults to DBTransactionType.None; the second overload also ties the transaction
        /// to an information source Guid.
        /// </summary>
        DBTransaction CreateTransaction(DBTransactionType type = DBTransactionType.None);
        DBTransaction CreateTransaction(System.Guid informationSourceId, DBTransactionType type = DBTransactionType.None);
        
        System.Collections.Generic.IReadOnlyCollection<paRecord> GetInformationSourceRecords(System.Guid sourceID);
        /// <summary>
        /// Looks a record up by an int object id rather than by table and string id.
        /// </summary>
        paRecord GetRecordByObjectId(int recordId);
        bool HasChannel(Guid channelId);
        AssociationManager AssociationManager { get; }
        
        ISchemaProvider schemaProvider { get; }

        /// <summary>
        /// Returns a Dictionary keyed by string for a single table.
        /// </summary>
        System.Collections.Generic.Dictionary<string, paRecord> GetTableRecords(string tableName);

        bool IsPrivateCloud { get; set; }

        bool HasHierarchicalStructure { get; }

        DBLogger Logger { get; }
    }

    /// <summary>
    /// modes defaults to UpAndDown, so the traversal goes both ways unless the caller narrows it.
    /// </summary>
    public interface IRelatedEntitiesProvider
    {
        HashSet<paRecord> GetRelatedEntities(paRecord origin, EntityTypeSet entityTypeSet
            , RelationTraversalModes modes = RelationTraversalModes.UpAndDown);

        Client.Records.RemoteRelations.RemoteRelation GetRemoteRelatedEntities(paRecord origin, EntityTypeSet entityTypeSet
            , RelationTraversalModes modes = RelationTraversalModes.UpAndDown);
    }

    public interface IRepositoryRecordCreationParam
    {
        RecordCreationParams CreationParam { get; }
        
        cuTreeItem TreeItem { get; set; }
        
        paFolderTree FolderTree { get; set; }
    }

    public interface ISchemaProvider
    {
        System.Collections.Generic.ICollection<ZalriVioTableSchema> Tables { get; }

        System.Collections.Generic.List<ZalriVioTableIndexDescriptor> GetSecondaryIndexes(string tableName);

        CalnoRix.ZalriVio.Schema.Properties.RecordPropertyCollection BuildPropertySet(string tableName);

        NamedAssociationDescriptor GetNamedAssoication(string name);

        /// <summary>
        /// Covers views as well as tables, while Tables returns table schemas only.
        /// </summary>
        IEnumerable<string> TablesAndViews { get; }

        ZalriVioTableSchema GetTableSchema(string tableName);

        AssociationItemOptions[] GetAssociationMemebersOptions(NamedAssociationDescriptor NamedAssoication);

        ZalriVioSchema GetSchema();
        string Name { get; }
    }
}

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public enum RecordsDBQueryType
    {
        Records,
        Channels,
        PropertyIndex,
        SeconderyIndex,
        VirtualRecords
    }

    /// <summary>
    /// None is the default that CreateTransaction uses when no type is given.
    /// </summary>
    public enum DBTransactionType
    {
        None,
        Connectivity,
        SourceUpdates,
        AssociationUpdates,
        ConfigurationLoaded,
        ConfigurationChanged,
        ConfigurationUnloaded,
        FolderAggergation
    }

    public enum DBUpdateType
    {
        Addition,
        Modification,
        StressInvalidation,
        Removal,
        ChannelAddition,
        ChannelRemoval,
        AssociationOwnerFeed
    }

    /// <summary>
    /// Up is 1 and Down is 2, so UpAndDown is 3; for example, (modes &amp; Down) != 0 is true for
    /// Down and for UpAndDown.
    /// </summary>
    [Flags]
    public enum RelationTraversalModes
    {
        Up = 1,
        Down = 2,
        UpAndDown = Up | Down
    }
}
