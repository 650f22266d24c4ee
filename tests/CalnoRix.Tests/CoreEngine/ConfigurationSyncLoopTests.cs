using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Services;
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using ZalriVio.Configuration.Contracts;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The configuration sync loop when the configuration service can't be reached: a failed poll
    // on configuration older than the allowed offline time raises the offline restriction, and
    // the third failure in a row turns the loop Disconnected and polls once a minute.
    public class ConfigurationSyncLoopTests
    {
        // The loop's job runs one poll on each Begin; every poll fails.
        private class Parts : ICoreRunspace, ICoreJob, IReadCoreBaseConfigurationClient<IBaseConfigurationComponent, object>,
            ICoreBaseConfigurationComponentsHelper<IBaseConfigurationComponent>, ICoreBaseConfigurationStatsInspector
        {
            public int Errors;
            private JobActionMethod _poll;
            public ICoreJob Create(JobActionMethod method, object tag = null) { _poll = method; return this; }
            public ICoreJob<T> Create<T>(JobActionMethod<T> method) => throw new NotSupportedException();
            public ICoreJob<T1, T2> Create<T1, T2>(JobActionMethod<T1, T2> method) => throw new NotSupportedException();
            public ICoreJob<T1, T2, T3> Create<T1, T2, T3>(JobActionMethod<T1, T2, T3> method) => throw new NotSupportedException();
            public ICoreJob<T1, T2, T3, T4> Create<T1, T2, T3, T4>(JobActionMethod<T1, T2, T3, T4> method) => throw new NotSupportedException();
            public TimeSpan RepeatInterval { get; private set; }
            public Job GetBackgroundJob() => null;
            public void StartIn(TimeSpan dueTime) { }
            public void RepeatExecution(TimeSpan interval) => RepeatInterval = interval;
            public void Abort() { }
            public ICoreJob Begin() { _poll(); return this; }
            public void Activate(IServiceClientFactory<object> factory) { }
            public void Activate() { }
            public void Deactivate() { }
            public Task<(PendingUpdatesResponse pendingUpdates, Guid correlationId)> GetPendingUpdates(RequestMode mode, IReadOnlyCollection<IBaseConfigurationComponent> components) => throw new TimeoutException();
            public void CancelCurrentPendingUpdatesRequest() { }
            public CoreConfigurationSyncStatus UpdateComponentsFromCache(CacheConfigurationData data, IReadOnlyCollection<IBaseConfigurationComponent> components) => null;
            public CoreConfigurationSyncStatus UpdateComponents(PendingUpdatesResponse response, IReadOnlyCollection<IBaseConfigurationComponent> components, Guid id) => null;
            public CacheConfigurationData GetComponentsCacheData(CoreConfigurationSyncStatus status, IReadOnlyCollection<IBaseConfigurationComponent> components) => null;
            public void ReportError(string eventName, string module = null, string message = null, Exception exp = null, params Tuple<string, object>[] args) { }
            public void IncrementRequestTotal() { }
            public void IncrementErrorTotal() => Errors++;
            public void AddUpdatedModuleTotal(int count) { }
        }

        private class Loop : CoreBaseConfigurationSyncLoop<IBaseConfigurationComponent, object>
        {
            private readonly Parts _parts;
            public Loop(Parts parts) : base(parts, parts, parts) => _parts = parts;
            protected override ILog Log => LogManager.GetLogger(nameof(ConfigurationSyncLoopTests));
            protected override ICoreRunspace Runspace => _parts;
        }

        [Fact]
        public void AFailedPollOnOutdatedConfigurationRaisesTheOfflineRestriction()
        {
            var parts = new Parts();
            var loop = new Loop(parts);
            OfflineRestrictionEventArgs crossed = null;
            loop.OfflineRestrictionCrossed += (s, e) => crossed = e;

            loop.Activate(new IBaseConfigurationComponent[0], new CoreConfigurationSyncStatus(DateTime.UtcNow.AddHours(-2), 5), TimeSpan.FromHours(1), TimeSpan.FromSeconds(30));

            Assert.InRange(crossed.TimeInOffline, TimeSpan.FromHours(2), TimeSpan.FromHours(2.1));
            Assert.Equal(TimeSpan.FromHours(1), crossed.MaxAllowedTimeInOffline);
            Assert.Equal(ConfigurationConnectionStatus.Connected, loop.ConnectionStatus);
            Assert.Equal(1, parts.Errors);
        }

        [Fact]
        public void TheThirdFailureInTimeDisconnectsWithoutTheRestriction()
        {
            var parts = new Parts();
            var loop = new Loop(parts);
            loop.OfflineRestrictionCrossed += (s, e) => throw new Exception("not outdated");

            loop.Activate(new IBaseConfigurationComponent[0], new CoreConfigurationSyncStatus(DateTime.UtcNow, 5), TimeSpan.FromHours(1), TimeSpan.FromSeconds(30));
            parts.Begin();
            Assert.Equal(ConfigurationConnectionStatus.Connected, loop.ConnectionStatus);
            parts.Begin();

            Assert.Equal(ConfigurationConnectionStatus.Disconnected, loop.ConnectionStatus);
            Assert.Equal(TimeSpan.FromMinutes(1), parts.RepeatInterval);
        }
    }
}
