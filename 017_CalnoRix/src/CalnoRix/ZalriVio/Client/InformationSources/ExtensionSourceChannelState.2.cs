/*
 * Connects an extension channel and runs it until the source finishes. It builds connection
 * settings and checks the agent version when the agent acts as a data collector. It then picks a
 * repository type and has the request create the information source. The source is attached to a
 * new source handler and set as the alternative source, and the channel is marked as waiting for a
 * snapshot before the source is opened and awaited. Once the open completes, any fault is passed
 * to LW and the close time is recorded.
 */
using ZalriVio.ConfigurationModels.ConnectionModels;
using ZalriVio.Configuration.Models;
using ZalriVio.Configuration.Models.Enums;
using ZalriVio.PowerShell.Common.Contracts;
using log4net;
using Google.Protobuf.WellKnownTypes;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Tree;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.ZalriVio.Client.Exceptions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.BranchInvolvement;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Rules;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Services.Rules;
using SocketWatchdogLib;
using CalnoRix.ZalriVio.Client.Monitoring;
using CalnoRix.Common.PS.Contract;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SecurityManagement;
using CalnoRix.ZalriVio.Client.Stats;
using CalnoRix.ZalriVio.Client.SyslogClients;
using CalnoRix.ZalriVio.Client.Throttling;
using CalnoRix.ZalriVio.Client.Updates;
using CalnoRix.ZalriVio.Client.WorkItems;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.Data;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors.BaseStrucrures;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Protos;
using CalnoRix.ZalriVioAppLoadTime.AppTracingCommon;
using CalnoRix.DataModels;
using static CalnoRix.Extentions;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ZalriVio.WebSocket;
using paCommon.Core.Models;
using paCommon.Core.Providers;
using paCommon.Core.StaticStoreProviders;
using BellaTra.ZalriVio.Common.LogManager.Hypervisors;
using ZalriVio.UserManagement.Protos;
using paCommon.Core.Connections;
using ZalriVio.ConfigurationModels.Server;
using paCommon.Core.Services.HostAuthentication;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// A base extension channel state logic, unrelated to specific extension type
    /// </summary>
    public abstract partial class ExtensionSourceChannelState : BackwardCompatibilitySupport
    {
        /// <summary>
        /// creates the information source of the extension, opens it and waits until it is done
        /// </summary>
        /// <param name="request"></param>
        public async Task Connect(ExtensionConnectionRequest request)
        {
            // Settings are built first because they are handed to the source factory below.
            VMConnectionSettings settings = CreateConnectionSettings();
            // Only agents acting as data collectors get a version check, and it always uses the
            // hypervisor extension type, whatever the request says.
            if (IsAgentAsDataCollector(request.AgentInfo))
            {
                ValidateAgentVersion(request.AgentVersion, ExtensionTypes.HypervisorExtension);
            }

            // -1 is kept when there is no connection, the connection is volatile, or it is a Linux
            // data collector connection; otherwise the enum's integer value is passed on.
            int repoType = -1;
            if (ExtensionConnection != null && !ExtensionConnection.IsVolatile && ExtensionConnection.RepoType != eItemType.LinuxDataCollectorConnection)
            {
                repoType = (int)ExtensionConnection.RepoType;
            }

            ExtensionConnection.ConnectionType = request.ConnectionType;
            var source = request.CreateExtensionInformationSource(settings, MW, repoType);
            // Only outbound connections increment the metric; inbound requests leave the counter
            // unchanged.
            if (ExtensionConnection != null && request.ConnectionType == ConnectionType.Outbound)
            {
                request.ConnectionProvider.MetricsLogger.IncrementOutboundExtensionConnections();
            }

            // A fresh handler is created on each Connect, and it and the alternative source are
            // attached before OpenAsync, so both are in place once the source starts running.
            SourceHandler = CreateSourceHandler();
            SourceHandler.SetupSource(this, source);
            SetAlternativeSource(source);
            // WaitingSnapshot holds until a snapshot handler moves the channel to Connected or to
            // a version-based state.
            SetStatus(ExtensionConnectionState.WaitingSnapshot, null, null);

            await source.OpenAsync();

            // A fault is read from the source instead of being caught, and it is logged without
            // rethrowing, so Connect still completes normally.
            if (source.IsFaulted)
            {
                LW(source.FaultException);
            }
            // Runs on both the faulted and the normal path, stamping local time once the source is
            // done.
            CloseTime = DateTime.Now;
        }
    }
}
