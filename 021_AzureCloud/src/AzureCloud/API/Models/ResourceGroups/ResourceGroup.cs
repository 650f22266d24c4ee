using System;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.QueryItems;
using AzureCloud.API.Utils;

namespace AzureCloud.API.Models.ResourceGroups
{
    /// <summary>
    /// API https://learn.microsoft.com/en-us/rest/api/resources/resource-groups/list?tabs=HTTP#resourcegroup
    /// </summary>
    /// <seealso cref="AzureBaseDataItem" />
    /// <seealso cref="IIdentifiable" />
    public class ResourceGroup : AzureBaseDataItem, IIdentifiable
    {
        /// <summary>
        /// Original value
        /// </summary>
        private string _Id; // "/subscriptions/{subscriptionId}/resourceGroups/rg-name"
        /// <summary>
        /// Original value
        /// </summary>
        private Guid _DataCollectorGeneratedGUID;

        /// <summary>
        /// Original value
        /// </summary>
        private string _Location;
        /// <summary>
        /// Original value
        /// </summary>
        private string _ManagedBy; // if managed, the Resource Manager Id

        /// <summary>
        /// Original value
        /// </summary>
        private string _Name;

        /// <summary>
        /// Original value
        /// </summary>
        private object _Tags; // pivoted later

        /// <summary>
        /// Original value
        /// </summary>
        private string _Type;

        /// <summary>
        /// Original value
        /// </summary>
        private Properties _Properties;

        /// <summary>
        /// Original value
        /// </summary>
        private ItemsContainerCost _ContainerCost;

        /// <summary>
        /// Original value
        /// </summary>
        private ItemsContainerCost _LastMonthContainerCost;

        /// <summary>
        /// Original value
        /// </summary>
        private CostRecord _CostInterContinentalBandwidth;

        /// <summary>
        /// Original value
        /// </summary>
        private CostRecord _CostInterRegionBandwidth;

        /// <summary>
        /// Original value
        /// </summary>
        private CostRecord _CostGlobalNetworkRoutingBandwidthIngress;

        /// <summary>
        /// Original value
        /// </summary>
        private CostRecord _CostGlobalNetworkRoutingBandwidthEgress;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceGroup"/> class.
        /// </summary>
        public ResourceGroup() : base() { }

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
        /// Gets or sets the Id.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id
        {
            get => _Id;
            // Normalizes on every assignment so Ids from different responses compare consistently;
            // the stored value may differ from the raw JSON, so any raw comparison must normalize
            // the same way.
            set => _Id = AzureStringUtils.NormalizeAzureString(value);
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

        /// <summary>
        /// Gets or sets the managed by.
        /// </summary>
        /// <value>
        /// The managed by.
        /// </value>
        public string ManagedBy
        {
            get { return _ManagedBy; }
            set { _ManagedBy = value; }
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
        /// Gets or sets the tags.
        /// </summary>
        /// <value>
        /// The tags.
        /// </value>
        public object Tags
        {
            // "Tags.cost - center": "12345",
            get { return _Tags; }
            // Left as an untyped object so any tag shape deserializes; consumers pivot it into
            // separate columns later, so nothing here assumes key names.
            set { _Tags = value; } // pivoted later
        }

        /// <summary>
        /// Type of resource. ex. Microsoft.Storage/storageAccounts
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
        /// Null when the payload had no properties block.
        /// </summary>
        public Properties Properties
        {
            get => _Properties;
            set => _Properties = value;
        }

        /// <summary>
        /// The current-period cost container; null until cost data is attached after the group
        /// itself is loaded.
        /// </summary>
        public ItemsContainerCost ContainerCost
        {
            get => _ContainerCost;
            set => _ContainerCost = value;
        }

        /// <summary>
        /// Held apart from ContainerCost so last month's figures never overwrite the current
        /// period's.
        /// </summary>
        public ItemsContainerCost LastMonthContainerCost
        {
            get => _LastMonthContainerCost;
            set => _LastMonthContainerCost = value;
        }

        /// <summary>
        /// The four bandwidth cost records are filled independently; any of them may stay null when
        /// no matching cost was found.
        /// </summary>
        public CostRecord CostInterContinentalBandwidth
        {
            get => _CostInterContinentalBandwidth;
            set => _CostInterContinentalBandwidth = value;
        }

        public CostRecord CostInterRegionBandwidth
        {
            get => _CostInterRegionBandwidth;
            set => _CostInterRegionBandwidth = value;
        }

        public CostRecord CostGlobalNetworkRoutingBandwidthIngress
        {
            get => _CostGlobalNetworkRoutingBandwidthIngress;
            set => _CostGlobalNetworkRoutingBandwidthIngress = value;
        }

        public CostRecord CostGlobalNetworkRoutingBandwidthEgress
        {
            get => _CostGlobalNetworkRoutingBandwidthEgress;
            set => _CostGlobalNetworkRoutingBandwidthEgress = value;
        }
    }
}
