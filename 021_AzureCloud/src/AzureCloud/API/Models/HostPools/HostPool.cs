/*
 * Models a host pool record as mutable properties over private backing fields, with no logic,
 * checks or defaults beyond those of the field types. The top-level object carries identity,
 * placement, tags and system data, plus a nested Properties object. Properties in turn holds a
 * RegistrationInfo and an AgentUpdate, and AgentUpdate holds an array of MaintenanceWindow
 * entries. With Newtonsoft's default settings, serializing writes the lowercase property names
 * exactly as spelled, while reading matches JSON keys to them case-insensitively.
 */
using Newtonsoft.Json;
using System;
using AzureCloud.API.Models.ManagedDisks;

namespace AzureCloud.API.Models.HostPools
{
    public class HostPool : AzureBaseDataItem, IIdentifiable
    {
        Guid dataCollectorGeneratedGUID;

        /// <summary>
        /// Nothing in this class assigns this value, so it keeps Guid's default until a caller sets
        /// it.
        /// </summary>
        public Guid DataCollectorGeneratedGUID
        {
            get { return dataCollectorGeneratedGUID; }
            set { dataCollectorGeneratedGUID = value; }
        }

        string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        string _location;
        public string location
        {
            get { return _location; }
            set { _location = value; }
        }

        string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        object _tags;
        /// <summary>
        /// Typed as object, so any shape can be stored here. With Newtonsoft's default reading, a
        /// JSON object lands here as a JObject, and callers must cast or inspect it before use.
        /// </summary>
        public object tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        string resourceGroupName;
        /// <summary>
        /// ResourceGroupName and SubscriptionName are filled in by the caller. Nothing here derives
        /// them from Id.
        /// </summary>
        public string ResourceGroupName
        {
            get { return resourceGroupName; }
            set { resourceGroupName = value; }
        }

        string subscriptionName;
        public string SubscriptionName
        {
            get { return subscriptionName; }
            set { subscriptionName = value; }
        }


        /// <summary>
        /// Inside HostPool, this nested class hides ManagedDisks.Properties, which the using
        /// directive imports. Every unqualified Properties in this class means this nested type,
        /// including the type of the properties member.
        /// </summary>
        public class Properties
        {
            string[] _applicationGroupReferences;
            public string[] applicationGroupReferences
            {
                get { return _applicationGroupReferences; }
                set { _applicationGroupReferences = value; }
            }

            string _customRdpProperty;
            public string customRdpProperty
            {
                get { return _customRdpProperty; }
                set { _customRdpProperty = value; }
            }

            string _description;
            public string description
            {
                get { return _description; }
                set { _description = value; }
            }

            string _friendlyName;
            public string friendlyName
            {
                get { return _friendlyName; }
                set { _friendlyName = value; }
            }

            HostPoolType _hostPoolType;
            public HostPoolType hostPoolType
            {
                get { return _hostPoolType; }
                set { _hostPoolType = value; }
            }

            string _loadBalancerType;
            public string loadBalancerType
            {
                get { return _loadBalancerType; }
                set { _loadBalancerType = value; }
            }

            int _maxSessionLimit;
            /// <summary>
            /// A plain int, so a value that is never set reads as 0, and no bound is enforced in
            /// either direction.
            /// </summary>
            public int maxSessionLimit
            {
                get { return _maxSessionLimit; }
                set { _maxSessionLimit = value; }
            }

            string _personalDesktopAssignmentType;
            public string personalDesktopAssignmentType
            {
                get { return _personalDesktopAssignmentType; }
                set { _personalDesktopAssignmentType = value; }
            }

            string _preferredAppGroupType;
            public string preferredAppGroupType
            {
                get { return _preferredAppGroupType; }
                set { _preferredAppGroupType = value; }
            }

            RegistrationInfo _registrationInfo;
            public RegistrationInfo registrationInfo
            {
                get { return _registrationInfo; }
                set { _registrationInfo = value; }
            }

            string _ring;
            public string ring
            {
                get { return _ring; }
                set { _ring = value; }
            }

