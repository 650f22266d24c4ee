/*
 * Keeps cached stress settings consistent with records by queuing stress invalidations in a
 * configuration-changed transaction, and defines the cached setting types held per counter and per
 * filter. For a folder change, the adapter visits records from the given tree record and adds
 * information-source records for any record that has channels. It then invalidates either whole
 * stress entries or only the changed fields of records whose table matches a changed table, and
 * commits once after the walk. CachedCounterStressSettings wraps one CounterStressDescriptor with
 * explicit, default and owning-folder data. CachedStressDescriptorCollection keys these by filter
 * name, CachedCounterStressSettingsEx groups them under one counter with its column configuration,
 * and CachedCounterStressSettingsExCollection keys those by string.
 */
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using libCalnoRixCommonLIB.ServerInformation;
using libCalnoRixCommonLIB.Sid;
using log4net;
using paClient.Core;
using paClient.Core.Common.Helper;
using paClient.Core.Consts;
using paClient.Core.MetricInfo;
using paClient.Core.RecordTraits;
using paClient.Core.UserData;
using paClient.Core.VMStudio;
using paClient.Core.WebAccessManagement.ClientSideResourceManager;
using paClient.Core.WebAccessManagement.License;
using CalnoRix.Collections;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Properties;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.BaseTypes;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Interface;
using CalnoRix.ZalriVio.Client.Records.Traits;
using CalnoRix.ZalriVio.Metrics.Interfaces;
using CalnoRix.ZalriVio.Store.osClient;
using CalnoRix.FormulaEng;
using CalnoRix.FormulaEng.BaseTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Caching;
using paClient.Core.Common;

namespace CalnoRix.ZalriVio.Client
{
    #region RecordsStressConfigurationAdapter

    /// <summary>
    /// This class serves as the intermediate layer between the records and their corresponding Stress objects, the function of this class is to ensure consistency between the records' states and Stress objects
    /// </summary>
    public class RecordsStressConfigurationAdapter : IRecordsStressConfigurationAdapter
    {
        /// <summary>
        /// Both dependencies come from the constructor and are never reassigned; every invalidation
        /// method uses them to create transactions, query records and walk the tree.
        /// </summary>
        private IRecordsDB RecordsDB;
        private IRepositoryTree Tree;

        public RecordsStressConfigurationAdapter(IRecordsDB recordsDB, IRepositoryTree tree)
        {
            RecordsDB = recordsDB;
            Tree = tree;
        }

        #region Cache eunullication
        public void InvalidateFolderStress(paTreeContainerEntityRecord treeRecord, FolderStressCacheChanges change)
        {
            // One transaction gathers the invalidations for every visited record, so nothing takes
            // effect until the single Commit after the tree walk finishes.
            DBTransaction invalidateCacheTransaction = RecordsDB.CreateTransaction(DBTransactionType.ConfigurationChanged);
            // The delegate runs once for each record that Tree.PreOrder yields from treeRecord,
            // and each run builds its own list of affected records.
            Tree.PreOrder(treeRecord, delegate (paRepositoryRecord record)
            {
                // The visited record is always affected; information-source records may be added
                // next.
                List<paRecord> affectedTreeRecords = new List<paRecord>() { record };
                // new feature request - when invalidating a group of folders we look for 
                // channels and its relevant children folders and invalidate their cache as well:
                var channels = RecordsDB.Query(new ResourceDescriptor(RecordsDBQueryType.Channels) { Key = record.oGuid });
                // Only the presence of at least one channel is tested; the channel records
                // themselves are not invalidated.
                if (channels.FirstOrDefault() != null)
                {
                    // Records returned by GetInformationSourceRecords for this record's guid are
                    // added, so their caches are invalidated along with the folder's.
                    affectedTreeRecords.AddRange(RecordsDB.GetInformationSourceRecords(record.oGuid).Cast<paRecord>());
                }
                // With RefreshAll, each affected record's stress is invalidated with no field
                // list, and SpecificFieldsByTables is ignored.
                if (change.RefreshAll)
                    affectedTreeRecords.ForEach(affectedRecords => invalidateCacheTransaction.InvalidateStress(affectedRecords.EntityName, affectedRecords.ID));

                else //Not refresh-all, iterate changes with filter name
                {
                    // Records are grouped by table name, e.g. a Folder and a Cluster record both
                    // land in the "Folders" group. GroupBy yields unique keys, so ToDictionary
                    // cannot hit a duplicate. Types with no mapping share the empty-string key.
                    Dictionary<string, IGrouping<string, paRecord>> perspectiveDic = affectedTreeRecords.GroupBy(affectedRecord => GetRecordTableUserPerspective(affectedRecord.EntityType)).ToDictionary(grouping => grouping.Key);

                    // Only tables named in the change are considered; groups whose table is not
                    // named are left untouched.
                    foreach (KeyValuePair<string, List<string>> tableChanges in change.SpecificFieldsByTables)
                    {
                        IGrouping<string, paRecord> perspectiveGroupToInvalidate;

                        // GetValueOrDefault yields null when no affected record belongs to this
                        // table, and the table is then skipped. Otherwise each record in the group
                        // is invalidated for just that table's changed fields.
                        if ((perspectiveGroupToInvalidate = perspectiveDic.GetValueOrDefault(tableChanges.Key)) != null)
                            perspectiveGroupToInvalidate.ForEach(affectedRecords =>
                                invalidateCacheTransaction.InvalidateStress(affectedRecords.EntityName, affectedRecords.ID, tableChanges.Value));
                    }
                }
            });

            // Committing after the whole walk applies all collected invalidations together.
            invalidateCacheTransaction.Commit();
        }

