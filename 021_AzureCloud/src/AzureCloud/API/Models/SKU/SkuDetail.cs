/*
 * Holds one compute SKU entry: a settable name, location, resource type, tier, size and family,
 * plus a Guid assigned by the data collector. Id and Type expose fields that have no setter.
 */
using System;

namespace AzureCloud.API.Models.SKU
{
   public class SkuDetail : AzureBaseDataItem, IIdentifiable
   {
      private string name_;
      private readonly string id_;
      private readonly string type_;
      private string location_;
      private Guid DataCollectorGeneratedGUID_;
      private string resourceType_;
      private string tier_;
      private string size_;
      private string family_;

      /// <summary>
      /// Parameterless, so an instance starts empty and is filled through the setters.
      /// </summary>
      public SkuDetail()
      {
      }

      public string Name { get => name_; set => name_ = value; }
      public string Id { get => id_; }
      public string Type { get => type_; }
      public string Location { get => location_; set => location_ = value; }
      public Guid DataCollectorGeneratedGUID { get => DataCollectorGeneratedGUID_; set => DataCollectorGeneratedGUID_ = value; }

      public string resourceType { get => resourceType_; set => resourceType_ = value; }
      public string tier { get => tier_; set => tier_ = value; }
      public string size { get => size_; set => size_ = value; }
      public string family { get => family_; set => family_ = value; }
   }
}
