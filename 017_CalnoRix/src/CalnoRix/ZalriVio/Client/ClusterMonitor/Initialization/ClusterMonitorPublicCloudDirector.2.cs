/*
 * Sets up the cluster monitor for a public cloud. It builds session providers from the cluster
 * controller and a layer decorator. In Monitor context it stamps client identifiers with the local
 * monitor's id and, when one is set, its cluster site. Configuration services come straight from
 * the base director.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Configuration.Services;
using BelmeZo;
using CalnoRix.ZalriVio.Client.paElements;
using Calnorix.ZalriVio.Master.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Login;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Core.AuthenticationServices.Client;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public partial class ClusterMonitorPublicCloudDirector :
        MonitorPublicCloudDirector

    {

        public ClusterMonitorPublicCloudDirector(paConsoleEngine engine, IClusterController clusterController,
            ClusterLayerDecorator decorator) : base(engine)
        {
            
            // Neither argument is null-checked; both are used only when building session
            // providers.
            this.clusterController = clusterController;
            this.decorator = decorator;
        }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            // A new provider is built on each call, sharing the same decorator.
            return new ClusterMonitorPublicSessionProvider(engine, clusterController, decorator);
        }

        public override List<ServiceProviderDescriptor> GetConfigurationServices(ZalriVioSession session)
        {
            // Adds nothing to the base list of services.
            return base.GetConfigurationServices(session);
        }

        public override Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            log.Debug("CreateClientIdentifier");
            var identifier = base.CreateClientIdentifier(session);

            // Outside Monitor context, neither MonitorId nor SiteId is touched.
            if (paExecutionContext.CurrentContext == paContext.Monitor)
            {
                MonitorClientModel monitor = ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (monitor != null)
                {
                    identifier.MonitorId = Guid.Parse(monitor.ClientId);
                    // The site is only applied when a local monitor was found.
                    UpdateSiteOnIdentifier(identifier, monitor.ClusterSite);
                }

                log.Debug($"CreateClientIdentifier , monitorid{identifier.MonitorId}");
            }
            return identifier;
        }

        public override void UpdateSiteOnIdentifier(Identifier identifier, string siteId)
        {
            // A null or empty siteId leaves SiteId as it was; otherwise Guid.Parse throws on a
            // value that is not a GUID.
            if(!string.IsNullOrEmpty(siteId))
                identifier.SiteId = Guid.Parse(siteId);
        }
    }
}
