/*
 * Describes the top-level source that lists subscriptions. It has no parent, its Id is built from
 * the empty parent and "subscriptions", and it adds an empty key part.
 */
using App;

using AzureCloud.API.Models.Costs;

namespace AzureCloud.API.Models.Subscriptions
{
   public class SubscriptionsSourceItem : BaseSourceItem
   {
      #region Data Members
      public override string ParentId { get => string.Empty; }

      public override AzureDataType DataType { get => AzureDataType.Subscriptions; }
      public override string Id { get => PathHelpers.Combine(new string[] { this.ParentId, "subscriptions" }); }

      public bool CreateDescendants { get => createDescendants; set => createDescendants = value; }
      #endregion

      /// <summary>
      /// Defaults to true; within this class, only the CreateDescendants property reads or changes
      /// it.
      /// </summary>
      private bool createDescendants = true;

      public SubscriptionsSourceItem(string subscriptionId) : base(subscriptionId)
      { }

      protected override string GetKeyPartWithoutTypeName()
      {
         return string.Empty;
      }
   }
}
