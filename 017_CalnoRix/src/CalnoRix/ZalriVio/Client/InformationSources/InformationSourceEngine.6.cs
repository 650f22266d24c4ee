/*
 * Nested helper classes of InformationSourceEngine that hold captured state for connecting,
 * reconnecting and disconnecting extension connection records, and for matching records by name.
 * ConnectClosure.Route checks the runtime type of a connection record. It then either passes
 * Engine.ConnectToExtensionRecord a factory delegate that builds the matching channel state, or
 * calls the engine's Linux connect methods directly. The hypervisor and AWS factories reach the
 * engine through their ParentRouter. The disconnector and reconnector await
 * ConnectToExtensionSource, then lock connectedExtensions and remove the state only if it is still
 * the one registered under the record's guid.
 */
using ZalriVio.Common.Enums;
using ZalriVio.Configuration.Client;
using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Enums;
using ZalriVio.ServiceDiscovery.Common;
using log4net;
using Newtonsoft.Json;
using CalnoRix.Common.VersionControl.Remoting.Dto;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Update;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.Tasks.TestComputerExpectedExecutionResult;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.ZalriVio.MasterService.Factory;
using CalnoRix.ZalriVioInmemorydb.Dto;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class InformationSourceEngine : IInformationSourceEngine
    {
        private sealed partial class FrameworkInfoApplier
        {
            /// <summary>
            /// Framework values copied onto a machine record by ApplyFrameworkInfo; a service pack
            /// of zero means none was reported.
            /// </summary>
            internal int FrameworkTypeCode;
            internal int FrameworkReleaseNumber;
            internal short FrameworkServicePack;

            /// <summary>
            /// Always resets the deployment status to Unknown and overwrites type code and release
            /// number. The service pack is written only when nonzero, so with FrameworkServicePack
            /// = 0 the record keeps whatever FrameworkVersionSP it already had.
            /// </summary>
            internal void ApplyFrameworkInfo(cuComputerTreeItem machineRecord)
            {
                machineRecord.eDeploymentStatus = MachineDeploymentStatus.Unknown;
                machineRecord.FrameworkTypeCode = FrameworkTypeCode;
                machineRecord.FrameworkReleaseNumber = FrameworkReleaseNumber;

                // service pack number isn't always available
                if (FrameworkServicePack != 0)
                {
                    machineRecord.FrameworkVersionSP = FrameworkServicePack;
                }
            }
        }

        /// <summary>
        /// Predicate over records: the "sName" property is compared to SearchName ignoring case; a
        /// missing or non-string property becomes null through the as-cast and matches only a null
        /// SearchName.
        /// </summary>
        private sealed class NameMatchFilter
        {
            public string SearchName;

            internal bool MatchesName(paRecord record)
            {
                return string.Equals(record.GetPropertyValue("sName") as string, SearchName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Same case-insensitive "sName" comparison as NameMatchFilter, kept as a separate
        /// captured-state holder.
        /// </summary>
        private sealed class MachineGuidLookup
        {
            public string SearchName;

            internal bool MatchesServerName(paRecord record)
            {
                return string.Equals(record.GetPropertyValue("sName") as string, SearchName, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Captures the connection being routed and the owning engine; the channel factories read
        /// Engine back through their ParentRouter reference.
        /// </summary>
        private sealed class ConnectClosure
        {
            public IExtensionConnectionRecord Connection;
            public InformationSourceEngine Engine;

            /// <summary>
            /// Type checks run in a fixed order and the first match returns, so a record matching
            /// an earlier branch never reaches a later one; a record matching none is left
            /// unconnected.
            /// </summary>
            internal void Route()
            {
                if (Connection is paHypervisorConnection)
                {
                    HypervisorChannelFactory hypervisorFactory = new HypervisorChannelFactory();
                    hypervisorFactory.ParentRouter = this;
                    hypervisorFactory.Hypervisor = Connection as paHypervisorConnection;
                    // A clustered hypervisor gets no entry of its own: it is handed to the
                    // parent's channel state, looked up by the parent's oGuid under the same lock
                    // that guards every connectedExtensions access here. If the parent is not a
                    // paHypervisorConnection or is not connected, nothing happens.
                    if (hypervisorFactory.Hypervisor is ClusteredHypervisorConnection)
                    {
                        paHypervisorConnection parentConnection = hypervisorFactory.Hypervisor.Parent as paHypervisorConnection;
                        if (parentConnection != null)
                        {
                            lock (Engine.connectedExtensions)
                            {
                                ExtensionSourceChannelState parentState;
                                if (Engine.connectedExtensions.TryGetValue(parentConnection.oGuid, out parentState))
                                {
                                    ((HyperVClusterChannelState)parentState).ConnectToVolatileConnection((ClusteredHypervisorConnection)hypervisorFactory.Hypervisor);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-clustered hypervisors register through the shared path, with
                        // creation deferred to the factory delegate.
                        Engine.ConnectToExtensionRecord(Connection, hypervisorFactory.CreateHypervisorState);
                    }
                    return;
                }

                if (Connection is paXDSiteConnection)
                {
                    Engine.ConnectToExtensionRecord(Connection, CreateXenDesktopState);
                    return;
                }

                // The as-cast yields null for non-AWS connections, so they fall through to the
                // remaining checks.
                AwsChannelFactory awsFactory = new AwsChannelFactory();
                awsFactory.ParentRouter = this;
                awsFactory.AwsConnection = Connection as paAwsConnection;
                if (awsFactory.AwsConnection != null)
                {
                    // AwsConnectionType 0 selects the EC2 state and 1 the legacy workspace state;
                    // any other value returns without connecting.
                    if (awsFactory.AwsConnection.AwsConfiguration.AwsConnectionType == 0)
                    {
                        Engine.ConnectToExtensionRecord(Connection, awsFactory.CreateAwsEc2State);
                    }
                    else if (awsFactory.AwsConnection.AwsConfiguration.AwsConnectionType == 1)
                    {
                        Engine.ConnectToExtensionRecord(Connection, awsFactory.CreateAwsLegacyState);
                    }
                    return;
                }

                if (Connection is paNetScalerConnection)
                {
                    Engine.ConnectToExtensionRecord(Connection, CreateNetScalerState);
                    return;
                }

                if (Connection is paAzureConnection)
                {
                    Engine.ConnectToExtensionRecord(Connection, CreateAzureState);
                    return;
                }

                // Linux computer records and Linux DC connections bypass ConnectToExtensionRecord
                // and use dedicated engine methods instead.
                if (Connection is paLinuxComputerRecord)
                {
                    Engine.ConnectLinuxComputerByRecord(Connection);
                    return;
                }

                if (Connection is paLinuxDCConnection)
                {
                    Engine.ConnectLinuxDCComputers(Connection);
                }
            }

            /// <summary>
            /// Each factory casts Connection without checking, which holds because Route passes it
            /// only after the matching type check succeeded.
            /// </summary>
            internal ExtensionSourceChannelState CreateXenDesktopState()
            {
                return new XDSourceChannelState((paXDSiteConnection)Connection, Engine);
            }

            internal ExtensionSourceChannelState CreateNetScalerState()
            {
                return new NetScalerSourceChannelState((paNetScalerConnection)Connection, Engine);
            }

            internal ExtensionSourceChannelState CreateAzureState()
            {
                // The Azure state also receives the engine's catalog provider and organization
                // settings, unlike the XenDesktop and NetScaler states.
                return new AzureSourceChannelState((paAzureConnection)Connection, Engine, Engine.CuCatalogProvider, Engine.organizationSettings);
            }
        }

        /// <summary>
        /// Lets the hypervisor branch pass a parameterless delegate while the engine builds the
        /// concrete state from the captured connection.
        /// </summary>
        private sealed class HypervisorChannelFactory
        {
            public paHypervisorConnection Hypervisor;
            public ConnectClosure ParentRouter;

            internal ExtensionSourceChannelState CreateHypervisorState()
            {
                return ParentRouter.Engine.CreateHypervisorChannelState(Hypervisor);
            }
        }

        /// <summary>
        /// Both AWS factories pass the same captured connection; only the EC2 state also receives
        /// the catalog provider.
        /// </summary>
        private sealed class AwsChannelFactory
        {
            public paAwsConnection AwsConnection;
            public ConnectClosure ParentRouter;

            internal ExtensionSourceChannelState CreateAwsEc2State()
            {
                return new AwsEc2SourceChannelState(AwsConnection, ParentRouter.Engine, ParentRouter.Engine.CuCatalogProvider);
            }

            internal ExtensionSourceChannelState CreateAwsLegacyState()
            {
                return new global::FolderTreeSync.AwsWorkspaceSourceChannelState(AwsConnection, ParentRouter.Engine);
            }
        }

        /// <summary>
        /// Pairs a channel state with the record it was registered under, so cleanup can run after
        /// the async work completes.
        /// </summary>
        private sealed class ExtensionDisconnector
        {
            public InformationSourceEngine Engine;
            public ExtensionSourceChannelState ChannelState;
            public IExtensionConnectionRecord Record;

            /// <summary>
            /// Awaits the engine's ConnectToExtensionSource on the captured state; exceptions
            /// propagate to whoever observes the returned task.
            /// </summary>
            internal async Task DisconnectAsync()
            {
                await Engine.ConnectToExtensionSource(ChannelState);
            }

            /// <summary>
            /// Shaped as a task continuation. The reference check matters: if a newer state was
            /// registered under the same guid in the meantime, it stays, and only this exact
            /// instance is removed.
            /// </summary>
            internal void RemoveIfCurrent(Task task)
            {
                lock (Engine.connectedExtensions)
                {
                    ExtensionSourceChannelState currentState;
                    if (Engine.connectedExtensions.TryGetValue(Record.oGuid, out currentState))
                    {
                        if (ReferenceEquals(currentState, ChannelState))
                        {
                            Engine.connectedExtensions.Remove(Record.oGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same shape as ExtensionDisconnector: await the source call, then remove the entry only
        /// if it is still this instance.
        /// </summary>
        private sealed class ExtensionReconnector
        {
            public InformationSourceEngine Engine;
            public ExtensionSourceChannelState ChannelState;
            public IExtensionConnectionRecord Record;

            internal async Task ReconnectAsync()
            {
                await Engine.ConnectToExtensionSource(ChannelState);
            }

            /// <summary>
            /// Removal happens under the connectedExtensions lock, so it cannot interleave with
            /// Route's lookup of a parent state.
            /// </summary>
            internal void RemoveIfCurrent(Task task)
            {
                lock (Engine.connectedExtensions)
                {
                    ExtensionSourceChannelState currentState;
                    if (Engine.connectedExtensions.TryGetValue(Record.oGuid, out currentState))
                    {
                        if (ReferenceEquals(currentState, ChannelState))
                        {
                            Engine.connectedExtensions.Remove(Record.oGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Continuation that connects the captured record once a preceding task finishes.
        /// </summary>
        private sealed class ConnectAfterTaskContext
        {
            public InformationSourceEngine Engine;
            public IExtensionConnectionRecord Record;

            /// <summary>
            /// The previous task is not inspected, so Connect runs whether that task completed,
            /// faulted or was cancelled.
            /// </summary>
            internal void ConnectWhenDone(Task previousTask)
            {
                Engine.Connect(Record);
            }
        }

        private sealed class ConnectRecordContext
        {
            public IExtensionConnectionRecord Record;
            public InformationSourceEngine Engine;

            /// <summary>
            /// Like ConnectAfterTaskContext, this calls Engine.Connect for the record without
            /// regard to the preceding task's outcome.
            /// </summary>
            internal void ConnectWhenDone(Task previousTask)
            {
                Engine.Connect(Record);
            }
        }

        private sealed partial class AgentConnectContext
        {
            /// <summary>
            /// The machine record this context acts on, paired with the engine that owns it.
            /// </summary>
            public paMachineRecord Machine;
            public InformationSourceEngine Engine;
        }
    }
}
