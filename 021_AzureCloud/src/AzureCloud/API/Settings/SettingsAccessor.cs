using System;
using System.Collections.Generic;
using System.Linq;
using App;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Settings.Avd.Accessors.Interfaces;
using AzureCloud.API.Settings.Avd.Models;
using AzureCloud.API.Utils;

namespace AzureCloud.API.Settings
{
    /// <summary>
    /// The collectors' settings: the polling intervals and API versions of the providers given,
    /// the virtual desktop switches, and the values read from the Azure Data Collection key, each
    /// with its default when the value is absent.
    /// </summary>
    public sealed class SettingsAccessor : ISettingsAccessor
    {
        private const string CollectionPath = "Software\\CalnoRix\\ZalriVio\\Agent\\Azure Data Collection";

        /// <summary>The timeouts a data type may be given under "&lt;DataType&gt;Timeout".</summary>
        public static readonly Range<TimeSpan> HttpRequestTimeoutBoundaries = new Range<TimeSpan>(TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(30));

        /// <summary>Intervals that no setting changes (network interfaces).</summary>
        public static readonly TimeSpan[] AzureFixedPollingIntervals = { TimeSpan.FromMinutes(5) };

        /// <summary>Groups A, B and C, then the cost and SKU groups.</summary>
        public static readonly TimeSpan[] AzurePollingIntervalDefaults =
        {
            TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(15),
            TimeSpan.FromHours(1),
            TimeSpan.FromHours(1),
        };

        /// <summary>Workspaces, application groups, host pools, session hosts, user sessions, applications.</summary>
        public static readonly TimeSpan[] AvdPollingIntervalDefaults =
        {
            TimeSpan.FromMinutes(15),
            TimeSpan.FromMinutes(15),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(15),
        };

        private readonly IPollingIntervalProvider _pollingIntervalProvider;
        private readonly IApiVersionProvider _apiVersionProvider;
        private readonly IAvdSettingsAccessor _avdSettingsAccessor;

        public SettingsAccessor(IPollingIntervalProvider pollingIntervalProvider, IApiVersionProvider apiVersionProvider, IAvdSettingsAccessor avdSettingsAccessor)
        {
            _pollingIntervalProvider = pollingIntervalProvider ?? throw new ArgumentNullException(nameof(pollingIntervalProvider));
            _apiVersionProvider = apiVersionProvider ?? throw new ArgumentNullException(nameof(apiVersionProvider));
            _avdSettingsAccessor = avdSettingsAccessor ?? throw new ArgumentNullException(nameof(avdSettingsAccessor));
        }

        public AvdSettings AvdSettings => _avdSettingsAccessor.Settings;

        public bool IsCostQueriesEnabled => RegistryReader.Instance.ReadRegistryValue(CollectionPath, "DisableCostQueries", 0) == 0;

        public int MaxMinutesPassedForDisconnection => RegistryReader.Instance.ReadRegistryValue(CollectionPath, "MaxMinutesPassedForDisconnection", 10);

        public int SubscriptionReadsLimit => RegistryReader.Instance.ReadRegistryValue(CollectionPath, "SubscriptionReadsLimit", 12000);

        public string GetApiVersion(string defaultVersion) => _apiVersionProvider.GetApiVersion(defaultVersion);

        public TimeSpan GetReceiveTimeoutNotificationInterval() =>
            TimeSpan.FromSeconds(RegistryReader.Instance.ReadRegistryValue(CollectionPath, "ReceiveTimeoutNotificationInterval(sec)", 300));

        public ExportType GetCostExportType() =>
            Enum.TryParse(RegistryReader.Instance.ReadRegistryValue(CollectionPath, "CostExportType", string.Empty), true, out ExportType exportType)
                ? exportType
                : ExportType.ActualCost;

        public HashSet<string> GetIgnoreSubscriptionsHealth() =>
            new HashSet<string>(
                RegistryReader.Instance.ReadRegistryValue(CollectionPath, "IgnoreSubscriptionsHealth", string.Empty)
                    .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim()),
                StringComparer.OrdinalIgnoreCase);

        public TotalCostName GetCostName() =>
            Enum.TryParse(RegistryReader.Instance.ReadRegistryValue(CollectionPath, "CostName", string.Empty), true, out TotalCostName costName)
                ? costName
                : TotalCostName.Cost;

        public TimeSpan GetPollingInterval(Type azureSourceItemType) => _pollingIntervalProvider.GetPollingInterval(azureSourceItemType);

        public IEnumerable<(Type, TimeSpan)> GetPollingIntervals() =>
            _pollingIntervalProvider.GetPollingIntervals().Select(p => (p.AzureSourceItemType, p.PollingInterval));
    }
}
