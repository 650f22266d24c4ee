/*
 * Sets up the cluster monitor for a private cloud. It hands out session providers bound to the
 * cluster controller. When running in Monitor context, it puts the local monitor's id on each
 * client identifier that the base director creates.
 */
using System;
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
    public partial class ClusterMonitorPrivateCloudDirector : 
       MonitorPrivateCloudDirector

    {

        public ClusterMonitorPrivateCloudDirector(paConsoleEngine engine, IClusterController clusterController) : base(engine)
        {
            // Not null-checked; it is used only when a session provider is built.
            this.clusterController = clusterController;
        }

        public override IZalriVioSessionProvider GetSessionProvider()
        {
            // A new provider is built on each call.
            return new ClusterMonitorPrivateSessionProvider(engine, clusterController);
        }

        public override Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            log.Debug("CreateClientIdentifier");
            var identifier = base.CreateClientIdentifier(session);
            // Outside Monitor context, the base identifier is returned unchanged.
            if (paExecutionContext.CurrentContext == paContext.Monitor)
            {
                // If no local monitor is found, MonitorId keeps whatever the base set.
                MonitorClientModel monitor = ServiceMonitorInfo.FindLocalMonitor(engine.MonitorClientsComponent.Model);
                if (monitor != null)
                {
                    // Guid.Parse throws if ClientId is not a valid GUID string.
                    identifier.MonitorId = Guid.Parse(monitor.ClientId);
                }
                log.Debug($"CreateClientIdentifier , monitorid{identifier.MonitorId}");
            }

            return identifier;
        }
    }
}
