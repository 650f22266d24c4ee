/*
 * Common base for cost queries scoped to one subscription: the target path is the subscription's
 * Cost Management query endpoint, and the key part is the subscription id alone.
 */
using App;

namespace AzureCloud.API.Models.Costs.CostSourceItems
{
    /// <summary> 
    /// A BaseCostSourceItem for retrieving data about microsoft.costmanagement/ 
    /// </summary> 
    public abstract class BaseCostSourceItem : BaseSourceItem
    {
        protected BaseCostSourceItem(string subscriptionId) : base(subscriptionId) { }

        /// <summary>
        /// Virtual with a protected setter, so a derived item either sets a fixed body once or
        /// overrides the getter to rebuild the body before each read.
        /// </summary>
        public virtual string RequestBody { get; protected set; }
        public override string Id => PathHelpers.JoinPaths(new string[] { ParentId, "providers/Microsoft.CostManagement/query" });

        public override string ParentId => PathHelpers.JoinPaths(new string[] { "subscriptions", SubscriptionId });

        protected override string GetKeyPartWithoutTypeName() => SubscriptionId;
    }
}
