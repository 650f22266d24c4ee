/*
 * Read-only collection settings: AVD settings, cost toggles and export options, limits, the set of
 * subscriptions whose health is ignored, and polling intervals per source item type. Also declares
 * the identity-type enum.
 */
using System;
using System.Collections.Generic;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Settings.Avd.Models;

namespace AzureCloud.API.Settings
{
    public interface ISettingsAccessor
    {
        AvdSettings AvdSettings { get; }
        bool IsCostQueriesEnabled { get; }
        int MaxMinutesPassedForDisconnection { get; }
        int SubscriptionReadsLimit { get; }

        TimeSpan GetReceiveTimeoutNotificationInterval();
        ExportType GetCostExportType();
        HashSet<string> GetIgnoreSubscriptionsHealth();
        TotalCostName GetCostName();
        TimeSpan GetPollingInterval(Type azureSourceItemType);
        /// <summary>
        /// Same shape as IPollingIntervalProvider.GetPollingIntervals, but with unnamed tuple
        /// elements, read as Item1 and Item2.
        /// </summary>
        IEnumerable<(Type, TimeSpan)> GetPollingIntervals();
    }
    
    public enum IdentityType
    {
        ServicePrincipal,
        UserAssignedManagedIdentity,
        SystemAssignedManagedIdentity
    }
}
