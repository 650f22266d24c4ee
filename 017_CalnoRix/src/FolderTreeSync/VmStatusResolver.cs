/*
 * Decides a VM's VMStatus in layers: a bit in the change counter, then the hypervisor machine's
 * pending-install state, then whether the computers data is loaded. Only then does it look at each
 * association for the agent, turn its link property into a key kind, and look up computers by each
 * key value. The per-key results are merged by precedence: BrokenAssociation ends the search at
 * once, NoOutboundConnection outranks NoInitialAgentConnection, and PendingInstall is what remains
 * when no key matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;

namespace FolderTreeSync
{
    internal static class VmStatusResolver
    {
        /// <summary>
        /// Tested as the lowest bit of changeCounter: 5 gives Managed, 4 does not.
        /// </summary>
        internal const int ManagedFlag = 1;
        private static readonly ILog Logger = LogManager.GetLogger("Cluster.Associations.Diagnostics.VMStatus");

        /// <summary>
        /// The checks run in order, and the first one that applies wins, so Managed beats every
        /// other status. The association scan runs only when the machine is pending install and the
        /// computers component is loaded.
        /// </summary>
        internal static VMStatus ResolveVmStatus(
            int changeCounter,
            IExtensionMachine hypervisorMachine,
            paRecord agentRecord,
            IEnumerable<ILocalAssociationIndex> associationsForAgent,
            IComputersComponent computersComponent,
            IAgentSettingsComponent agentSettingsComponent,
            DateTime utcNow)
        {
            if ((changeCounter & ManagedFlag) != 0)
                return VMStatus.Managed;

            if (!hypervisorMachine.IsPendingInstallStatus())
                return VMStatus.Unamanged;

            if (!computersComponent.IsLoaded)
                return VMStatus.PendingInstall;

            return GetStatus(agentRecord, associationsForAgent, computersComponent, agentSettingsComponent, utcNow);
        }

        private static VMStatus GetStatus(
            paRecord agentRecord,
            IEnumerable<ILocalAssociationIndex> associationsForAgent,
            IComputersComponent computersComponent,
            IAgentSettingsComponent agentSettingsComponent,
            DateTime utcNow)
        {
            // Stays PendingInstall when no association has a known kind or no key finds a
            // computer.
            VMStatus result = VMStatus.PendingInstall;

            foreach (var associationForAgent in associationsForAgent)
            {
                // An unknown link property skips the whole association, so its values are never
                // looked up.
                AssociationKeyKind identifierKind =
                    GetIdentifierKind(associationForAgent.GetLinkProperty("Computers"));

                if (identifierKind == AssociationKeyKind.Unknown)
                    continue;

                // One association can give several key values for the agent record; empty ones are
                // skipped.
                foreach (string lookupValue in associationForAgent.GetPropertyValue(agentRecord))
                {
                    if (string.IsNullOrEmpty(lookupValue))
                        continue;

                    VMStatus? matchedStatus = ResolveKeyStatus(
                        identifierKind,
                        lookupValue,
                        computersComponent,
                        agentSettingsComponent,
                        utcNow);

                    // The debug line is built only after a match and only when debug logging is
                    // on.
                    if (matchedStatus.HasValue && Logger.IsDebugEnabled)
                    {
                        string agentName = agentRecord["sName"] as string;
                        Logger.Debug($"event_name=AssociationKeyProbeMatched record_id={agentRecord.ID} table={agentRecord.EntityName} name={agentName} key_kind={identifierKind} key={lookupValue} resolved_status={matchedStatus}");
                    }

                    if (matchedStatus == VMStatus.BrokenAssociation)
                        return VMStatus.BrokenAssociation;

                    // NoOutboundConnection always replaces the current result.
                    // NoInitialAgentConnection replaces only PendingInstall, so a later
                    // NoInitialAgentConnection never downgrades an earlier NoOutboundConnection.
                    if (matchedStatus == VMStatus.NoOutboundConnection ||
                        (matchedStatus == VMStatus.NoInitialAgentConnection && result == VMStatus.PendingInstall))
                    {
                        result = matchedStatus.Value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// FQDN is looked up by computer name, and the address-like properties through associated
        /// computers. Any other value, null included, gives Unknown.
        /// </summary>
        private static AssociationKeyKind GetIdentifierKind(string linkProperty)
        {
            switch (linkProperty)
            {
                case "FQDN":
                    return AssociationKeyKind.HostName;
                case "AzureMachineID":
                case "EntraJoinedHostName":
                case "unitedAssosiationProperty":
                case "unitedAssosiationPropertyForConnectionServer":
                case "sPhysicalAddresses":
                    return AssociationKeyKind.Address;
                default:
                    return AssociationKeyKind.Unknown;
            }
        }

        private static VMStatus? ResolveKeyStatus(
            AssociationKeyKind identifierKind,
            string lookupValue,
            IComputersComponent computersComponent,
            IAgentSettingsComponent agentSettingsComponent,
            DateTime utcNow)
        {
            if (identifierKind == AssociationKeyKind.HostName)
                return ResolveKeyStatusByHostName(lookupValue, computersComponent, agentSettingsComponent, utcNow);

            // Null means no match, which leaves the caller's result as it is.
            if (!computersComponent.HasAssociatedComputer(lookupValue))
                return null;

            List<cuComputerTreeItem> associatedComputers = computersComponent.GetAssociatedComputers(lookupValue).ToList();

            // Every associated computer must be outbound online. An empty list, or a single
            // offline computer, gives BrokenAssociation.
            return associatedComputers.Count > 0 &&
                   associatedComputers.All(computer => ComputerIsOutboundOnline(computer, agentSettingsComponent, utcNow))
                ? VMStatus.NoOutboundConnection
                : VMStatus.BrokenAssociation;
        }

        private static VMStatus? ResolveKeyStatusByHostName(
            string hostName,
            IComputersComponent computersComponent,
            IAgentSettingsComponent agentSettingsComponent,
            DateTime utcNow)
        {
            cuComputerTreeItem computer = computersComponent.TryGetComputerByName(hostName);
            if (computer == null)
                return null;

            // A named computer with no attributes counts as not yet connected, not as broken.
            if (computer.ComputerAttributes == null)
                return VMStatus.NoInitialAgentConnection;

            return ComputerIsOutboundOnline(computer, agentSettingsComponent, utcNow)
                ? VMStatus.NoOutboundConnection
                : VMStatus.BrokenAssociation;
        }

        private static bool ComputerIsOutboundOnline(
            cuComputerTreeItem computer,
            IAgentSettingsComponent agentSettingsComponent,
            DateTime utcNow)
        {
            // All three conditions must hold. A null component or null AgentSettings gives false,
            // which callers report as BrokenAssociation.
            return agentSettingsComponent?.AgentSettings != null &&
                   computer.IsOutboundReadyComputer(agentSettingsComponent) &&
                   computer.IsOutboundLastSeenExpired(utcNow);
        }

        /// <summary>
        /// Local key kinds that pick the lookup path in ResolveKeyStatus.
        /// </summary>
        private enum AssociationKeyKind
        {
            Unknown = 0,
            HostName = 1,
            Address = 2
        }
    }
}
