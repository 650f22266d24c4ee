using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.ServicesDashboardEngine;
using CalnoRix.ServicesDashboardShared;
using CalnoRix.ZalriVio.Instructions.Core.Actions;
using Dashboards.Shared;
using Xunit;

namespace CalnoRix.Tests.Instructions
{
    public class ServicesEngineTests
    {
        private class MachineProvider : IServicesProvider
        {
            public ServiceData[] Services;
            public Exception Failure;
            public AuditingInformationBag Audit;
            public ProviderDescriptor ProviderDescriptor { get; set; }
            public void GetAllServicesAsync(AsyncOperationRequest<IServicesProvider> request) { request.SetProviderResponse(this, (object)Failure ?? Services); }
            public void StartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void StopAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void PauseAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void RestartAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void RemoveAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void EditPropertiesAsync(AsyncOperationRequest<IServicesProvider> request, string serviceName, ServiceProperties oServiceProperties) { Audit = request.AuditingData; request.SetProviderResponse(this, new ActionResultValue { IsSuccess = true }); }
            public void ChangeLogLevel(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void SetMonitorGcServerMode(AsyncOperationRequest<IServicesProvider> request, string serviceName) { }
            public void Dispose() { }
        }

        private class Machines : IServicesDashboardProvider
        {
            public readonly Dictionary<string, MachineProvider> Known = new Dictionary<string, MachineProvider>();
            public IServicesProvider Create(ProviderDescriptor descriptor)
            {
                if (!Known.ContainsKey(descriptor.Name)) throw new InvalidOperationException("unreachable");
                Known[descriptor.Name].ProviderDescriptor = descriptor;
                return Known[descriptor.Name];
            }
            public string[] EnumNetworkMachines() { return new string[0]; }
        }

        private static ServiceData Service(string name, string status)
        {
            return new ServiceData { Name = name, DisplayName = name + " service", Status = status, StartupType = "Automatic", ExePath = @"C:\svc\" + name + ".exe" };
        }

        [Fact]
        public void ServicesOfSeveralMachinesAreJoinedByDisplayNameAndTheirDifferencesMarked()
        {
            var machines = new Machines();
            machines.Known["pc1"] = new MachineProvider { Services = new[] { Service("spool", "Running"), Service("w32time", "Running") } };
            machines.Known["pc2"] = new MachineProvider { Services = new[] { Service("spool", "Stopped"), Service("w32time", "Running") } };
            ServicesProvider.Provider = machines;

            var engine = new ServicesEngine();
            GetServicesResults results = null;
            var unavailable = new List<string>();
            var done = new ManualResetEvent(false);
            engine.ServicesRetrieved += (s, e) => { results = e.Results; done.Set(); };
            engine.MachineUnavailable += (s, e) => unavailable.Add(e.Descriptor.Name);
            try
            {
                engine.GetServicesAsync(new[]
                {
                    new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc1" },
                    new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc2" },
                    new ProviderDescriptor { Type = ProviderType.Machine, Name = "offline" }
                });
                Assert.True(done.WaitOne(5000));
            }
            finally
            {
                engine.Dispose();
            }

            Assert.Equal(new[] { "offline" }, unavailable);
            Assert.Equal(2, results.Services.Count);
            Assert.Equal(2, results.Services["spool service"].Instances.Count);
            Assert.Equal("spool", results.Services["spool service"].Name);
            Assert.False(results.Services["spool service"].IsPropertiesIdentical);
            Assert.True(results.Services["w32time service"].IsPropertiesIdentical);
        }

        [Fact]
        public void ServicePathsThatDifferOnlyInCaseAreTheSameUnderATurkishConsole()
        {
            var machines = new Machines();
            var upper = Service("w32time", "Running");
            upper.ExePath = upper.ExePath.ToUpperInvariant();
            machines.Known["pc1"] = new MachineProvider { Services = new[] { upper } };
            machines.Known["pc2"] = new MachineProvider { Services = new[] { Service("w32time", "Running") } };
            ServicesProvider.Provider = machines;

            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            var engine = new ServicesEngine();
            GetServicesResults results = null;
            var done = new ManualResetEvent(false);
            engine.ServicesRetrieved += (s, e) => { results = e.Results; done.Set(); };
            try
            {
                engine.GetServicesAsync(new[] { new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc1" }, new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc2" } });
                Assert.True(done.WaitOne(5000));
            }
            finally
            {
                engine.Dispose();
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.True(results.Services["w32time service"].IsPropertiesIdentical);
        }

        [Fact]
        public void AMachineWhoseProviderAnswersWithAnErrorIsReportedAmongTheErrors()
        {
            var machines = new Machines();
            machines.Known["pc1"] = new MachineProvider { Services = new[] { Service("spool", "Running") } };
            machines.Known["pc2"] = new MachineProvider { Failure = new InvalidOperationException("access denied") };
            ServicesProvider.Provider = machines;

            var engine = new ServicesEngine();
            GetServicesResults results = null;
            var done = new ManualResetEvent(false);
            engine.ServicesRetrieved += (s, e) => { results = e.Results; done.Set(); };
            try
            {
                engine.GetServicesAsync(new[] { new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc1" }, new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc2" } });
                Assert.True(done.WaitOne(5000));
            }
            finally
            {
                engine.Dispose();
            }

            Assert.Single(results.Services["spool service"].Instances);
            var error = Assert.Single(results.Errors);
            Assert.Equal(("pc2", false, "access denied"), (error.Key.Name, error.Value.IsSuccess, error.Value.ErrorDescription));
        }

        [Fact]
        public void EditingAServiceOnSeveralMachinesAuditsEachMachinesStartupTypeChange()
        {
            var machines = new Machines();
            machines.Known["pc1"] = new MachineProvider();
            machines.Known["pc2"] = new MachineProvider();
            ServicesProvider.Provider = machines;
            var service = new EngineServiceInfo { Name = "spool" };
            service.Instances[new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc1" }] = Service("spool", "Running");
            service.Instances[new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc2" }] = Service("spool", "Stopped");

            var engine = new ServicesEngine();
            ActionCompletedEventArgs completed = null;
            var done = new ManualResetEvent(false);
            engine.ActionCompleted += (s, e) => { completed = e; done.Set(); };
            try
            {
                engine.EditPropertiesAsync(service, new List<ProviderDescriptor>(service.Instances.Keys).ToArray(), new ServiceProperties { IsEditStartupType = true, StartupType = "Manual" });
                Assert.True(done.WaitOne(5000));
            }
            finally
            {
                engine.Dispose();
            }

            Assert.Equal(2, completed.Results.Count);
            Assert.Equal(("spool service", "Automatic", "Manual"), (machines.Known["pc2"].Audit["servicedisplayname"], machines.Known["pc2"].Audit["startuptypefrom"], machines.Known["pc2"].Audit["startuptypeto"]));
        }
    }
}
