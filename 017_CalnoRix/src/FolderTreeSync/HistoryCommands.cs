/*
 * Plain data holders for the folder tree sync. They cover a configuration request paired with its
 * batch result, counts of planned folder and machine changes, Azure machine descriptions, sync
 * candidates, folder path mappings, machine details, sync instance records and one folder mapping
 * config item. Each property reads or writes one private field, and no setter validates or rejects
 * input. FolderSyncCounts is the only type that computes anything: it adds up its change counts,
 * projects totals after a set of changes and formats itself for logging.
 * ZalriVioSyncCandidateObject also builds a display string in ToString.
 */
using System.Collections.Generic;

using ZalriVio.PowerShell.Configuration;
using ZalriVio.Common.Enums;

namespace FolderTreeSync
{
    /// <summary>
    /// Pairs a change request with the batch result it produced. Both fields start as null, and
    /// either setter accepts null, so readers must check before use.
    /// </summary>
    public class ConfigurationChangeSet
    {
        private ChangeConfigurationRequest _request;
        private BatchResult _result;

        public ConfigurationChangeSet()
        {
        }

        public ChangeConfigurationRequest Request
        {
            get { return this._request; }
            set { _request = value; }
        }

        public BatchResult Result
        {
            get { return this._result; }
            set { _result = value; }
        }
    }
}

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models
{
    /// <summary>
    /// Every count starts at zero because int fields default to 0. The two Total fields hold the
    /// current sizes, and the other six hold planned changes.
    /// </summary>
    public class FolderSyncCounts
    {
        private int _totalMachinesSync;
        private int _totalFoldersSync;
        private int _foldersToAdd;
        private int _foldersToRemove;
        private int _machinesToAdd;
        private int _machinesToMove;
        private int _machinesToUpdate;
        private int _machinesToRemove;

        public FolderSyncCounts()
        {
        }

        public int TotalMachinesSync
        {
            get { return this._totalMachinesSync; }
            set { _totalMachinesSync = value; }
        }

        public int TotalFoldersSync
        {
            get { return this._totalFoldersSync; }
            set { _totalFoldersSync = value; }
        }

        public int FoldersToAdd
        {
            get { return this._foldersToAdd; }
            set { _foldersToAdd = value; }
        }

        public int FoldersToRemove
        {
            get { return this._foldersToRemove; }
            set { _foldersToRemove = value; }
        }

        public int MachinesToAdd
        {
            get { return this._machinesToAdd; }
            set { _machinesToAdd = value; }
        }

        public int MachinesToMove
        {
            get { return this._machinesToMove; }
            set { _machinesToMove = value; }
        }

        public int MachinesToUpdate
        {
            get { return this._machinesToUpdate; }
            set { _machinesToUpdate = value; }
        }

        public int MachinesToRemove
        {
            get { return this._machinesToRemove; }
            set { _machinesToRemove = value; }
        }

        /// <summary>
        /// Sums only the six planned-change counts; the two totals are left out. For example, 2
        /// folders to add, 1 machine to move and 3 machines to remove gives 6. Nothing here guards
        /// against negative inputs or integer overflow.
        /// </summary>
        public int ChangeCount
        {
            get
            {
                return FoldersToAdd + FoldersToRemove +
                       MachinesToAdd + MachinesToMove + MachinesToUpdate + MachinesToRemove;
            }
        }

        /// <summary>
        /// Combines this instance's current machine total with the add and remove counts of another
        /// instance; moves and updates do not change the total. For example, a total of 10 with 3
        /// adds and 1 remove gives 12. A null argument throws NullReferenceException. Passing the
        /// same instance projects its own plan.
        /// </summary>
        public int MachinesAfter(FolderSyncCounts applied)
        {
            return TotalMachinesSync + applied.MachinesToAdd - applied.MachinesToRemove;
        }

        /// <summary>
        /// Works like MachinesAfter but for folders: a total of 5 with 2 adds and 4 removes gives
        /// 3. There is no clamping, so removes larger than the total produce a negative result.
        /// </summary>
        public int FoldersAfter(FolderSyncCounts applied)
        {
            return TotalFoldersSync + applied.FoldersToAdd - applied.FoldersToRemove;
        }

        /// <summary>
        /// Writes space-separated key=value pairs with snake_case keys in a fixed order, so log
        /// parsers can rely on it. ChangeCount is not included and has to be derived from the six
        /// change fields.
        /// </summary>
        public string ToLogMessage()
        {
            return $"total_machines_sync={TotalMachinesSync} " +
                   $"total_folders_sync={TotalFoldersSync} " +
                   $"folders_to_add={FoldersToAdd} folders_to_remove={FoldersToRemove} " +
                   $"machines_to_add={MachinesToAdd} machines_to_move={MachinesToMove} " +
                   $"machines_to_update={MachinesToUpdate} machines_to_remove={MachinesToRemove}";
        }
    }

    /// <summary>
    /// All setters are internal, so only code in the same assembly can fill these values, and other
    /// assemblies can only read them. Strings start null and IsAvdMachine starts false.
    /// </summary>
    public class AzureMachineDetails
    {
        private string _subscriptionName;
        private string _resourceGroupName;
        private string _folderPath;
        private string _resourceGroupLocation;
        private bool _isAvdMachine;
        private string _avdHostPoolGuid;
        private string _avdHostPoolName;
        private string _machineName;
        private string _connectionName;
        private string _sessionHostFullId;
        private string _internalDomainNameSuffix;
        private string _parentConnectionId;

        public AzureMachineDetails()
        {
        }

        public string SubscriptionName
        {
            get { return this._subscriptionName; }
            internal set { _subscriptionName = value; }
        }

        public string ResourceGroupName
        {
            get { return this._resourceGroupName; }
            internal set { _resourceGroupName = value; }
        }

        public string FolderPath
        {
            get { return this._folderPath; }
            internal set { _folderPath = value; }
        }

        public string ResourceGroupLocation
        {
            get { return this._resourceGroupLocation; }
            internal set { _resourceGroupLocation = value; }
        }

        public bool IsAvdMachine
        {
            get { return this._isAvdMachine; }
            internal set { _isAvdMachine = value; }
        }

        public string AvdHostPoolGuid
        {
            get { return this._avdHostPoolGuid; }
            internal set { _avdHostPoolGuid = value; }
        }

        public string AvdHostPoolName
        {
            get { return this._avdHostPoolName; }
            internal set { _avdHostPoolName = value; }
        }

        public string MachineName
        {
            get { return this._machineName; }
            internal set { _machineName = value; }
        }

        public string ConnectionName
        {
            get { return this._connectionName; }
            internal set { _connectionName = value; }
        }

        public string SessionHostFullId
        {
            get { return this._sessionHostFullId; }
            internal set { _sessionHostFullId = value; }
        }

        public string InternalDomainNameSuffix
        {
            get { return this._internalDomainNameSuffix; }
            internal set { _internalDomainNameSuffix = value; }
        }

        public string ParentConnectionId

        {
            get { return this._parentConnectionId; }
            internal set { _parentConnectionId = value; }
        }
    }

    /// <summary>
    /// A candidate for the sync. FolderPathOverriden is set to false explicitly in the constructor,
    /// which matches the bool default, so a fresh object always reports a path that has not been
    /// overridden.
    /// </summary>
    public class ZalriVioSyncCandidateObject
    {
        private string _name;
        private string _folderPath;
        private bool _folderPathOverriden;
        private string _type;
        private string _domain;
        private string _description;
        private string _dnsName;
        private string _site;

        public ZalriVioSyncCandidateObject()
        {
            FolderPathOverriden = false;
        }

        public string Name
        {
            get { return this._name; }
            set { _name = value; }
        }

        public string FolderPath
        {
            get { return this._folderPath; }
            set { _folderPath = value; }
        }

        public bool FolderPathOverriden
        {
            get { return this._folderPathOverriden; }
            set { _folderPathOverriden = value; }
        }

        public string Type
        {
            get { return this._type; }
            set { _type = value; }
        }

        public string Domain
        {
            get { return this._domain; }
            set { _domain = value; }
        }

        public string Description
        {
            get { return this._description; }
            set { _description = value; }
        }

        public string DNSName
        {
            get { return this._dnsName; }
            set { _dnsName = value; }
        }

        public string Site
        {
            get { return this._site; }
            set { _site = value; }
        }

        /// <summary>
        /// Wraps each value in single quotes. A null property appears as empty quotes, because
        /// string interpolation turns null into an empty string. Type and FolderPathOverriden are
        /// left out of the text.
        /// </summary>
        public override string ToString()
        {
            return $"Name: '{Name}', Folder path: '{FolderPath}', Domain: '{Domain}', " +
                   $"Description: '{Description}', DNS Name: '{DNSName}', Site: '{Site}'.";
        }
    }

    /// <summary>
    /// Links an original folder path to its projected path. The overridden flag starts false, and
    /// all three paths start null until a caller assigns them.
    /// </summary>
    public class FolderPathMapping
    {
        private string _originalFolderPath;
        private string _projectedFolderPath;
        private string _parentVolatileFolderPath;
        private bool _projectedFolderPathOverriden;

        public FolderPathMapping()
        {
            ProjectedFolderPathOverriden = false;
        }

        public string OriginalFolderPath
        {
            get { return this._originalFolderPath; }
            set { _originalFolderPath = value; }
        }

        public string ProjectedFolderPath
        {
            get { return this._projectedFolderPath; }
            set { _projectedFolderPath = value; }
        }

        public string ParentVolatileFolderPath
        {
            get { return this._parentVolatileFolderPath; }
            set { _parentVolatileFolderPath = value; }
        }

        public bool ProjectedFolderPathOverriden
        {
            get { return this._projectedFolderPathOverriden; }
            set { _projectedFolderPathOverriden = value; }
        }
    }

    /// <summary>
    /// The constructor creates an empty Properties dictionary so callers can add entries without a
    /// null check. The public setter can still replace it with null. The dictionary uses default
    /// string comparison, so keys are case-sensitive, Add throws on a duplicate key, and the
    /// indexer overwrites.
    /// </summary>
    public class MachineDetails
    {
        private string _name;
        private string _guestHostName;
        /// <summary>
        /// The global:: prefix is needed here because inside the CalnoRix.ZalriVio namespace a bare
        /// ZalriVio would resolve to CalnoRix.ZalriVio first instead of the root ZalriVio
        /// namespace.
        /// </summary>
        private global::ZalriVio.Common.Enums.ExtensionTypes _parentConnectionType;
        /// <summary>
        /// Nullable, so null can mean no parent folder type was assigned. The non-nullable field in
        /// SyncInstanceRecord cannot express that.
        /// </summary>
        private XDFolderTypes? _xdParentFolderType;
        private string _parentConnectionName;
        private FolderPathMapping _folderPathMapping;
        private Dictionary<string, string> _properties;

        public MachineDetails()
        {
            Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// The property named sName reads and writes the _name field.
        /// </summary>
        public string sName
        {
            get { return this._name; }
            set { _name = value; }
        }

        public string GuestHostName
        {
            get { return this._guestHostName; }
            set { _guestHostName = value; }
        }

        public global::ZalriVio.Common.Enums.ExtensionTypes ParentConnectionType
        {
            get { return this._parentConnectionType; }
            set { _parentConnectionType = value; }
        }

        public XDFolderTypes? XDParentFolderType
        {
            get { return this._xdParentFolderType; }
            set { _xdParentFolderType = value; }
        }

        public string ParentConnectionName
        {
            get { return this._parentConnectionName; }
            set { _parentConnectionName = value; }
        }

        public FolderPathMapping FolderPathMapping
        {
            get { return this._folderPathMapping; }
            set { _folderPathMapping = value; }
        }

        public Dictionary<string, string> Properties
        {
            get { return this._properties; }
            set { _properties = value; }
        }
    }

    /// <summary>
    /// Every field starts unset: strings and the Parent record reference are null, and the enum
    /// fields hold their zero values until assigned.
    /// </summary>
    public class SyncInstanceRecord
    {
        private string _parentFolderPath;
        private CalnoRix.ZalriVio.Client.Records.paFolderRecord _parent;
        /// <summary>
        /// Not nullable, so an unassigned record reports the XDFolderTypes member whose underlying
        /// value is 0 rather than signalling absence.
        /// </summary>
        private XDFolderTypes _parentFolderType;
        private string _xdBrokerFolderPath;
        private string _name;
        private string _guestHostName;
        private global::ZalriVio.Common.Enums.ExtensionTypes _parentConnectionType;
        private string _parentConnectionName;
        private string _parentConnectionId;

        public SyncInstanceRecord()
        {
        }

        public string ParentFolderPath
        {
            get { return this._parentFolderPath; }
            set { _parentFolderPath = value; }
        }

        public CalnoRix.ZalriVio.Client.Records.paFolderRecord Parent
        {
            get { return this._parent; }
            set { _parent = value; }
        }

        public XDFolderTypes ParentFolderType
        {
            get { return this._parentFolderType; }
            set { _parentFolderType = value; }
        }

        public string xdBrokerFolderPath
        {
            get { return this._xdBrokerFolderPath; }
            set { _xdBrokerFolderPath = value; }
        }

        public string sName
        {
            get { return this._name; }
            set { _name = value; }
        }

        public string GuestHostName
        {
            get { return this._guestHostName; }
            set { _guestHostName = value; }
        }

        public global::ZalriVio.Common.Enums.ExtensionTypes ParentConnectionType
        {
            get { return this._parentConnectionType; }
            set { _parentConnectionType = value; }
        }

        public string ParentConnectionName
        {
            get { return this._parentConnectionName; }
            set { _parentConnectionName = value; }
        }

        public string ParentConnectionId
        {
            get { return this._parentConnectionId; }
            set { _parentConnectionId = value; }
        }
    }
}

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config
{
    /// <summary>
    /// One configuration entry that pairs a sync mapping mode with a wildcard and a path. SyncMode
    /// starts at the zero value of BuiltInSyncMappingMode, and Wildcard and Path start null, since
    /// the constructor sets nothing.
    /// </summary>
    public class FolderMappingItem
    {
        private global::ZalriVio.Common.Enums.BuiltInSyncMappingMode _syncMode;
        private string _wildcard;
        private string _path;

        public FolderMappingItem()
        {
        }

        public global::ZalriVio.Common.Enums.BuiltInSyncMappingMode SyncMode
        {
            get { return this._syncMode; }
            set { _syncMode = value; }
        }

        public string Wildcard
        {
            get { return this._wildcard; }
            set { _wildcard = value; }
        }

        public string Path
        {
            get { return this._path; }
            set { _path = value; }
        }
    }
}
