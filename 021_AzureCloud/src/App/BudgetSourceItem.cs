/*
 * Describes where a subscription's budgets are read from: Id appends the consumption budgets
 * provider segment to the subscription path that ParentId builds, so the two paths stay in step.
 */
using AzureCloud.API.Models;

namespace App
{
    internal class BudgetSourceItem : BaseSourceItem
    {
        public BudgetSourceItem(string subscriptionId) : base(subscriptionId)
        {
        }

        public override string Id
        {
            get
            {
                return PathHelpers.Combine(new string[] { ParentId, "providers/Microsoft.Consumption/budgets" });
            }
        }

        public override string ParentId
        {
            get
            {
                return PathHelpers.Combine(new string[] { "subscriptions", SubscriptionId });
            }
        }

        public override AzureDataType DataType
        {
            get
            {
                return AzureDataType.Budgets;
            }
        }

        /// <summary>
        /// Only the subscription id goes into the key part, so two budget items for the same
        /// subscription produce the same key part.
        /// </summary>
        protected override string GetKeyPartWithoutTypeName() { return SubscriptionId; } 
    }
}