        /// <summary>
        /// Maps an entity type to the table name used as a key in SpecificFieldsByTables. Any type
        /// not listed returns an empty string, so it matches only an empty-string table key.
        /// </summary>
        public static string GetRecordTableUserPerspective(eEntityType entity)
        {
            switch (entity)
            {
                case eEntityType.Folder:
                case eEntityType.Organization:
                case eEntityType.Domain:
                case eEntityType.OrganizationalUnit:
                case eEntityType.Hypervisor:
                case eEntityType.DataCenter:
                case eEntityType.Cluster:
                case eEntityType.BrokerSite:
                // Nine container-like entity types share the single "Folders" table, so a change
                // to that table reaches all of them.
                case eEntityType.CloudSubscription: return "Folders";
                case eEntityType.Machine:
                case eEntityType.VirtualMachine:
                case eEntityType.BrokerMachine:
                case eEntityType.CloudInstance: return "Computers";
                case eEntityType.Session:
                case eEntityType.BrokerSession: return "Sessions";
                case eEntityType.Process: return "Processes";
                case eEntityType.BrokerUser: return "Accounts";
                case eEntityType.Executable: return "Executables";
                case eEntityType.Hosts: return "Hosts";
                case eEntityType.Datastore: return "Datastores";
                case eEntityType.DSHA: return "Datastores on Hosts";
                case eEntityType.VDisk: return "vDisks";
                case eEntityType.LogicalDisk: return "LogicalDisks";
                case eEntityType.FsLogixDisk: return "FsLogixDisks";
                case eEntityType.NetScaler: return "NetScalers";
                case eEntityType.LoadBalancer: return "LoadBalancers";
                case eEntityType.LBServiceGroup: return "LBServiceGroups";
                case eEntityType.LBService: return "LBServices";
                case eEntityType.HDXSession: return "HDXSessions";
                case eEntityType.Gateway: return "Gateways";
                case eEntityType.STA: return "STAs";
                case eEntityType.NIC: return "NICs";
                case eEntityType.AvdHostPool: return "AvdHostPools";
                case eEntityType.AvdWorkspace: return "AvdWorkspaces";
                case eEntityType.AvdApplicationGroup: return "AvdApplicationGroups";
                case eEntityType.CitrixConnectionFailureLog: return "CitrixConnectionFailureLog";
                case eEntityType.RegistrationFailureEvents: return "RegistrationFailureEvents";
                case eEntityType.RegistrationFailureIncident: return "RegistrationFailureIncidents";
                case eEntityType.Uag: return "UAGs";
                case eEntityType.UagNic: return "UAG_NICs";
                case eEntityType.Gpu: return "GPUs";
                case eEntityType.VGpu: return "vGPUs";
                // Unlisted entity types fall through to an empty string rather than throwing.
                default: return string.Empty;
            }
        }
        #endregion

