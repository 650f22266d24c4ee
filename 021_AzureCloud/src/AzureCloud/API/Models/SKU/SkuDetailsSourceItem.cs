/*
 * Describes the source of compute SKUs for one subscription and location. The subscription id goes
 * to the base class, Id and ParentId are resource paths, and the key joins subscription and
 * location.
 */
using App;

using AzureCloud.API.Models.Costs;

namespace AzureCloud.API.Models.SKU
{
   public class SkuDetailsSourceItem : BaseSourceItem
   {
      #region Data Members

      private readonly string location_;

      public string Location => this.location_;
      public override string Id { get => PathHelpers.Combine(new string[] { this.ParentId, "providers/Microsoft.Compute/skus" }); }
      public override string ParentId { get => PathHelpers.Combine(new string[] { "subscriptions", this.SubscriptionId }); }
      public override AzureDataType DataType { get => AzureDataType.SkuDetails; }

      #endregion

      public SkuDetailsSourceItem(string scopeSubscriptionId, string location) : base(scopeSubscriptionId)
      {
         location_ = location;
      }

      protected override string GetKeyPartWithoutTypeName()
      {
         // Plain concatenation with no separator: subscription "s1" and location "eastus" give
         // "s1eastus".
         return SubscriptionId + Location;
      }
   }
}
