/*
 * Holds one tenant's details: identifiers, display name, default and other domains, country,
 * branding logo URL and tenant type, plus a collector-assigned Guid and a subscription id. Each
 * value is a plain get/set pair over a field, and Type is the constant "Tenant".
 */
using System;

using Newtonsoft.Json;

namespace AzureCloud.API.Models.Tenant
{
   public class TenantIdDescription : AzureBaseDataItem, IIdentifiable
   {
      #region Data Members setup 

      private Guid DataCollectorGeneratedGUID_;
      /// <summary>
      /// Nothing in this class sets it, so it stays null until a caller assigns it.
      /// </summary>
      private string SubscriptionId_;
      private string DefaultDomain_;
      private string DisplayName_;
      private string Country_;
      private string CountryCode_;
      /// <summary>
      /// An array, not a list, and null until assigned, so check it before reading its length.
      /// </summary>
      private string[] Domains_;
      private string Id_;
      private string TenantBrandingLogoUrl_;
      private string TenantId_;
      private string TenantType_;
      #endregion

      #region Data Member Properties
      

      #region Data Members

      public Guid DataCollectorGeneratedGUID { get => DataCollectorGeneratedGUID_;set => DataCollectorGeneratedGUID_=value; }
      public string SubscriptionId { get => SubscriptionId_; set => SubscriptionId_ = value; }
      public string DefaultDomain { get => DefaultDomain_; set => DefaultDomain_ = value; }
      public string DisplayName { get => DisplayName_; set => DisplayName_ = value; }
      public string Country { get => Country_; set => Country_ = value; }
      public string CountryCode { get => CountryCode_; set => CountryCode_ = value; }
      public string[] Domains { get => Domains_; set => Domains_ = value; }
      public string Id { get => Id_; set => Id_ = value; }
      /// <summary>
      /// Camel-case, unlike its neighbours and its own field, so callers must use this exact
      /// spelling.
      /// </summary>
      public string tenantBrandingLogoUrl { get => TenantBrandingLogoUrl_; set => TenantBrandingLogoUrl_ = value; }
      public string TenantId { get => TenantId_; set => TenantId_ = value; }
      public string TenantType { get => TenantType_; set => TenantType_ = value; }

      #endregion

      public string Type => "Tenant";

      #endregion
   }
}