        /// <summary>
        /// notify tables limit stress columns boundaries changed
        /// requires client logic to update cache changes by table columns
        /// </summary>
        /// <param name="columnLimit"></param>
        public void InvalidateStressBoundaryChanged(ColumnsLimitConfigurationItemModel columnLimit)
        {
            // Every record from GetTableRecords for the configured table is invalidated in full
            // (no field list), using the configured table name as the entity name. The changes
            // apply only when the transaction is committed below.
            DBTransaction invalidateCacheTransaction = RecordsDB.CreateTransaction(DBTransactionType.ConfigurationChanged);

            (RecordsDB.GetTableRecords(columnLimit.TableName)).ForEach(affectedRecords => 
                invalidateCacheTransaction.InvalidateStress(columnLimit.TableName, affectedRecords.Value.ID)
            );

            invalidateCacheTransaction.Commit();
        }
    }
    #endregion

    #region CachedStressDescriptor
    /// <summary>
    /// Stress descriptor that contains settings inheritance & other seting relevant data (settings owner folder, etc.)
    /// </summary>
    public class CachedCounterStressSettings
    {
        /// <summary>
        /// Shared instance built by the private constructor: a new empty descriptor, not explicit,
        /// not default, no owning folder. Explicit has a public setter, so changing it here changes
        /// it for every user of Empty.
        /// </summary>
        public static readonly CachedCounterStressSettings Empty = new CachedCounterStressSettings();

        private CounterStressDescriptor m_StressDescriptor;
        private bool m_Explicit;
        private bool m_IsDefaultSettings;
        private paTreeContainerEntityRecord m_DefinedOnFolder;

        /// <summary>
        /// Private so that only Empty and Clone create instances without a supplied descriptor.
        /// </summary>
        private CachedCounterStressSettings()
        {
            this.StressDescriptor = new CounterStressDescriptor();
            this.IsDefaultSettings = false;
            this.Explicit = false;
        }

        /// <summary>
        /// Used on configuration loadup
        /// </summary>
        public CachedCounterStressSettings(CounterStressDescriptor desc)
        {
            // The descriptor is stored by reference, not cloned; Explicit stays false and
            // DefinedOnFolder stays null, so loaded defaults read as inherited.
            this.StressDescriptor = desc;
            this.IsDefaultSettings = true;
        }
        /// <summary>
        /// Used on folder serialization
        /// </summary>
        public CachedCounterStressSettings(CounterStressDescriptor desc, paTreeContainerEntityRecord settingsOwner)
        {
            // The descriptor is cloned so the folder's explicit settings do not share state with
            // the source descriptor.
            this.StressDescriptor = desc.Clone();
            this.DefinedOnFolder = settingsOwner;
            this.Explicit = true;
        }
        /// <summary>
        /// Used on on-demand stress exportation
        /// </summary>
        public CachedCounterStressSettings(CachedCounterStressSettings parent, string filterName)
        {
            // A shallow clone is taken so FilterName can be replaced without altering the parent's
            // descriptor. The owning folder and default flag are inherited, and the result is
            // marked not explicit.
            CounterStressDescriptor inheritedStressDescriptor = parent.StressDescriptor.ShallowClone();
            inheritedStressDescriptor.FilterName = filterName;

            this.StressDescriptor = inheritedStressDescriptor;
            this.Explicit = false;
            this.DefinedOnFolder = parent.DefinedOnFolder;
            this.IsDefaultSettings = parent.IsDefaultSettings;
        }

