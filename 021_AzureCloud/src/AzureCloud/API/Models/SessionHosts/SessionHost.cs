using AzureCloud.API.Models.QueryItems;
using System;

namespace AzureCloud.API.Models.SessionHosts
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/rest/api/desktopvirtualization/session-hosts/list?tabs=HTTP#sessionhost
    /// </summary>
    /// <seealso cref="AzureBaseDataItem" />
    /// <seealso cref="IIdentifiable" />
    public class SessionHost : AzureBaseDataItem, IIdentifiable
    {
        /// <summary>
        /// Override properties with unsupported json names.
        /// </summary>
        public class Properties
        {
            /// <summary>
            /// JSON agentVersion value.
            /// </summary>
            public string agentVersion { get; set; }

            /// <summary>
            /// JSON allowNewSession value.
            /// </summary>
            public bool allowNewSession { get; set; }

            /// <summary>
            /// JSON assignedUser value.
            /// </summary>
            public string assignedUser { get; set; }

            /// <summary>
            /// JSON lastHeartBeat value.
            /// </summary>
            public string lastHeartBeat { get; set; }

            /// <summary>
            /// JSON lastUpdateTime value.
            /// </summary>
            public string lastUpdateTime { get; set; }

            /// <summary>
            /// JSON osVersion value.
            /// </summary>
            public string osVersion { get; set; }

            /// <summary>
            /// JSON resourceId value.
            /// </summary>
            public string resourceId { get; set; }

            /// <summary>
            /// JSON sessions value.
            /// </summary>
            public int sessions { get; set; }

            /// <summary>
            /// JSON status value.
            /// </summary>
            public SessionHostStatus status { get; set; }

            /// <summary>
            /// JSON statusTimestamp value.
            /// </summary>
            public string statusTimestamp { get; set; }

            /// <summary>
            /// JSON sxSStackVersion value.
            /// </summary>
            public string sxSStackVersion { get; set; }

            /// <summary>
            /// JSON updateErrorMessage value.
            /// </summary>
            public string updateErrorMessage { get; set; }

            /// <summary>
            /// JSON updateState value.
            /// </summary>
            public SessionHostUpdateState updateState { get; set; }

            /// <summary>
            /// JSON virtualMachineId value.
            /// </summary>
            public string virtualMachineId { get; set; }

            /// <summary>
            /// JSON objectId value.
            /// </summary>
            public string objectId { get; set; }

            /// <summary>
            /// JSON sessionHostHealthCheckResults value.
            /// </summary>
            public SessionHostHealthCheckReport[] sessionHostHealthCheckResults { get; set; }
        }

        /// <summary>
        /// Original value
        /// </summary>
        private Guid _DataCollectorGeneratedGUID;

        /// <summary>
        /// Original value.
        /// </summary>
        private string _id;

        /// <summary>
        /// Original value
        /// </summary>
        private string _name;

        /// <summary>
        /// Original value
        /// </summary>
        private string _type;

        /// <summary>
        /// Original value
        /// </summary>
        private string _HostPoolName;

        /// <summary>
        /// Original value
        /// </summary>
        private Properties _properties;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionHost"/> class.
        /// </summary>
        public SessionHost() : base()
        {
        }

        /// <summary>
        /// Gets or sets the Guid assigned by the Data Collector script when creating the item.
        /// </summary>
        /// <value>
        /// The Data Collector GUID.
        /// </value>
        public Guid DataCollectorGeneratedGUID
        {
            get
            {
                // The getter returns whatever was last assigned; Guid.Empty stays until a value is
                // set, so an empty Guid means no value was assigned.
                return this._DataCollectorGeneratedGUID;
            }

            set
            {
                this._DataCollectorGeneratedGUID = value;
            }
        }

        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id
        {
            get
            {
                // The Id is stored as given, without the normalization that ResourceGroup and
                // NetworkInterface apply, so comparisons with those Ids may need to account for
                // differing casing or form.
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string name
        {
            get
            {
                // The lowercase member name matches the JSON key "name", so a serializer mapping
                // by member name binds it without an attribute; renaming it breaks that binding
                // unless an explicit name is added.
                return this._name;
            }

            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// Type of resource. ex. Microsoft.Storage/storageAccounts
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type
        {
            get
            {
                return this._type;
            }

            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Gets the name of the host pool.
        /// </summary>
        /// <value>
        /// The name of the host pool.
        /// </value>
        public string HostPoolName
        {
            get
            {
                // HostPoolName is not one of the nested JSON properties; it is set separately, and
                // stays null until something assigns it.
                return this._HostPoolName;
            }

            set
            {
                this._HostPoolName = value;
            }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public Properties properties
        {
            get
            {
                // The nested properties object is null when the payload carried no properties
                // block, so callers must check it before reading status, sessions or health
                // results.
                return this._properties;
            }

            set
            {
                this._properties = value;
            }
        }
    }
}
