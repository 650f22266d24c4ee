/*
 * Finds the records related to an origin record by walking a graph of entity types. The walk goes
 * up toward parents, down toward children, and across remote lookups, and either collects records
 * of a requested type or collects the RemoteRelation results of registered locators. Type-level
 * maps are built once from the lookup tables, and they let each step skip branches that cannot
 * reach the requested type. A visited set of (record, direction) pairs, new for each requested
 * type, bounds the recursion that remote jumps can cause. The private helpers turn one record into
 * its neighbours by property queries, association lookups or full-table scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using ZalriVio.Common.Enums;
using log4net;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Records.RemoteRelations;
using paxd = CalnoRix.ZalriVio.Client.Records.XenDesktop;
using pastorage = CalnoRix.ZalriVio.Client.Records.Storage;
using paservice = CalnoRix.ZalriVio.Client.Records.Service;
using paciservice = CalnoRix.ZalriVio.Client.Records.CitrixLicensing;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public partial class RelatedEntitiesProvider : IRelatedEntitiesProvider
    {
        // Down traversal stops at resource folders of this type
        private const XDFolderTypes StopFolderType = (XDFolderTypes)9;

        /// <summary>
        /// Database queried by every lookup helper below; set once in the constructor.
        /// </summary>
        private IRecordsDB recordsDB;

        /// <summary>
        /// For each entity type, the target types that findRemoteRelation reaches in a single call
        /// from a record of that type. Down traversal uses it as a shortcut that ends the walk, and
        /// InitRelationTypeMaps marks these targets true in typeKey.
        /// </summary>
        private Dictionary<eEntityType, HashSet<eEntityType>> relationsDown;
        private ILog _logger = LogManager.GetLogger("RelatedEntityProvider");

        /// <summary>
        /// Two-key table from parent type and child type to a function that returns the children of
        /// a record. InitRelationTypeMaps derives relationsDownMap and relationsUpMap from its
        /// keys, and down traversal calls the function for each child type it keeps.
        /// </summary>
        private CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, IEnumerable<paRecord>>> relationsLookupMap = new CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, IEnumerable<paRecord>>>();
        /// <summary>
        /// Two-key table from one type to another, giving a function that returns a single record.
        /// Up traversal uses it to fetch a parent, and down traversal uses it to fetch a direct
        /// target.
        /// </summary>
        private CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, paRecord>> findRemoteRelation = new CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, paRecord>>();
        /// <summary>
        /// Lookups between types outside the parent/child tree, keyed by origin type and then
        /// remote type. AddRelatedEntities calls every function listed for the origin's type.
        /// AddRelatedEntitiesRemote reads only the keys, to pick locators.
        /// </summary>
        private CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, IEnumerable<paRecord>>> relationsRemoteLookupMap = new CalnoRix.Collections.Dictionary<eEntityType, eEntityType, Func<paRecord, IEnumerable<paRecord>>>();

        /// <summary>
        /// Inverse of relationsDownMap: each child type mapped to the set of parent types that have
        /// a lookup for it.
        /// </summary>
        private Dictionary<eEntityType, HashSet<eEntityType>> relationsUpMap = new Dictionary<eEntityType, HashSet<eEntityType>>();
        /// <summary>
        /// Each parent type mapped to the child types it has a function for in relationsLookupMap.
        /// </summary>
        private Dictionary<eEntityType, HashSet<eEntityType>> relationsDownMap = new Dictionary<eEntityType, HashSet<eEntityType>>();
        /// <summary>
        /// Remote neighbours of each type, filled in both directions, so a type is listed whenever
        /// it is on either side of a remote lookup.
        /// </summary>
        private Dictionary<eEntityType, HashSet<eEntityType>> relationsRemoteMap = new Dictionary<eEntityType, HashSet<eEntityType>>();
        // For each type, the types reachable below it; true when reachable by a direct lookup.
        private Dictionary<eEntityType, Dictionary<eEntityType, bool>> typeKey = new Dictionary<eEntityType, Dictionary<eEntityType, bool>>();

        //Remote relation help dictionaries
        private Dictionary<eEntityType, HashSet<eEntityType>> relationsRemotePathUpMap = new Dictionary<eEntityType, HashSet<eEntityType>>();

        // Pre-computed mapping from origin entity type / dest entity type to remote relations
        private Dictionary<Tuple<eEntityType, eEntityType>, IRemoteRelationLocator> remoteRelationsMap = new Dictionary<Tuple<eEntityType, eEntityType>, IRemoteRelationLocator>();

        /// <summary>
        /// Stores the database and then builds the type maps and the locator table, so every map is
        /// filled before the first query can run.
        /// </summary>
        public RelatedEntitiesProvider(IRecordsDB db)
        {
            recordsDB = db;
            InitRelatedEntitiesChecksOptimizationMaps();
            InitializeRemoteRelations();
        }

        #region DB queries

        /// <summary>
        /// Runs a separate search for each requested type, each with its own visited set, so a
        /// record already visited in one search is still reached in the next. The results merge
        /// into one set, which drops duplicates by paRecord equality. An empty type set gives an
        /// empty result.
        /// </summary>
        public HashSet<paRecord> GetRelatedEntities(paRecord origin, EntityTypeSet entityTypeSet, RelationTraversalModes modes = RelationTraversalModes.UpAndDown)
        {
            var record = new HashSet<paRecord>();
            foreach (var entityType in entityTypeSet)
            {
                var visited = new HashSet<Tuple<paRecord, RelationTraversalModes>>();
                record.AddMany(GetRelatedEntities(origin, entityType, modes, visited));
            }
            return record;
        }

        /// <summary>
        /// Uses the same per-type loop as the record search, but each search yields a
        /// RemoteRelation of locator results, and these are merged with Add.
        /// </summary>
        public RemoteRelation GetRemoteRelatedEntities(paRecord origin, EntityTypeSet entityTypeSet, RelationTraversalModes modes = RelationTraversalModes.UpAndDown)
        {
            var remoteRelation = new RemoteRelation();
            foreach (var entityType in entityTypeSet)
            {
                var visited = new HashSet<Tuple<paRecord, RelationTraversalModes>>();
                remoteRelation.Add(GetRemoteRelatedEntities(origin, entityType, modes, visited));
            }
            return remoteRelation;
        }

        #endregion
        #region **** Helper Methods

        // These methods go up and down relations from the origin until they can't go any more
        // Since they don't have a way to return at a certain level, if a type has a "type" that also
        // holds the same type of record, we might keep going down/up and scan the whole implicated tree
        // So we keep track of the relation traversal mode and collect the records once we can add no more,
        // Both when we go up and down.
        private void AddRelatedEntitiesRemote(paRecord origin, eEntityType entityType,
            RelationTraversalModes relationTraversalMode, RemoteRelation remoteRelation,
            HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            // Only the keys of the remote lookups matter here. For each remote type of the
            // origin's type that has a locator in remoteRelationsMap, that locator's result for
            // the origin is added. The lookup functions themselves are not called.
            var lookups = relationsRemoteLookupMap.GetInnerDictionary(origin.EntityType);
            // A type with no remote lookups contributes nothing.
            if (lookups == null)
            {
                return;
            }

            foreach (var pairs in lookups)
            {
                var tuple = new Tuple<eEntityType, eEntityType>(origin.EntityType, pairs.Key);
                // A remote type that has a lookup but no registered locator is skipped.
                if (remoteRelationsMap.ContainsKey(tuple))
                {
                    IRemoteRelationLocator implementer = remoteRelationsMap[tuple];
                    remoteRelation.Add(implementer.FindRemoteRelation(origin, pairs.Key));
                }
            }
        }

        /// <summary>
        /// Remote counterpart of the record search. The origin itself is never added. Each
        /// direction is marked visited before it is walked, so if this record is reached again in
        /// the same direction, the second arrival returns an empty RemoteRelation.
        /// </summary>
        private RemoteRelation GetRemoteRelatedEntities(paRecord origin, eEntityType entityType, RelationTraversalModes relationTraversalMode, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var remoteRelation = new RemoteRelation();
            if (relationTraversalMode.HasFlag(RelationTraversalModes.Up))
            {
                var tMode = Tuple.Create(origin, RelationTraversalModes.Up);
                if (!visited.Contains(tMode))
                {
                    visited.Add(tMode);
                    AddRelatedEntitiesRemote(origin, entityType, RelationTraversalModes.Up, remoteRelation, visited);
                    GetRemoteRelatedEntitiesUp(origin, entityType, remoteRelation, visited);
                }
            }

            if (relationTraversalMode.HasFlag(RelationTraversalModes.Down))
            {
                var tMode = Tuple.Create(origin, RelationTraversalModes.Down);
                if (!visited.Contains(tMode))
                {
                    visited.Add(tMode);
                    AddRelatedEntitiesRemote(origin, entityType, RelationTraversalModes.Down, remoteRelation, visited);
                    GetRemoteRelatedEntitiesDown(origin, entityType, remoteRelation, visited);
                }
            }

            return remoteRelation;
        }

        /// <summary>
        /// Collects records of entityType reachable from origin, or every reached record when
        /// entityType is All. The origin counts when its own type matches. The (record, direction)
        /// pair is marked visited before walking, so if remote lookups lead back to this record in
        /// the same direction, the second call returns at most the record itself. Up and Down are
        /// handled independently, so with UpAndDown the record is walked once each way.
        /// </summary>
        private HashSet<paRecord> GetRelatedEntities(paRecord origin, eEntityType entityType, RelationTraversalModes relationTraversalMode, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var records = new HashSet<paRecord>();
            if ((origin.EntityType == entityType) || (long)entityType == (long)eEntityType.All)
            {
                records.Add(origin);
            }

            if (relationTraversalMode.HasFlag(RelationTraversalModes.Up))
            {
                var tMode = Tuple.Create(origin, RelationTraversalModes.Up);
                if (!visited.Contains(tMode))
                {
                    visited.Add(tMode);
                    // Remote jumps run before the tree walk, and each continues in this one
                    // direction only.
                    AddRelatedEntities(origin, entityType, records, RelationTraversalModes.Up, visited);
                    GetRelatedEntititiesUp(origin, entityType, records, visited);
                }
            }

            if (relationTraversalMode.HasFlag(RelationTraversalModes.Down))
            {
                var tMode = Tuple.Create(origin, RelationTraversalModes.Down);
                if (!visited.Contains(tMode))
                {
                    visited.Add(tMode);
                    AddRelatedEntities(origin, entityType, records, RelationTraversalModes.Down, visited);
                    GetRelatedEntititiesDown(origin, entityType, records, visited);
                }
            }

            return records;
        }

        /// <summary>
        /// For each remote lookup of the origin's type, calls its function and runs a full
        /// single-direction search from every record it returns, adding what those searches find.
        /// The recursion ends through the shared visited set, because each reached record is walked
        /// at most once per direction. A null result from a lookup counts as no records.
        /// </summary>
        private void AddRelatedEntities(paRecord origin, eEntityType entityType, HashSet<paRecord> records, RelationTraversalModes relationTraversalMode, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var lookups = relationsRemoteLookupMap.GetInnerDictionary(origin.EntityType);
            if (lookups == null)
            {
                return;
            }

            foreach (var pairs in lookups)
            {
                var func = pairs.Value;
                var res = func(origin);
                if (res == null)
                {
                    continue;
                }

                foreach (var record in res)
                {
                    records.AddMany(GetRelatedEntities(record, entityType, relationTraversalMode, visited));
                }
            }
        }

        /// <summary>
        /// Climbs from origin toward its parents. For each parent type of origin's type, the parent
        /// is fetched only in three cases: it is the target type, the target lies further up from
        /// that parent type (relationsRemotePathUpMap), or the parent type has remote neighbours to
        /// explore. Example: with lookups A to B and B to C, a C record searching for A sees parent
        /// type B, whose path-up set holds A. It fetches the B parent and recurses, and there
        /// parent type A equals the target, so the A record is added.
        /// </summary>
        private void GetRelatedEntititiesUp(paRecord origin, eEntityType entityType, HashSet<paRecord> records, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var originType = origin.EntityType;
            var mapUp = relationsUpMap.GetValueOrDefault(originType, null);
            if (mapUp != null)
            {
                foreach (var type in mapUp)
                {
                    var equal = type == entityType;
                    var pathUp = relationsRemotePathUpMap.GetValueOrDefault(type, null);
                    var remoteTypes = relationsRemoteMap.GetValueOrDefault(type, null);
                    bool pathRelation = pathUp != null && pathUp.Contains(entityType);
                    bool remoteRelation = remoteTypes != null && remoteTypes.Count > 0;

                    if (!equal && !pathRelation && !remoteRelation)
                    {
                        continue;
                    }

                    var parent = findRemoteRelation[originType, type](origin);
                    // A missing parent ends this whole call, so parent types later in mapUp are
                    // not tried for this origin.
                    if (parent == null)
                    {
                        return;
                    }

                    if (equal)
                    {
                        records.Add(parent);
                    }
                    if (remoteRelation)
                    {
                        // Remote jumps from the parent continue upward only and share the visited
                        // set, so a parent reached twice is not searched twice.
                        AddRelatedEntities(parent, entityType, records, RelationTraversalModes.Up, visited);
                    }
                    if (pathRelation)
                    {
                        GetRelatedEntititiesUp(parent, entityType, records, visited);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same filter and recursion as GetRelatedEntititiesUp, but asks locators instead
        /// of adding records. It asks one locator for the step from origin's type to the fetched
        /// parent's type. When the parent type is the target, it also asks one locator for each
        /// remote neighbour of that parent type, keyed from origin's type. A null parent ends the
        /// call, as in the record version.
        /// </summary>
        private void GetRemoteRelatedEntitiesUp(paRecord origin, eEntityType entityType,
            RemoteRelation remoteRelation, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var originType = origin.EntityType;
            var mapUp = relationsUpMap.GetValueOrDefault(originType, null);
            if (mapUp != null)
            {
                foreach (var type in mapUp)
                {
                    var equal = type == entityType;
                    var pathUp = relationsRemotePathUpMap.GetValueOrDefault(type, null);
                    var remoteTypes = relationsRemoteMap.GetValueOrDefault(type, null);
                    bool pathRelation = pathUp != null && pathUp.Contains(entityType);
                    bool hasRemoteTypes = remoteTypes != null && remoteTypes.Count > 0;

                    if (!equal && !pathRelation && !hasRemoteTypes)
                    {
                        continue;
                    }

                    var parent = findRemoteRelation[originType, type](origin);
                    if (parent == null)
                    {
                        return;
                    }

                    var tuple = new Tuple<eEntityType, eEntityType>(originType, parent.EntityType);
                    if (remoteRelationsMap.ContainsKey(tuple))
                    {
                        var implementer = remoteRelationsMap[tuple];
                        remoteRelation.Add(implementer.FindRemoteRelation(origin, parent.EntityType));
                    }

                    if (equal && remoteTypes != null)
                    {
                        foreach (var remoteType in remoteTypes)
                        {
                            var remoteTuple = new Tuple<eEntityType, eEntityType>(origin.EntityType, remoteType);
                            if (remoteRelationsMap.ContainsKey(remoteTuple))
                            {
                                var implementer = remoteRelationsMap[remoteTuple];
                                remoteRelation.Add(implementer.FindRemoteRelation(origin, remoteType));
                            }
                        }
                    }
                    // The parent's remote neighbours add their locator results through
                    // AddRelatedEntitiesRemote, which does not recurse further.
                    if (hasRemoteTypes)
                    {
                        AddRelatedEntitiesRemote(parent, entityType, RelationTraversalModes.Up, remoteRelation, visited);
                    }
                    if (pathRelation)
                    {
                        GetRemoteRelatedEntitiesUp(parent, entityType, remoteRelation, visited);
                    }
                }
            }
        }

        /// <summary>
        /// Walks down asking locators for each step that can lead to entityType. If origin's type
        /// reaches the target in one lookup (relationsDown), only the locator for that pair is
        /// asked and the walk ends. Otherwise each kept child type has its children fetched and the
        /// locator for origin's type to that child type is asked. Each child's remote neighbours
        /// then add their locators. On path types, the walk either consults the child-to-target
        /// locator or recurses into each child.
        /// </summary>
        private void GetRemoteRelatedEntitiesDown(paRecord origin, eEntityType entityType,
          RemoteRelation remoteRelation, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var originType = origin.EntityType;
            var directTypes = relationsDown.GetValueOrDefault(originType, null);
            IRemoteRelationLocator implementer = null;
            Tuple<eEntityType, eEntityType> tuple = null;
            if (directTypes != null && directTypes.Contains(entityType))
            {
                tuple = new Tuple<eEntityType, eEntityType>(originType, entityType);
                if (remoteRelationsMap.ContainsKey(tuple))
                {
                    implementer = remoteRelationsMap[tuple];
                    remoteRelation.Add(implementer.FindRemoteRelation(origin, entityType));
                }
                return;
            }

            var mapDown = relationsDownMap.GetValueOrDefault(originType, null);
            if (mapDown != null)
            {
                foreach (var type in mapDown)
                {
                    var equal = type == entityType;
                    bool directKey = false;
                    var connectionKeys = typeKey.GetValueOrDefault(type, null);
                    var remoteTypes = relationsRemoteMap.GetValueOrDefault(type, null);
                    // TryGetValue sets directKey to true only when the target is a direct
                    // relationsDown target of this child type. directKey stays false when the
                    // target lies deeper, or when only the remote-neighbour test passed.
                    bool pathRelation = (connectionKeys != null && connectionKeys.TryGetValue(entityType, out directKey)) ||
                                        (remoteTypes?.Contains(entityType) ?? false);
                    if (!equal && !pathRelation)
                    {
                        continue;
                    }

                    var records = relationsLookupMap[originType, type](origin);
                    tuple = new Tuple<eEntityType, eEntityType>(originType, type);
                    if (remoteRelationsMap.ContainsKey(tuple))
                    {
                        implementer = remoteRelationsMap[tuple];
                        remoteRelation.Add(implementer.FindRemoteRelation(origin, type));
                    }

                    if (records != null)
                    {
                        foreach (var record in records)
                        {
                            AddRelatedEntitiesRemote(record, entityType, RelationTraversalModes.Up, remoteRelation, visited);
                        }
                    }

                    // A null child list skips both the remote step and the deeper walk for this
                    // child type, and the loop moves on to the next one.
                    if (pathRelation && records != null)
                    {
                        foreach (var record in records)
                        {
                            if (directKey)
                            {
                                tuple = new Tuple<eEntityType, eEntityType>(type, entityType);
                                if (remoteRelationsMap.ContainsKey(tuple))
                                {
                                    implementer = remoteRelationsMap[tuple];
                                    remoteRelation.Add(implementer.FindRemoteRelation(origin, type));
                                }
                            }
                            else
                            {
                                GetRemoteRelatedEntitiesDown(record, entityType, remoteRelation, visited);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks down from origin adding records of entityType. If origin's type has a direct
        /// lookup to the target (relationsDown), that one record is fetched and the walk stops, so
        /// deeper paths are not searched. Otherwise a child type is kept only if it is the target,
        /// or typeKey or relationsRemoteMap shows the target beneath or beside it. Example: with
        /// lookups A to B and B to C and no direct entries, an A record searching for C keeps type
        /// B, since typeKey[B][C] is false. It fetches the B children and recurses into each, and
        /// there child type C equals the target, so the C records are added.
        /// </summary>
        private void GetRelatedEntititiesDown(paRecord origin, eEntityType entityType, HashSet<paRecord> records, HashSet<Tuple<paRecord, RelationTraversalModes>> visited)
        {
            var originType = origin.EntityType;
            var directTypes = relationsDown.GetValueOrDefault(originType, null);
            if (directTypes != null && directTypes.Contains(entityType))
            {
                var directRecord = findRemoteRelation[originType, entityType](origin);
                if (directRecord != null)
                {
                    records.Add(directRecord);
                }
                return;
            }

            var mapDown = relationsDownMap.GetValueOrDefault(originType, null);
            if (mapDown != null)
            {
                foreach (var type in mapDown)
                {
                    var equal = type == entityType;
                    bool directKey = false;
                    var connectionKeys = typeKey.GetValueOrDefault(type, null);
                    var remoteTypes = relationsRemoteMap.GetValueOrDefault(type, null);
                    // When connectionKeys is null or lacks the target, directKey keeps its false
                    // value; it becomes true only when typeKey marks the target as a direct lookup
                    // from this child type.
                    bool pathRelation = (connectionKeys != null && connectionKeys.TryGetValue(entityType, out directKey)) ||
                                        (remoteTypes?.Contains(entityType) ?? false);
                    if (!equal && !pathRelation)
                    {
                        continue;
                    }

                    var folder = origin as paxd.paXDResourceFolder;
                    // A resource folder of the stop type yields nothing below itself. The return
                    // also skips every remaining child type of this origin.
                    if (folder != null && folder.FolderType == StopFolderType)
                    {
                        return;
                    }

                    var res = relationsLookupMap[originType, type](origin);
                    // A null child list ends the walk for this origin, including child types not
                    // yet tried.
                    if (res == null)
                    {
                        return;
                    }

                    if (equal)
                    {
                        records.AddMany(res);
                    }

                    foreach (var q in res)
                    {
                        // Every child, matching or not, has its remote lookups searched downward
                        // before the deeper walk.
                        AddRelatedEntities(q, entityType, records, RelationTraversalModes.Down, visited);
                    }

                    if (pathRelation)
                    {
                        foreach (var q in res)
                        {
                            // With a direct key, the target is one lookup away from the child; a
                            // null result means the child has none.
                            if (directKey)
                            {
                                var childRecord = findRemoteRelation[type, entityType](q);
                                if (childRecord != null)
                                {
                                    records.Add(childRecord);
                                }
                            }
                            else
                            {
                                GetRelatedEntititiesDown(q, entityType, records, visited);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty or missing NetScalerParentGuid never matches. Otherwise the value is compared
        /// with the given guid by ordinal, case-sensitive string equality.
        /// GetLBServicesFromNetScaler uses this check to filter LBServices.
        /// </summary>
        private bool IsNetScalerChild(paRecord networkConnection, string netscalerGuid)
        {
            var parentGuid =
                networkConnection.Properties.GetProperty("NetScalerParentGuid").GetStringValue();

            if (string.IsNullOrEmpty(parentGuid))
            {
                return false;
            }

            return parentGuid.Equals(netscalerGuid);
        }

        /// <summary>
        /// A VMGuid that is empty, missing or not a string gives false. Otherwise it is compared
        /// with vmGuid by ordinal string equality.
        /// </summary>
        private bool IsVDiskOfVM(paRecord vdisk, string vmGuid)
        {
            var guid = vdisk.GetPropertyValue("VMGuid") as string;
            if (string.IsNullOrEmpty(guid))
            {
                return false;
            }

            return guid.Equals(vmGuid);
        }

        /// <summary>
        /// Finds the sessions whose sUserAccount equals the account's Account property;
        /// GetAccountOfSession is the reverse direction.
        /// </summary>
        private IEnumerable<paRecord> GetSessionsOfAccount(paRecord record)
        {
            var account = (record as paAccountRecord).GetPropertyValue("Account") as string;
            return recordsDB.QueryRecordsByPropertyValue("Sessions", "sUserAccount", account);
        }

        /// <summary>
        /// Returns the first account whose Account equals the session's sUserAccount, or null when
        /// none matches.
        /// </summary>
        private paRecord GetAccountOfSession(paRecord record)
        {
            var account = record.GetPropertyValue("sUserAccount");
            return recordsDB.QueryRecordsByPropertyValue("Accounts", "Account", account).FirstOrDefault();
        }

        /// <summary>
        /// Association lookups pass the table name of the other side to FindAssoicatedRecords, and
        /// callers receive the result unfiltered. Each pair here covers both directions, such as
        /// VMs from a computer and Computers from a VM.
        /// </summary>
        private IEnumerable<paRecord> GetVMsOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "VMs");
        }

        private IEnumerable<paRecord> GetComputersOfVM(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        /// <summary>
        /// Reads the whole Sessions table and keeps the sessions whose oMachine is the very same
        /// object as record, since ReferenceEquals ignores value equality. The Where filter is
        /// deferred, so it runs each time the result is enumerated.
        /// </summary>
        private IEnumerable<paRecord> GetSessionsOfMachine(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("Sessions", RecordsDBQueryType.Records)).Cast<paSessionRecord>()
                .Where(s => ReferenceEquals(s.oMachine, record as paMachineRecord));
        }

        /// <summary>
        /// Uses the same reference-identity scan as GetSessionsOfMachine, applied to the Services
        /// table.
        /// </summary>
        private IEnumerable<paRecord> GetServicesOfMachine(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("Services", RecordsDBQueryType.Records)).Cast<paservice.paServiceRecord>()
                .Where(s => ReferenceEquals(s.oMachine, record as paMachineRecord));
        }

        /// <summary>
        /// Uses the same reference-identity scan as GetSessionsOfMachine, applied to Citrix
        /// Licenses.
        /// </summary>
        private IEnumerable<paRecord> GetLicensesOfMachine(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("Citrix Licenses", RecordsDBQueryType.Records)).Cast<paciservice.CitrixLicensingRecord>()
                .Where(l => ReferenceEquals(l.oMachine, record as paMachineRecord));
        }

        /// <summary>
        /// Matches processes to the session by reference identity of SessionRecord rather than by a
        /// machine.
        /// </summary>
        private IEnumerable<paRecord> GetProcessesOfSession(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("Processes", RecordsDBQueryType.Records)).Cast<paProcessRecord>()
                .Where(p => ReferenceEquals(p.SessionRecord, record as paSessionRecord));
        }

        /// <summary>
        /// Like the computer/VM pair, the methods down to GetVMsOfVda are association lookups named
        /// after the other side's table, paired in both directions.
        /// </summary>
        private IEnumerable<paRecord> GetVdasOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_VDA");
        }

        private IEnumerable<paRecord> GetComputersOfVda(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetAwsComputersOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "AwsComputer");
        }

        private IEnumerable<paRecord> GetComputersOfAwsComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetAwsWorkspacesOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "AwsWorkspace");
        }

        private IEnumerable<paRecord> GetComputersOfAwsWorkspace(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetAzureComputersOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "AzureComputer");
        }

        private IEnumerable<paRecord> GetComputersOfAzureComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetBrokersOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_Brokers");
        }

        private IEnumerable<paRecord> GetComputersOfBroker(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetCloudConnectorsOfComputer(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "CloudConnector");
        }

        private IEnumerable<paRecord> GetComputersOfCloudConnector(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Computers");
        }

        private IEnumerable<paRecord> GetVdasOfBroker(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_VDA");
        }

        private IEnumerable<paRecord> GetBrokersOfVda(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_Brokers");
        }

        private IEnumerable<paRecord> GetBrokersOfVM(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_Brokers");
        }

        private IEnumerable<paRecord> GetVMsOfBroker(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "VMs");
        }

        private IEnumerable<paRecord> GetVdasOfVM(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_VDA");
        }

        private IEnumerable<paRecord> GetVMsOfVda(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "VMs");
        }

        /// <summary>
        /// The pair GetXdSessionsOfSession and GetSessionsOfXdSession links ordinary sessions to
        /// XD_Sessions records and back through the association manager.
        /// </summary>
        private IEnumerable<paRecord> GetXdSessionsOfSession(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "XD_Sessions");
        }

        private IEnumerable<paRecord> GetSessionsOfXdSession(paRecord record)
        {
            return recordsDB.AssociationManager.FindAssoicatedRecords(record, "Sessions");
        }

        /// <summary>
        /// Goes from a disk to its computer in two hops. VMConfigurationUUID selects the first VM
        /// whose VMUUID matches. The first associated Computers record whose type is Computer is
        /// then returned. A missing UUID, no matching VM, or no associated computer gives null.
        /// </summary>
        private paRecord GetVMForSmartDisk(paRecord record)
        {
            var configUuid = record.Properties.GetProperty("VMConfigurationUUID").GetStringValue();
            if (string.IsNullOrEmpty(configUuid) == false)
            {
                var vdiskRecord = recordsDB.QueryRecordsByPropertyValue("VMs", "VMUUID", configUuid).FirstOrDefault();
                if (vdiskRecord != null)
                {
                    return recordsDB.AssociationManager.FindAssoicatedRecords(vdiskRecord, "Computers")?.FirstOrDefault(e => e.EntityType == eEntityType.Computer);
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the first VM-typed record associated through ComputerView and scans vDisks for
        /// those whose VMGuid equals that VM's ID. It returns null rather than an empty sequence
        /// when no such VM exists, and the traversals treat null as no results.
        /// </summary>
        private IEnumerable<paRecord> GetVDiskRemote(paRecord record)
        {
            var computerView = recordsDB.AssociationManager.FindAssoicatedRecords(record, "ComputerView").FirstOrDefault(e => e.EntityType == eEntityType.VM);
            if (computerView != null)
            {
                return recordsDB.Query(new ResourceDescriptor("vDisks", RecordsDBQueryType.Records))
                                .Cast<paRecord>()
                                .Where(d => IsVDiskOfVM(d, computerView.ID));
            }

            return null;
        }

        /// <summary>
        /// The record's MachineName must equal a computer's FQDN exactly; the first match is
        /// returned, or null.
        /// </summary>
        private paRecord GetComputerFromVM(paRecord record)
        {
            var displayName = record.Properties.GetProperty("MachineName").GetStringValue();
            return recordsDB.QueryRecordsByPropertyValue("Computers", "FQDN", displayName).FirstOrDefault();
        }

        /// <summary>
        /// Reverse of GetLBServicesFromNetScaler: matches the service's NetScalerParentGuid against
        /// ObjectGuid in NetScalers and returns the first match or null.
        /// </summary>
        private paRecord GetNetScalerFromLBService(paRecord record)
        {
            var netScalerGuid = record.Properties.GetProperty("NetScalerParentGuid").GetStringValue();
            return recordsDB.QueryRecordsByPropertyValue("NetScalers", "ObjectGuid", netScalerGuid).FirstOrDefault();
        }

        private IEnumerable<paRecord> GetLBServicesFromNetScaler(paRecord record)
        {
            // A missing property or a non-string value becomes null here, so the method returns
            // null instead of scanning every LBService.
            var netScaler = record.Properties.GetProperty("ObjectGuid")?.Value as string;
            if (string.IsNullOrEmpty(netScaler)) return null;
            return recordsDB.Query(new ResourceDescriptor("LBServices", RecordsDBQueryType.Records))
                                  .Cast<paRecord>()
                                  .Where(r => IsNetScalerChild(r, netScaler));
        }

        /// <summary>
        /// Uses the same reference-identity scan as GetSessionsOfMachine, applied to LogicalDisks.
        /// </summary>
        private IEnumerable<paRecord> GetLogicalDisk(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("LogicalDisks", RecordsDBQueryType.Records)).Cast<pastorage.paLogicalDiskRecord>()
                .Where(d => ReferenceEquals(d.oMachine, record as paMachineRecord));
        }

        /// <summary>
        /// Uses the same reference-identity scan as GetSessionsOfMachine, applied to FsLogixDisks.
        /// </summary>
        private IEnumerable<paRecord> GetFsLogixDisk(paRecord record)
        {
            return recordsDB.Query(new ResourceDescriptor("FsLogixDisks", RecordsDBQueryType.Records)).Cast<pastorage.paFsLogixDiskRecord>()
                .Where(d => ReferenceEquals(d.oMachine, record as paMachineRecord));
        }
        #endregion

        #region ** Initializations **

        /// <summary>
        /// Builds the type-level maps the traversals read, in a fixed order because each step reads
        /// what earlier steps built. First it inverts relationsLookupMap into the down and up maps,
        /// then records remote neighbours both ways. It then walks the down graph from every type
        /// to fill typeKey and relationsRemotePathUpMap, and widens the ancestor sets across remote
        /// neighbours. Direct targets from relationsDown are marked last so the walk's false
        /// entries do not replace them.
        /// </summary>
        private void InitRelationTypeMaps()
        {
            foreach (var parentType in relationsLookupMap.Keys)
            {
                foreach (var childType in relationsLookupMap[parentType].Keys)
                {
                    relationsDownMap.GetOrAdd(parentType, () => new HashSet<eEntityType>()).Add(childType);
                    relationsUpMap.GetOrAdd(childType, () => new HashSet<eEntityType>()).Add(parentType);
                }
            }

            foreach (var type in relationsRemoteLookupMap.Keys)
            {
                foreach (var remoteType in relationsRemoteLookupMap[type].Keys)
                {
                    relationsRemoteMap.GetOrAdd(type, () => new HashSet<eEntityType>()).Add(remoteType);
                    relationsRemoteMap.GetOrAdd(remoteType, () => new HashSet<eEntityType>()).Add(type);
                }
            }

            // Declared as null first so that the lambda can call itself recursively.
            Action<Stack<eEntityType>, eEntityType> visitType = null;
            visitType = (path, type) =>
            {
                // Every type on the current path is an ancestor of type. With lookups A to B and B
                // to C, visiting C with path [B, A] sets typeKey[B][C] and typeKey[A][C] to false,
                // and adds B and A to relationsRemotePathUpMap[C].
                foreach (var ancestor in path)
                {
                    typeKey.GetOrAdd(ancestor, () => new Dictionary<eEntityType, bool>())[type] = false;
                    relationsRemotePathUpMap.GetOrAdd(type, () => new HashSet<eEntityType>()).Add(ancestor);
                }

                var childTypes = relationsDownMap.GetValueOrDefault(type, null);
                if (childTypes == null)
                {
                    return;
                }

                foreach (var childType in childTypes)
                {
                    // A type that lists itself as a child is recorded as reachable from, and
                    // above, itself, instead of being recursed into, since that recursion would
                    // not end. No other cycle is checked, so the down graph must be acyclic apart
                    // from such self-relations.
                    if (childType == type)
                    {
                        typeKey.GetOrAdd(type, () => new Dictionary<eEntityType, bool>())[type] = false;
                        relationsRemotePathUpMap.GetOrAdd(type, () => new HashSet<eEntityType>()).Add(type);
                    }
                    else
                    {
                        // Pushing before the recursive call and popping after it keeps the path
                        // equal to exactly the ancestors of the type being visited.
                        path.Push(type);
                        visitType(path, childType);
                        path.Pop();
                    }
                }
            };

            // Each type starts from an empty path, so reachability is gathered from every type,
            // not only from roots.
            foreach (var type in relationsDownMap.Keys)
            {
                visitType(new Stack<eEntityType>(), type);
            }

            // Extends each ancestor set across remote links. When an ancestor X of T has a remote
            // neighbour R, then R and R's own ancestors become ancestors of T, so an upward search
            // from T toward R's side still passes the path filter. ToList takes a snapshot because
            // the same set receives additions inside the loop, and entries added for T are not
            // expanded again for T.
            foreach (var pair in relationsRemotePathUpMap)
            {
                foreach (var ancestor in pair.Value.ToList())
                {
                    var remoteTypes = relationsRemoteMap.GetValueOrDefault(ancestor, null);
                    if (remoteTypes == null)
                    {
                        continue;
                    }

                    foreach (var remoteType in remoteTypes)
                    {
                        relationsRemotePathUpMap[pair.Key].Add(remoteType);
                        var remotePath = relationsRemotePathUpMap.GetValueOrDefault(remoteType, null);
                        if (remotePath != null)
                        {
                            relationsRemotePathUpMap[pair.Key].AddMany(remotePath);
                        }
                    }
                }
            }

            // Marks each relationsDown target of a type as direct (true) in typeKey, which the
            // down traversals read as directKey.
            foreach (var pair in relationsDown)
            {
                foreach (var target in pair.Value)
                {
                    typeKey.GetOrAdd(pair.Key, () => new Dictionary<eEntityType, bool>()).Add(target, true);
                }
            }
        }

        /// <summary>
        /// Fills the locator table keyed by (origin type, destination type). Tuple compares by
        /// value, so the traversals find an entry with a freshly built tuple. Any type pair not
        /// registered here is skipped by every traversal.
        /// </summary>
        private void InitializeRemoteRelations()
        {
            remoteRelationsMap[Tuple.Create(eEntityType.VM, eEntityType.Computer)] = new VirtualMachineHostRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.Computer)] = new SessionOwnershipRule();
            remoteRelationsMap[Tuple.Create(eEntityType.NetScaler, eEntityType.Computer)] = new PartitionNodeRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.Host, eEntityType.Machine)] = new HostVirtualMachineRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.VDisk, eEntityType.Machine)] = new VirtualDiskMachineRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.VM, eEntityType.Host)] = new VirtualMachineHostRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.VM, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.AWSComputer, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.AwsWorkspace, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.AzureComputer, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.XDVDA, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.Computer, eEntityType.Machine)] = new ComputerRemoteRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.XDSession, eEntityType.Session)] = new XenDesktopSessionRelationFinder();
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.VM)] = new MemberEntityRelationFinder(eEntityType.VM);
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.AWSComputer)] = new MemberEntityRelationFinder(eEntityType.AWSComputer);
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.AwsWorkspace)] = new MemberEntityRelationFinder(eEntityType.AwsWorkspace);
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.AzureComputer)] = new MemberEntityRelationFinder(eEntityType.AzureComputer);
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.XDVDA)] = new MemberEntityRelationFinder(eEntityType.XDVDA);
            remoteRelationsMap[Tuple.Create(eEntityType.Machine, eEntityType.Computer)] = new MemberEntityRelationFinder(eEntityType.Computer);
        }

        #endregion
    }
}