        public CounterStressDescriptor StressDescriptor
        {
            get { return m_StressDescriptor; }
            set { m_StressDescriptor = value; }
        }
        public bool Explicit
        {
            get { return m_Explicit; }
            set { m_Explicit = value; }
        }
        /// <summary>
        /// Simply the negation of Explicit, so a default-settings instance also reports Inherited
        /// as true.
        /// </summary>
        public bool Inherited
        {
            get { return !this.Explicit; }
        }
        public bool IsDefaultSettings
        {
            get { return m_IsDefaultSettings; }
            private set { m_IsDefaultSettings = value; }
        }
        public paTreeContainerEntityRecord DefinedOnFolder
        {
            get { return m_DefinedOnFolder; }
            private set { m_DefinedOnFolder = value; }
        }

        /// <summary>
        /// The descriptor is deep-cloned, but the DefinedOnFolder reference is shared with the
        /// original.
        /// </summary>
        public CachedCounterStressSettings Clone()
        {
            return new CachedCounterStressSettings()
            {
                DefinedOnFolder = this.DefinedOnFolder,
                Explicit = this.Explicit,
                IsDefaultSettings = this.IsDefaultSettings,
                StressDescriptor = this.StressDescriptor.Clone()
            };
        }
    }
    #endregion

    #region CachedStressDescriptorCollection

    /// <summary>
    /// Maps filter name to cached settings; when two descriptors share a FilterName, the later one
    /// overwrites the earlier.
    /// </summary>
    public class CachedStressDescriptorCollection : SynchronizedDictionary<String, CachedCounterStressSettings>
    {
        public CachedStressDescriptorCollection()
        {
        }

        /// <summary>
        /// Used on configuration loadup - not associated with a folder
        /// </summary>
        public CachedStressDescriptorCollection(CounterStressDescriptorCollection descriptorCollection)
        {
            // A null source leaves the collection empty instead of throwing.
            if (descriptorCollection == null)
                return;

            foreach (CounterStressDescriptor counterDescriptor in descriptorCollection.Values)
                this[counterDescriptor.FilterName] = new CachedCounterStressSettings(counterDescriptor);
        }
        /// <summary>
        /// Used on records loadup
        /// </summary>
        public CachedStressDescriptorCollection(CounterStressDescriptorCollection descriptorCollection, paTreeContainerEntityRecord explicitRecord)
        {
            // Same null handling as the loadup constructor, but each entry is created explicit and
            // owned by explicitRecord.
            if (descriptorCollection == null)
                return;

            foreach (CounterStressDescriptor counterDescriptor in descriptorCollection.Values)
                this[counterDescriptor.FilterName] = new CachedCounterStressSettings(counterDescriptor, explicitRecord);
        }
    }
    #endregion

    #region CounterStressCacheChangedEventArgs

    /// <summary>
    /// Carries the affected records plus the table, filter and counter names of a stress cache
    /// change. All values are set once in the constructor and exposed read-only.
    /// </summary>
    public class CounterStressCacheChangedEventArgs : EventArgs
    {
        private List<paTreeContainerEntityRecord> m_records;
        private string m_tableName;
        private string m_filterName;
        private string m_counterName;

        public CounterStressCacheChangedEventArgs(List<paTreeContainerEntityRecord> list, string counter, string filter, string table)
        {
            this.AffectedRecords = list;
            this.TableName = table;
            this.FilterName = filter;
            this.CounterName = counter;
        }

        public List<paTreeContainerEntityRecord> AffectedRecords
        {
            get { return m_records; }
            private set { m_records = value; }
        }
        public string TableName
        {
            get { return m_tableName; }
            private set { m_tableName = value; }
        }
        public string FilterName
        {
            get { return m_filterName; }
            private set { m_filterName = value; }
        }
        public string CounterName
        {
            get { return m_counterName; }
            private set { m_counterName = value; }
        }
    }
    #endregion

    #region CachedCounterStressSettingsEx

    public class CachedCounterStressSettingsEx
    {
        /// <summary>
        /// Per-filter cached settings for this counter, keyed by filter name; one of the keys
        /// checked is "All".
        /// </summary>
        private CachedStressDescriptorCollection m_CountersFilterCollection;
        private CounterStressDescriptorEx m_CCDO;
        private string m_counterName;

