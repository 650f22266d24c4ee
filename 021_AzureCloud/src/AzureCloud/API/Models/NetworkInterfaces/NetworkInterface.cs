using AzureCloud.API.Utils;
using System;

namespace AzureCloud.API.Models.NetworkInterfaces
{
    /// <summary>
    /// https://learn.microsoft.com/en-us/rest/api/virtualnetwork/network-interfaces/list-all?view=rest-virtualnetwork-2022-09-01&tabs=HTTP#networkinterface
    /// </summary>
    /// <seealso cref="AzureBaseDataItem" />
    /// <seealso cref="IIdentifiable" />
    public class NetworkInterface : AzureBaseDataItem, IIdentifiable
    {
        /// <summary>
        /// Path to the object.
        /// Original value
        /// </summary>
        private string _Id;

        /// <summary>
        /// Original value
        /// </summary>
        private Guid _DataCollectorGeneratedGUID;

        /// <summary>
        /// Original value
        /// </summary>
        private string _Name;

        /// <summary>
        /// Network interface properties
        /// </summary>
        private Properties _Properties;
        /// <summary>
        /// Resource Type
        /// </summary>
        private string _Type;
        /// <summary>
        /// Region
        /// </summary>
        private string _Location;


        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkInterface"/> class.
        /// </summary>
        public NetworkInterface() : base() { }

        /// <summary>
        /// Gets or sets the Guid assigned by the Data Collector script when creating the item.
        /// </summary>
        /// <value>
        /// The Data Collector GUID.
        /// </value>
        public Guid DataCollectorGeneratedGUID
        {
            get { return _DataCollectorGeneratedGUID; }
            set { _DataCollectorGeneratedGUID = value; }
        }



        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }



        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id
        {
            // Returns the normalized form produced by the setter, not the raw JSON Id.
            get => _Id;
            // Normalized on assignment like ResourceGroup.Id, so interface and group Ids compare
            // in the same form.
            set => _Id = AzureStringUtils.NormalizeAzureString(value);
        }


        /// <summary>
        /// Gets or sets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public Properties Properties
        {
            // Null when the payload omitted properties; DnsSettings is then unreachable without a
            // null check.
            get => _Properties;
            set => _Properties = value;
        }


        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }


        /// <summary>
        /// Gets or sets the Location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public string Location
        {
            get { return _Location; }
            set { _Location = value; }
        }

    }
    /// <summary>
    /// Network interface properties.
    /// </summary>
    public class Properties
    {
        /// <summary>
        /// Original value.
        /// </summary>
        private DnsSettings _DnsSettings;
        /// <summary>
        /// Initializes a new instance of the <see cref="Properties"/> class.
        /// </summary>
        public Properties()
        {
        }

        /// <summary>
        /// Gets the DNS settings.
        /// </summary>
        /// <value>
        /// The DNS settings.
        /// </value>
        public DnsSettings DnsSettings
        {
            get
            {
                // Null when the interface carried no DNS settings block.
                return this._DnsSettings;
            }

            set
            {
                this._DnsSettings = value;
            }
        }
    }
}
