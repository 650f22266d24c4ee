/*
 * Sets up a cluster monitor session for local debugging. It keeps the public cloud director's
 * behaviour but replaces the session provider, configuration and master services, logon server and
 * logger with local or offline choices driven by BypassSettings. Monitor metadata from
 * ServiceDirector decides, once at construction, whether SOAP extensions may be enabled, and it is
 * read again to find this monitor's client id.
 */
using A;
using ZalriVio.Configuration.Client;
using ZalriVio.ConfigurationModels.Models;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.Configuration.Services;

namespace ZalriVio.ClusterMonitor
{
    public class DebugClusterMonitorPublicCloudDirecotor : ClusterMonitorPublicCloudDirector
    {
        private readonly IClusterController clusterController;
        private readonly ClusterLayerDecorator decorator;

        public DebugClusterMonitorPublicCloudDirecotor(paConsoleEngine engine, IClusterController clusterController, BypassSettings settings, ClusterLayerDecorator decorator) : base(engine, clusterController, decorator)
        {
            this.clusterController = clusterController;
            this.decorator = decorator;
            // The metadata provider must already be registered with ServiceDirector. IsOnline is
            // captured here once and never refreshed.
            Settings = settings;
            var metadata = ServiceDirector.GetService<IMonitorMetadataProvider>().GetMetadata();
            IsOnline = metadata.IsOnline;
        }

        private BypassSettings Settings { get; }

        private bool IsOnline { get; }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            // The session provider gets the same engine, controller, settings and decorator this
            // director was built with.
            return new DebugClusterSessionProvider(engine, clusterController, Settings, decorator);
        }

        public override List<ServiceProviderDescriptor> GetConfigurationServices(ZalriVioSession session)
        {
            var configurationServices = Settings.ConfigurationServices;
            // Settings.ConfigurationServices must not be null, because Count is read directly. An
            // empty list falls back to a single InstanceConfigurationService descriptor; otherwise
            // the configured list is returned as given.
            if (configurationServices.Count == 0)
            {
                var services = new List<ServiceProviderDescriptor>();
                services.Add(new ServiceProviderDescriptor() { ServiceType = ConfigurationServiceType.InstanceConfigurationService });
                return services;
            }
            else
            {
                return configurationServices;
            }
        }

        public override List<MasterServiceProvider> GetMasterServices(ZalriVioSession session)
        {
            // The result is always a single Offline master service, whatever the session.
            return new List<MasterServiceProvider>
            {
                new MasterServiceProvider() { ServiceType = MasterServiceType.Offline }
            };
        }

        public override Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            var id = base.CreateClientIdentifier(session);
            var metadata = ServiceDirector.GetService<IMonitorMetadataProvider>().GetMetadata();
            // The monitor client is matched by comparing the metadata computer name with NetBios
            // and by port. If nothing matches, monitorClient is null and the next line throws
            // NullReferenceException. A ClientId that is not GUID text throws FormatException.
            var monitorClient = engine.MonitorClientsComponent.Model.FirstOrDefault(m => m.NetBios == metadata.ComputerName && m.Port == metadata.Port);
            id.MonitorId = new Guid(monitorClient.ClientId);
            return id;
        }

        public override CalnoRix.Configuration.Services.IServiceClientFactory<IConfigurationServiceClient> GetConfigurationServiceClientFactory(ZalriVioSession session)
        {
            return new ConfigurationClientFactory();
        }

        protected override void EnableSoapExtensions()
        {
            // SOAP extensions are enabled only if the monitor was online at construction and RAM
            // data services are off.
            if (IsOnline && !Settings.IsRamDataServices)
            {
                base.EnableSoapExtensions();
            }
        }

        public override string GetLogonServer()
        {
            // Logon always targets the local machine.
            return "localhost";
        }

        public override void ResetLogonServer()
        {
            base.ResetLogonServer();
        }

        public override string GetLoggerUrl()
        {
            // No logger URL is supplied.
            return null;
        }

        public override bool IsUsingCloudServices()
        {
            // Cloud services are always reported as unused, whatever the settings.
            return false;
        }
    }
}
