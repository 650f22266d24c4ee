/*
 * Builds two lookup tables keyed by entity type, one pairing each type with its display text for
 * trigger setup and one pairing each type with a table name. The constructor reads the mode flag
 * once and builds both tables; in that mode Session and Account get no display entry. Current
 * creates one shared instance on first access and hands back that instance after that, so the flag
 * is read only at that moment. GetSupportedEntityTypesForTriggers filters the display table, and
 * the two table-name methods read the second table.
 */
using CalnoRix.ZalriVio;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    #region Declarations

    public class IncidentsEntitiesCollection
    {
        /// <summary>
        /// Its set of keys depends on the mode flag passed in at construction, so it can differ
        /// from _entityToTableDictionary, which holds keys such as Hosts that never appear here.
        /// </summary>
        private readonly IReadOnlyDictionary<eEntityType, InternalEntityType> _entitiesDictionary;
        /// <summary>
        /// Fixed at 32 entries, whatever the mode flag says, so it can hold types such as Session
        /// or Account even when the display table leaves them out.
        /// </summary>
        private readonly IReadOnlyDictionary<eEntityType, string> _entityToTableDictionary;
        /// <summary>
        /// Stays null until the first read of Current and holds the shared instance after that.
        /// </summary>
        private static IncidentsEntitiesCollection _incidentsEntitiesCollection;

        #endregion "Declarations"

        #region Constructor

        public IncidentsEntitiesCollection()
        {
            // The flag is read here only, so a later change to it does not affect an instance that
            // already exists, including the one held by Current.
            _entitiesDictionary = GetEntitiesDictionary(ConsoleEdition.IsConsoleInCuForVirtualServersMode);
            _entityToTableDictionary = GetEntityToTableDictionary();
        }

        #endregion "Constructor"

        #region Properties

        public IReadOnlyDictionary<eEntityType, InternalEntityType> EntitiesDictionary
        {
            get { return _entitiesDictionary; }
        }

        #endregion "Properties"

        #region Static Factories

        /// <summary>
        /// On the first access the null check fails, so a new instance is built and stored; from
        /// then on every access returns that stored instance.
        /// </summary>
        public static IncidentsEntitiesCollection Current => _incidentsEntitiesCollection ??
                                                             (_incidentsEntitiesCollection =
                                                                 new IncidentsEntitiesCollection());

        #endregion "Static Factories"

        #region Methods

        /// <summary>
        /// Hosts and Hypervisor both map to "Hosts", so two keys share one value and the values are
        /// not unique.
        /// </summary>
        private static IReadOnlyDictionary<eEntityType, string> GetEntityToTableDictionary()
        {
            return new Dictionary<eEntityType, string>
            {
                { eEntityType.Folder, "Folders" },
                { eEntityType.Machine, "Computers" },
                { eEntityType.Session, "Sessions" },
                { eEntityType.Process, "Processes" },
                { eEntityType.Service, "Services" },
                { eEntityType.Account, "Accounts" },
                { eEntityType.ProcessGroup, "ProcessGroups" },
                { eEntityType.Hosts, "Hosts" },
                { eEntityType.Hypervisor, "Hosts" },
                { eEntityType.Datastore, "Datastores" },
                { eEntityType.DSHA, "Datastores on Hosts" },
                { eEntityType.VDisk, "vDisks" },
                { eEntityType.LogicalDisk, "LogicalDisks" },
                { eEntityType.FsLogixDisk, "FsLogixDisks" },
                { eEntityType.NetScaler, "NetScalers" },
                { eEntityType.LoadBalancer, "LoadBalancers" },
                { eEntityType.LBServiceGroup, "LBServiceGroups" },
                { eEntityType.LBService, "LBServices" },
                { eEntityType.Gateway, "Gateways" },
                { eEntityType.NIC, "NICs" },
                { eEntityType.STA, "STAs" },
                { eEntityType.CitrixLicensing, "Citrix Licenses" },
                { eEntityType.AvdHostPool, "AvdHostPools" },
                { eEntityType.AvdWorkspace, "AvdWorkspaces" },
                { eEntityType.AvdApplicationGroup, "AvdApplicationGroups" },
                { eEntityType.CitrixConnectionFailureLog, "CitrixConnectionFailureLog" },
                { eEntityType.CitrixConnections, "CitrixConnectionAttempts" },
                { eEntityType.RegistrationFailureEvents, "RegistrationFailureEvents" },
                { eEntityType.RegistrationFailureIncident, "RegistrationFailureIncidents" },
                { eEntityType.Uag, "UAGs" },
                { eEntityType.Gpu, "GPUs" },
                { eEntityType.VGpu, "vGPUs" },
            };
        }

        /// <summary>
        /// A type with no entry gives null rather than an exception; for example, Hypervisor gives
        /// "Hosts", while a type missing from the table gives null.
        /// </summary>
        public string GetTableNameByEntityType(eEntityType entityType)
        {
            if (!_entityToTableDictionary.TryGetValue(entityType, out string tableName))
                return null;

            return tableName;
        }

        /// <summary>
        /// Entries are added one by one so that Session and Account can be left out when the flag
        /// is true. Dictionary.Add throws on a duplicate key, so each type can be added only once.
        /// Hosts gets no entry here, and the display text can differ from the enum name:
        /// ProcessGroup shows "Application" and Hypervisor shows "Host".
        /// </summary>
        private static Dictionary<eEntityType, InternalEntityType> GetEntitiesDictionary(
            bool isConsoleModeForVSphere)
        {
            var entityTypesDictionary = new Dictionary<eEntityType, InternalEntityType>
            {
                {eEntityType.Folder, new InternalEntityType(eEntityType.Folder, "Folder")},
                {eEntityType.Machine, new InternalEntityType(eEntityType.Machine, "Machine")},
            };
            // Session is added only when the flag is false.
            if (!isConsoleModeForVSphere)
                entityTypesDictionary.Add(eEntityType.Session, new InternalEntityType(eEntityType.Session, "Session"));

            entityTypesDictionary.Add(eEntityType.Process, new InternalEntityType(eEntityType.Process, "Process"));
            entityTypesDictionary.Add(eEntityType.Service, new InternalEntityType(eEntityType.Service, "Service"));
            // Account follows the same rule as Session, which leaves it out of both trigger modes
            // when the flag is true.
            if (!isConsoleModeForVSphere)
            {
                entityTypesDictionary.Add(eEntityType.Account,
                    new InternalEntityType(eEntityType.Account, "Account"));
            }

            entityTypesDictionary.Add(eEntityType.ProcessGroup,
                new InternalEntityType(eEntityType.ProcessGroup, "Application"));
            entityTypesDictionary.Add(eEntityType.Hypervisor, new InternalEntityType(eEntityType.Hypervisor, "Host"));
            entityTypesDictionary.Add(eEntityType.Datastore,
                new InternalEntityType(eEntityType.Datastore, "Datastore"));
            entityTypesDictionary.Add(eEntityType.DSHA,
                new InternalEntityType(eEntityType.DSHA, "Datastores on Host"));
            entityTypesDictionary.Add(eEntityType.VDisk,
                new InternalEntityType(eEntityType.VDisk, "Virtual Disks"));
            entityTypesDictionary.Add(eEntityType.LogicalDisk,
                new InternalEntityType(eEntityType.LogicalDisk, "Logical Disk"));
            entityTypesDictionary.Add(eEntityType.FsLogixDisk,
                new InternalEntityType(eEntityType.FsLogixDisk, "FSLogix Disk"));
            entityTypesDictionary.Add(eEntityType.NetScaler,
                new InternalEntityType(eEntityType.NetScaler, "NetScaler"));
            entityTypesDictionary.Add(eEntityType.LoadBalancer,
                new InternalEntityType(eEntityType.LoadBalancer, "Load Balancer"));
            entityTypesDictionary.Add(eEntityType.LBServiceGroup,
                new InternalEntityType(eEntityType.LBServiceGroup, "LB Service Group"));
            entityTypesDictionary.Add(eEntityType.LBService,
                new InternalEntityType(eEntityType.LBService, "LB Service"));
            entityTypesDictionary.Add(eEntityType.Gateway,
                new InternalEntityType(eEntityType.Gateway, "Gateway"));
            entityTypesDictionary.Add(eEntityType.NIC,
                new InternalEntityType(eEntityType.NIC, "NIC"));
            entityTypesDictionary.Add(eEntityType.STA,
                new InternalEntityType(eEntityType.STA, "STA"));
            entityTypesDictionary.Add(eEntityType.CitrixLicensing,
                new InternalEntityType(eEntityType.CitrixLicensing, "Citrix Licensing"));
            entityTypesDictionary.Add(eEntityType.CitrixConnectionFailureLog,
                new InternalEntityType(eEntityType.CitrixConnectionFailureLog, "Citrix Connection Failure Log"));
            entityTypesDictionary.Add(eEntityType.CitrixConnections,
                new InternalEntityType(eEntityType.CitrixConnections, "Citrix Connections"));
            entityTypesDictionary.Add(eEntityType.AvdHostPool,
                new InternalEntityType(eEntityType.AvdHostPool, "AVD Host Pool"));
            entityTypesDictionary.Add(eEntityType.AvdWorkspace,
                new InternalEntityType(eEntityType.AvdWorkspace, "AVD Workspace"));
            entityTypesDictionary.Add(eEntityType.AvdApplicationGroup,
                new InternalEntityType(eEntityType.AvdApplicationGroup, "AVD Application Group"));
            entityTypesDictionary.Add(eEntityType.RegistrationFailureEvents,
                new InternalEntityType(eEntityType.RegistrationFailureEvents, "CVAD Registration Failure Event"));
            entityTypesDictionary.Add(eEntityType.RegistrationFailureIncident,
                new InternalEntityType(eEntityType.RegistrationFailureIncident, "CVAD Registration Failure Incident"));
            entityTypesDictionary.Add(eEntityType.Uag, new InternalEntityType(eEntityType.Uag, "UAG"));
            entityTypesDictionary.Add(eEntityType.Gpu, new InternalEntityType(eEntityType.Gpu, "GPU"));
            entityTypesDictionary.Add(eEntityType.VGpu, new InternalEntityType(eEntityType.VGpu, "vGPU"));
            // When the flag is false the result holds 31 entries; when it is true it holds 29,
            // because Session and Account are skipped.
            return entityTypesDictionary;
        }

        /// <summary>
        /// Returns a new list of all 32 values without removing duplicates, so "Hosts" appears
        /// twice.
        /// </summary>
        public List<string> GetTablesNamesFromEntityToTable()
        {
            return _entityToTableDictionary.Values.ToList();
        }

        /// <summary>
        /// In edit mode every entry is returned; otherwise only Account is dropped. For example,
        /// with the flag false the result is 31 types in edit mode and 30 outside it; with the flag
        /// true Account is already missing, so both modes give 29. Each call builds a new list.
        /// </summary>
        public IReadOnlyCollection<InternalEntityType> GetSupportedEntityTypesForTriggers(bool isEditMode)
        {
            return _entitiesDictionary.Where(kv => isEditMode || kv.Key != eEntityType.Account).Select(kv => kv.Value).ToList();
        }
        #endregion "Methods"
    }

    /// <summary>
    /// Pairs an entity type with its display text. Both setters are public, so changing an instance
    /// taken from Current changes what every later reader of that shared instance sees.
    /// </summary>
    public class InternalEntityType
    {
        #region Declarations

        private eEntityType _entityType;
        private string _viewString;

        #endregion "Declarations"

        #region Constructor

        /// <summary>
        /// Both values are stored as given, with no checks; a null view is accepted.
        /// </summary>
        public InternalEntityType(eEntityType entityType, string view)
        {
            EntityType = entityType;
            ViewString = view;
        }

        #endregion "Constructor"

        #region Properties

        public eEntityType EntityType
        {
            get => _entityType;
            set => _entityType = value;
        }

        public string ViewString
        {
            get => _viewString;
            set => _viewString = value;
        }

        #endregion "Properties"

    }
}
