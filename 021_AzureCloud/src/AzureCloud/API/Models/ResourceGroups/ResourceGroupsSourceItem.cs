namespace AzureCloud.API.Models.ResourceGroups
{
    /// <seealso cref="BaseSourceItem" />
    public class ResourceGroupsSourceItem : BaseSourceItem
    {
        /// <summary>
        /// Add ResourceGroup Item or any of its children resources that should be created if the ResourceGroup Item or the Subscription doesn't exist in Neo4j.
        /// </summary>
        private bool _CreateDescendants = true;

        /// <summary>
        /// The subscription display name.
        /// </summary>
        private readonly string _SubscriptionName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourceGroupsSourceItem" /> class.
        /// </summary>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <param name="subscriptionName">The subscription name.</param>
        public ResourceGroupsSourceItem(string subscriptionId, string subscriptionName) : base(subscriptionId)
        {
            // Only stored for display; it plays no part in Id, ParentId or the key.
            _SubscriptionName = subscriptionName;
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public override AzureDataType DataType
        {
            get { return AzureDataType.ResourceGroups; }
        }

        public string SubscriptionName => _SubscriptionName;

        /// <summary>
        /// Gets the Full Azure Resource Id.
        /// ex. /subscriptions/{subscriptionId}/resourcegroups
        /// Per https://learn.microsoft.com/en-us/rest/api/resources/resource-groups/list?tabs=HTTP#list-resource-groups-by-subscription
        /// </summary>
        /// <value>
        /// The Full Azure resource identifier.
        /// </value>
        public override string Id
        {
            // Builds the list path for the group collection, e.g. subscription "abc" gives
            // /subscriptions/abc/resourcegroups; it depends on ParentId, so both must stay in
            // step.
            get { return App.PathHelpers.SafeGetAzurePath(new string[] { ParentId, "resourcegroups" }); }
        }

        /// <summary>
        /// Get the Parent Azure id.
        /// </summary>
        /// <value>
        /// /subscriptions/{subscriptionId}
        /// </value>
        public override string ParentId
        {
            // For subscription "abc" this is /subscriptions/abc; a null or empty SubscriptionId
            // goes through SafeGetAzurePath rather than plain concatenation.
            get { return App.PathHelpers.SafeGetAzurePath(new string[] { "subscriptions", SubscriptionId }); }
        }

        protected override string GetKeyPartWithoutTypeName()
        {
            // The key is the subscription alone, so two items for the same subscription share a
            // key even if their subscription names differ.
            return SubscriptionId;
        }

        /// <summary>
        /// Add ResourceGroup Item or any of its children resources that should be created if the ResourceGroup Item or the Subscription doesn't exist in Neo4j.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [create descendants]; otherwise, <c>false</c>.
        /// </value>
        public bool CreateDescendants { get => _CreateDescendants; set => _CreateDescendants = value; }
    }
}