        public CachedCounterStressSettingsEx(string name)
        {
            this.CounterName = name;
        }
        public CachedCounterStressSettingsEx(CounterStressDescriptorEx columnConfiguration)
        {
            this.ColumnConfiguration = columnConfiguration;
            this.CounterName = columnConfiguration.CounterName;
            // Entries are built from the configuration's own CountersStressSettings, so they
            // become default (non-explicit) settings.
            this.CountersFilterCollection = new CachedStressDescriptorCollection(columnConfiguration.CountersStressSettings);
        }
        public CachedCounterStressSettingsEx(CounterStressDescriptorEx columnConfiguration, paTreeContainerEntityRecord explicitRecord)
        {
            // The configuration is cloned first, and the filter collection is built from the
            // clone, so this counter's explicit settings stay independent of the source
            // configuration.
            this.ColumnConfiguration = ConfigManager.CloneElement<CounterStressDescriptorEx>(columnConfiguration);
            this.CounterName = columnConfiguration.CounterName;
            this.CountersFilterCollection = new CachedStressDescriptorCollection(this.ColumnConfiguration.CountersStressSettings, explicitRecord);
        }
        public CachedCounterStressSettingsEx(CachedCounterStressSettingsEx parent)
        {
            // Builds the inherited view of a parent counter: the column configuration is cloned,
            // and each parent filter entry is rewrapped as a non-explicit child via the
            // parent-and-filter constructor.
            CounterStressDescriptorEx columnConfiguration = parent.ColumnConfiguration.Clone();

            this.CounterName = parent.CounterName;
            this.ColumnConfiguration = columnConfiguration;
            this.CountersFilterCollection = new CachedStressDescriptorCollection();

            foreach (CachedCounterStressSettings counterStressDescriptor in parent.CountersFilterCollection.Values)
            {
                CachedCounterStressSettings csd = new CachedCounterStressSettings(counterStressDescriptor, counterStressDescriptor.StressDescriptor.FilterName);
                this.CountersFilterCollection[counterStressDescriptor.StressDescriptor.FilterName] = csd;
            }
        }

        public CachedStressDescriptorCollection CountersFilterCollection
        {
            get { return m_CountersFilterCollection; }
            set { m_CountersFilterCollection = value; }
        }
        public CounterStressDescriptorEx ColumnConfiguration
        {
            get { return m_CCDO; }
            set { m_CCDO = value; }
        }
        public string CounterName
        {
            get { return m_counterName; }
            set { m_counterName = value; }
        }

        /// <summary>
        /// True only when an "All" filter entry exists and is explicit; a missing entry gives
        /// false.
        /// </summary>
        public bool IsAllFilterExplicit
        {
            get
            {
                CachedCounterStressSettings cd;
                if (this.CountersFilterCollection.TryGetValue("All", out cd))
                    return cd.Explicit;
                return false;
            }
        }

        public CachedCounterStressSettingsEx Clone()
        {
            CachedCounterStressSettingsEx ret = new CachedCounterStressSettingsEx(this.CounterName);

            // Values are copied into an array first so the new collection is filled from a
            // snapshot of the synchronized dictionary. The entry objects themselves are reused,
            // not cloned, so the copy and the original share them.
            CachedCounterStressSettings[] arr = new CachedCounterStressSettings[this.CountersFilterCollection.Count];
            this.CountersFilterCollection.Values.CopyTo(arr, 0);

            ret.CountersFilterCollection = new CachedStressDescriptorCollection();
            foreach (CachedCounterStressSettings csd in arr)
                ret.CountersFilterCollection[csd.StressDescriptor.FilterName] = csd;

            // Only the column configuration is deep-cloned here.
            ret.ColumnConfiguration = this.ColumnConfiguration.Clone();

            return ret;
        }
    }
    #endregion

    #region CachedCounterStressSettingsExCollection

    /// <summary>
    /// Keyed by string; entries are CachedCounterStressSettingsEx instances, each carrying its own
    /// CounterName.
    /// </summary>
    public class CachedCounterStressSettingsExCollection : SynchronizedDictionary<String, CachedCounterStressSettingsEx>
    {
        public CachedCounterStressSettingsExCollection()
        {
        }
    }
    #endregion
}