            string _ssoContext;
            public string ssoContext
            {
                get { return _ssoContext; }
                set { _ssoContext = value; }
            }

            bool _validationEnvironment;
            /// <summary>
            /// A non-nullable bool, as startVMOnConnect also is, so an absent value and an explicit
            /// false cannot be told apart. AgentUpdate.useSessionHostLocalTime is bool? and can
            /// keep null for absent.
            /// </summary>
            public bool validationEnvironment
            {
                get { return _validationEnvironment; }
                set { _validationEnvironment = value; }
            }

            string _vmTemplate;
            public string vmTemplate
            {
                get { return _vmTemplate; }
                set { _vmTemplate = value; }
            }

            string _objectId;
            public string objectId
            {
                get { return _objectId; }
                set { _objectId = value; }
            }

            bool _startVMOnConnect;
            public bool startVMOnConnect
            {
                get { return _startVMOnConnect; }
                set { _startVMOnConnect = value; }
            }

            string _publicNetworkAccess;
            public string publicNetworkAccess
            {
                get { return _publicNetworkAccess; }
                set { _publicNetworkAccess = value; }
            }

            AgentUpdate _agentUpdate;
            public AgentUpdate agentUpdate
            {
                get { return _agentUpdate; }
                set { _agentUpdate = value; }
            }
        }

        Properties _properties;
        /// <summary>
        /// Stays null until assigned, so callers reading nested values such as registrationInfo
        /// must check each level.
        /// </summary>
        public Properties properties
        {
            get { return _properties; }
            set { _properties = value; }
        }

        /// <summary>
        /// Pairs a System.DayOfWeek with an hour. The hour is an unchecked int, so values outside 0
        /// to 23 are stored as given. This class holds no time zone of its own; the only zone
        /// string sits on AgentUpdate.
        /// </summary>
        public class MaintenanceWindow
        {
            DayOfWeek _dayOfWeek;
            public DayOfWeek dayOfWeek
            {
                get { return _dayOfWeek; }
                set { _dayOfWeek = value; }
            }

            int _hour;
            public int hour
            {
                get { return _hour; }
                set { _hour = value; }
            }

        }

        AzureSystemData _systemData;
        public AzureSystemData systemData
        {
            get { return _systemData; }
            set { _systemData = value; }
        }

        public class AgentUpdate
        {
            string _maintenanceWindowTimeZone;
            public string maintenanceWindowTimeZone
            {
                get { return _maintenanceWindowTimeZone; }
                set { _maintenanceWindowTimeZone = value; }
            }
            
            MaintenanceWindow[] _maintenanceWindows;
            /// <summary>
            /// May be null or empty. Nothing here requires at least one window or rejects two
            /// entries for the same day and hour.
            /// </summary>
            public MaintenanceWindow[] maintenanceWindows
            {
                get { return _maintenanceWindows; }
                set { _maintenanceWindows = value; }
            }
            
            SessionHostComponentUpdateType _type;
            public SessionHostComponentUpdateType type
            {
                get { return _type; }
                set { _type = value; }
            }

            bool? _useSessionHostLocalTime;
            /// <summary>
            /// Nullable, so null stays distinct from false, unlike the plain bool flags in
            /// Properties.
            /// </summary>
            public bool? useSessionHostLocalTime
            {
                get { return _useSessionHostLocalTime; }
                set { _useSessionHostLocalTime = value; }
            }

        }

        public class RegistrationInfo
        {
            string _expirationTime;
            /// <summary>
            /// Kept as the raw string rather than parsed into a DateTime. A malformed value is not
            /// rejected here, and callers must parse it themselves to compare times.
            /// </summary>
            public string expirationTime
            {
                get { return _expirationTime; }
                set { _expirationTime = value; }
            }

            string _registrationTokenOperation;
            public string registrationTokenOperation
            {
                get { return _registrationTokenOperation; }
                set { _registrationTokenOperation = value; }
            }

            string _token;
            /// <summary>
            /// Held as plain text in a public property, so default serialization of a HostPool
            /// writes it out along with every other member.
            /// </summary>
            public string token
            {
                get { return _token; }
                set { _token = value; }
            }

        }
    }

}
