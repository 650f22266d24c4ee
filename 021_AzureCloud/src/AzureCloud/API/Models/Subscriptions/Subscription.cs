/*
 * Holds one Azure subscription record, plus cost data attached to it later. The lower-case
 * properties carry the subscription fields, and two nested classes hold the managing tenants and
 * the subscription policies. The Pascal-case cost properties (container, last-month, forecast,
 * regional and annual) stay null until they are assigned. Select is a selection flag that starts
 * false, and Type always returns "Subscription".
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Microsoft.Identity.Client;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using AzureCloud.API.Models.Costs;

namespace AzureCloud.API.Models.Subscriptions
{
   public class Subscription : AzureBaseDataItem, IIdentifiable
   {
      #region Data Members definition

      private Guid DataCollectorGeneratedGUID_;
      /// <summary>
      /// Starts false, so a new subscription is unselected until Select is set.
      /// </summary>
      private bool Select_ = false;
      private string authorizationSource_;
      private string displayName_;
      private string Id_;
      private string state_;
      private string subscriptionId_;
      private string tenantId_;
      /// <summary>
      /// Typed as object, so a tags value of any shape can be stored as it is.
      /// </summary>
      private object tags_;
      private List<ManagedByTenant> managedByTenants_;
      private SubscriptionPolicies subscriptionPolicies_;

      // New Caching Logic
      private ItemsContainerCost containerCost_;
      private ItemsContainerCost lastMonthContainerCost_;
      private CostRecord forecastCost_;
      private List<CostRecord> regionCosts_;
      private List<CostRecord> annualCosts_;

      #endregion

      #region Data Members

      public Guid DataCollectorGeneratedGUID { get => DataCollectorGeneratedGUID_; set => DataCollectorGeneratedGUID_ = value; }
      public bool Select { get => Select_; set => Select_ = value; }
      /// <summary>
      /// A fixed value with no backing field: it is the same for every instance and cannot be set.
      /// </summary>
      public string Type => "Subscription";

      #region Capture JSON Data Members
      public string authorizationSource { get => authorizationSource_; set => authorizationSource_ = value; }
      public string displayName { get => displayName_; set => displayName_ = value; }
      public string Id { get => Id_; set => Id_ = value; }
      public string state { get => state_; set => state_ = value; }
      public string subscriptionId { get => subscriptionId_; set => subscriptionId_ = value; }
      public string tenantId { get => tenantId_; set => tenantId_ = value; }
      public object tags { get => tags_; set => tags_ = value; }
      /// <summary>
      /// Null until assigned, so callers must check it before iterating.
      /// </summary>
      public List<ManagedByTenant> managedByTenants { get => managedByTenants_; set => managedByTenants_ = value; }
      public SubscriptionPolicies subscriptionPolicies { get => subscriptionPolicies_; set => subscriptionPolicies_ = value; }

      #endregion

      #region Cost Calculation Placeholder

      /// <summary>
      /// Stores costs calculated at the container level.
      /// </summary>
      public ItemsContainerCost ContainerCost { get => containerCost_; set => containerCost_ = value; }

      /// <summary>
      /// A separate slot from ContainerCost, so assigning one leaves the other untouched.
      /// </summary>
      public ItemsContainerCost LastMonthContainerCost { get => lastMonthContainerCost_; set => lastMonthContainerCost_ = value; }

      #region New Caching Logic

      /// <summary>
      /// The cost forecast for this subscription.
      /// </summary>
      public CostRecord ForecastCost { get => forecastCost_; set => forecastCost_ = value; }

      /// <summary>
      /// Regional costs breakdown for this subscription.
      /// </summary>
      public List<CostRecord> RegionCosts { get => regionCosts_; set => regionCosts_ = value; }

      /// <summary>
      /// Annual costs breakdown for this subscription.
      /// </summary>
      public List<CostRecord> AnnualCosts { get => annualCosts_; set => annualCosts_ = value; }


      #endregion

      #endregion

      #endregion

      #region Constructors

      /// <summary>
      /// Leaves every field at its default: strings, lists and cost objects null, Select false, and
      /// the Guid at its default value.
      /// </summary>
      public Subscription()
      {
      }

      #endregion

      #region Child Classes

      /// <summary>
      /// One entry of managedByTenants, which carries only the tenant id.
      /// </summary>
      public class ManagedByTenant
      {
         private string tenantId_;

         public string tenantId { get => tenantId_; set => tenantId_ = value; }
      }

      /// <summary>
      /// Keeps the policy values as plain strings; nothing here parses or checks the quota or the
      /// spending limit.
      /// </summary>
      public class SubscriptionPolicies
      {
         private string locationPlacementId_;
         private string quotaId_;
         private string spendingLimit_;

         public string locationPlacementId { get => locationPlacementId_; set => locationPlacementId_ = value; }
         public string quotaId { get => quotaId_; set => quotaId_ = value; }
         public string spendingLimit { get => spendingLimit_; set => spendingLimit_ = value; }
      }

      #endregion
   }
}
