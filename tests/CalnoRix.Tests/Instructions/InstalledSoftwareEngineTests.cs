using System;
using System.Collections.Generic;
using System.Threading;
using CalnoRix.InstalledSoftwareControllerEngine;
using CalnoRix.InstalledSoftwareControllerShared;
using Dashboards.Shared;
using Xunit;

namespace CalnoRix.Tests.Instructions
{
    public class InstalledSoftwareEngineTests
    {
        private class MachineProvider : IInstalledSoftwareProvider
        {
            public InstalledSoftwareInfo[] Programs;
            public ProviderDescriptor ProviderDescription { get; set; }
            public void GetInstalledSoftwareAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request) { request.SetProviderResponse(this, Programs); }
            public void GetInstalledUpdatesAsync(AsyncOperationRequest<IInstalledSoftwareProvider> request) { request.SetProviderResponse(this, new InstalledSoftwareInfo[0]); }
            public void Dispose() { }
        }

        private class Machines : IInstalledSoftwareControllerProvider
        {
            public readonly Dictionary<string, MachineProvider> Known = new Dictionary<string, MachineProvider>();
            public IInstalledSoftwareProvider Create(ProviderDescriptor descriptor)
            {
                if (!Known.ContainsKey(descriptor.Name)) throw new InvalidOperationException("unreachable");
                Known[descriptor.Name].ProviderDescription = descriptor;
                return Known[descriptor.Name];
            }
            public string[] EnumNetworkMachines() { return new List<string>(Known.Keys).ToArray(); }
            public ProviderDescriptor[] EnumMachineUsers() { return new ProviderDescriptor[0]; }
        }

        private static InstalledSoftwareInfo Program(string name, string version)
        {
            return new InstalledSoftwareInfo { UniqueName = name, Program = name, Version = version, Publisher = "Vendor" };
        }

        [Fact]
        public void ProgramsOfSeveralMachinesAreJoinedByNameAndTheirDifferencesMarked()
        {
            var machines = new Machines();
            machines.Known["pc1"] = new MachineProvider { Programs = new[] { Program("Editor", "1.0"), Program("Viewer", "2.0") } };
            machines.Known["pc2"] = new MachineProvider { Programs = new[] { Program("Editor", "1.1"), Program("Viewer", "2.0") } };
            InstalledSoftwareControllerProvider.Provider = machines;

            var engine = new InstalledSoftwareEngine();
            SoftwaresResults results = null;
            var unavailable = new List<string>();
            var done = new ManualResetEvent(false);
            engine.SoftwaresRetrieved += (s, e) => { results = e.Results; done.Set(); };
            engine.MachineUnavailable += (s, e) => unavailable.Add(e.Description.Name);
            try
            {
                engine.GetSoftwaresAsync(new[]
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
            Assert.Equal(2, results.Softwares.Count);
            Assert.Equal(2, results.Softwares["Editor"].Instances.Count);
            Assert.False(results.Softwares["Editor"].IsVersionIdentical);
            Assert.True(results.Softwares["Editor"].IsPublisherIdentical);
            Assert.True(results.Softwares["Viewer"].IsVersionIdentical);
            Assert.Equal("Viewer", results.Softwares["Viewer"].UniqueName);
        }

        [Fact]
        public void UninstallStringsThatDifferOnlyInCaseAreTheSameUnderATurkishConsole()
        {
            var machines = new Machines();
            var upper = Program("Editor", "1.0");
            upper.UninstallString = @"MSIEXEC.EXE /I{1}";
            var lower = Program("Editor", "1.0");
            lower.UninstallString = @"MsiExec.exe /i{1}";
            machines.Known["pc1"] = new MachineProvider { Programs = new[] { upper } };
            machines.Known["pc2"] = new MachineProvider { Programs = new[] { lower } };
            InstalledSoftwareControllerProvider.Provider = machines;

            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            var engine = new InstalledSoftwareEngine();
            SoftwaresResults results = null;
            var done = new ManualResetEvent(false);
            engine.SoftwaresRetrieved += (s, e) => { results = e.Results; done.Set(); };
            try
            {
                engine.GetSoftwaresAsync(new[] { new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc1" }, new ProviderDescriptor { Type = ProviderType.Machine, Name = "pc2" } });
                Assert.True(done.WaitOne(5000));
            }
            finally
            {
                engine.Dispose();
                Thread.CurrentThread.CurrentCulture = culture;
            }

            Assert.True(results.Softwares["Editor"].IsUninstallStringIdentical);
        }
    }
}
