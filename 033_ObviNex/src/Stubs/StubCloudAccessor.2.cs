using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using WelteRel.API.Models;

namespace Stubs
{
    /// <summary>
    /// The rest of the accessor used when no real one is wanted: signing in, starting and the
    /// management actions complete at once and do nothing, no site is known, no snapshot is
    /// collected and every counter stays at zero.
    /// </summary>
    internal partial class StubCloudAccessor
    {
        public Task Login(string customerId, string clientId, string password) => Task.CompletedTask;

        public Task<List<ObviNex.API.Model.Site>> GetSitesInfo() => Task.FromResult(new List<ObviNex.API.Model.Site>());

        public Task Start() => Task.CompletedTask;

        public void Stop()
        {
        }

        public int PageSize { get; set; }

        public MonitorDataSchedulerConfig DataSchedulerConfig { get; } = MonitorDataSchedulerConfig.Default;

        public IWebProxy WebProxy { get; set; }

        public bool IgnoreSSLErrors { get; set; }

        public string MonitorRegion { get; set; }

        public bool UseCustomerBasedUri { get; set; }

        public int TotalErrors => 0;

        public int ThrottlingErrors => 0;

        public int ThrottlingErrorsForLastSnapshot => 0;

        public int ThrottlingErrorsForLastHour => 0;

        public int CollectionModifiedErrors => 0;

        public int ConcecutiveErrors => 0;

        public double LongestModelQueryInMs => 0;

        public TimeSpan LastCollectionDuration => TimeSpan.Zero;

        public DateTimeOffset? LastSuccessfulDataCollectionTimestamp => null;

        public DateTimeOffset? LastFullCollectionTimestamp => null;

        public DateTimeOffset? LastIncrementalCollectionTimestamp => null;

        public DateTimeOffset? LastErrorCollectionTimestamp => null;

        public bool IsLastDataCollectionSuccessful => false;

        public int MaxConcecutiveErrors { get; set; }

        public double MaxDelayInSecondsAfterError { get; set; }

        public string DataCollectorName => string.Empty;

        public Task EnableDisableDesktopGroup(string name, bool value) => Task.CompletedTask;

        public Task EnableDisableApplication(string name, bool value) => Task.CompletedTask;

        public Task ToggleDesktopGroupMaintenanceMode(string name, bool value) => Task.CompletedTask;

        public Task ToggleMachineMaintenanceMode(string name, bool value) => Task.CompletedTask;
    }
}
