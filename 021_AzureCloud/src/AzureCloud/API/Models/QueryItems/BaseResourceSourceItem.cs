using log4net;
using System.Linq;

namespace AzureCloud.API.Models.QueryItems
{
    /// <summary>
    /// Base Resource Source Item.
    /// Inherits from BaseSourceItem
    /// </summary>
    /// <seealso cref="BaseSourceItem" />
    /// <seealso cref="IResourceSourceItem" />
    public abstract class BaseResourceSourceItem : BaseSourceItem, IResourceSourceItem
    {
        /// <summary>
        /// Original value.
        /// </summary>
        private readonly string _resourceGroupName;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseResourceSourceItem"/> class.
        /// </summary>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <param name="resourceGroupName">The resource group in which the resource resides.</param>
        protected BaseResourceSourceItem(string subscriptionId, string resourceGroupName) : base(subscriptionId)
        {
            this._resourceGroupName = resourceGroupName;
        }

        /// <summary>
        /// Gets the name of the resource group.
        /// </summary>
        /// <value>
        /// The name of the resource group.
        /// </value>
        public string ResourceGroupName
        {
            get { return _resourceGroupName; }
        }

        /// <summary>
        /// For subscription "abc" and group "rg1" gives /subscriptions/abc/resourceGroups/rg1; the
        /// camel-case segment differs from the lowercase one in ResourceGroupsSourceItem.Id.
        /// </summary>
        public string ResourceGroupId => App.PathHelpers.SafeGetAzurePath(new string[] { "subscriptions", SubscriptionId, "resourceGroups", ResourceGroupName });
    }
}
