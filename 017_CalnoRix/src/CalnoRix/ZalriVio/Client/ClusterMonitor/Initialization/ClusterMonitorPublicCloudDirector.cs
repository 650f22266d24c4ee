/*
 * Adapts the public-cloud monitor director to the cluster monitor. Session providers get the
 * cluster controller and the ClusterLayerDecorator passed to the constructor. In the ClusterLogger
 * context, CreateClientIdentifier stamps the identifier with the local monitor's id and its
 * cluster site, and UpdateSiteOnIdentifier handles the site parse. Configuration services come
 * from the base director unchanged.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterAgent.OutOfProc;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using Calnorix.ZalriVio.Master.Client;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Initialization
{
    public class ClusterMonitorPublicCloudDirector : BelmeZo.MonitorPublicCloudDirector
    {
        protected IClusterController clusterController;
        protected ClusterLayerDecorator decorator;

        public ClusterMonitorPublicCloudDirector(paConsoleEngine engine, IClusterController clusterController, ClusterLayerDecorator decorator) :
            base(engine)
        {
            this.clusterController = clusterController;
            this.decorator = decorator;
        }

        public override CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider()
        {
            return new ClusterMonitorPublicSessionProvider(engine, clusterController, decorator);
        }
           
        /// <summary>
        /// Adds nothing to the base result; it only delegates.
        /// </summary>
        public override List<ServiceProviderDescriptor> GetConfigurationServices(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            return base.GetConfigurationServices(session);
        }

        public override Identifier CreateClientIdentifier(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            CloudDirector.log.Debug("CreateClientIdentifier");
            // MonitorId and SiteId are both set only in the ClusterLogger context and only when a
            // local monitor exists; otherwise the base identifier is returned as built. A ClientId
            // that is not a GUID makes Guid.Parse throw.
            Identifier Idt = base.CreateClientIdentifier(session);
            if (CalnoRix.ZalriVio.paExecutionContext.CurrentContext == CalnoRix.ZalriVio.paContext.ClusterLogger)
            {
                var monitorConfig = CalnoRix.ZalriVio.Client.Login.ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (monitorConfig != null)
                {
                    Idt.MonitorId = Guid.Parse(monitorConfig.ClientId);
                    UpdateSiteOnIdentifier(Idt, monitorConfig.ClusterSite);
                }
                CloudDirector.log.Debug($"CreateClientIdentifier , monitorid{Idt.MonitorId}");
            }
            return Idt;           
        }

        /// <summary>
        /// A null or empty siteId leaves SiteId at its previous value; a non-empty one must be a
        /// GUID string or Guid.Parse throws FormatException.
        /// </summary>
        public override void UpdateSiteOnIdentifier(Identifier identifier, string siteId)
        {
            if (!string.IsNullOrEmpty(siteId))
            {
                identifier.SiteId = Guid.Parse(siteId);
            }
        }
    }
}
