/*
 * Decides the VMStatus of a machine from an association mask, the machine's install state and the
 * loaded computers. A set bit 1 means Managed, a machine not pending install is Unamanged, and a
 * pending machine stays PendingInstall until computers are loaded. After that, each association
 * index whose "Computers" link property maps to a key kind is probed with each non-empty key value
 * of the record. BrokenAssociation ends the scan at once, NoOutboundConnection overrides other
 * findings, and NoInitialAgentConnection replaces only PendingInstall.
 */
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal static class VMsManagerStatus
    {
        internal const int ManagedFlag = 1;
        private static readonly ILog log = LogManager.GetLogger("Cluster.Associations.Diagnostics.VMStatus");
        internal static VMStatus Resolve(int associationMask, IExtensionMachine machine, paRecord record, IEnumerable<ILocalAssociationIndex> indexes, IComputersComponent computers, IAgentSettingsComponent agentSettings, DateTime now)
        {
            // Tests bit value 1 directly, the same value as ManagedFlag. Any other bits in the
            // mask do not affect the result.
            if ((associationMask & 1) != 0)
            {
                return VMStatus.Managed;
            }
            if (!machine.IsPendingInstallStatus())
            {
                return VMStatus.Unamanged;
            }
            if (!computers.IsLoaded)
            {
                return VMStatus.PendingInstall;
            }
            return ResolvePendingStatus(record, indexes, computers, agentSettings, now);
        }
        private static VMStatus ResolvePendingStatus(paRecord record, IEnumerable<ILocalAssociationIndex> indexes, IComputersComponent computers, IAgentSettingsComponent agentSettings, DateTime now)
        {
            VMStatus vMStatus = VMStatus.PendingInstall;
            foreach (ILocalAssociationIndex index in indexes)
            {
                KeyKind keyKind = GetKeyKind(index.GetLinkProperty("Computers"));
                if (keyKind == KeyKind.None)
                {
                    continue;
                }
                // The order of keys does not change the outcome. NoInitialAgentConnection then
                // NoOutboundConnection, or the reverse, both end as NoOutboundConnection, because
                // NoOutboundConnection always overwrites and NoInitialAgentConnection never
                // replaces it.
                foreach (string key in index.GetPropertyValue(record))
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        VMStatus? keyStatus = GetKeyStatus(keyKind, key, computers, agentSettings, now);
                        // The message is built only when debug logging is on, and only for keys
                        // that produced a status.
                        if (keyStatus.HasValue && log.IsDebugEnabled)
                        {
                            string text = record.KN("sName") as string;
                            log.Debug((object)string.Format("event_name=AssociationKeyProbeMatched record_id={0} table={1} name={2} key_kind={3} key={4} resolved_status={5}", record.ID, record.EntityName, text, keyKind, key, keyStatus));
                        }
                        if (keyStatus == VMStatus.BrokenAssociation)
                        {
                            return VMStatus.BrokenAssociation;
                        }
                        // A null keyStatus means the key matched no computer, and it leaves the
                        // running status unchanged.
                        if (keyStatus == VMStatus.NoOutboundConnection || (keyStatus == VMStatus.NoInitialAgentConnection && vMStatus == VMStatus.PendingInstall))
                        {
                            vMStatus = keyStatus.Value;
                        }
                    }
                }
            }
            return vMStatus;
        }
        private static KeyKind GetKeyKind(string linkProperty)
        {
            // Matching is exact and case-sensitive. A null or unknown property gives None, so that
            // index is skipped.
            switch (linkProperty)
            {
                case "FQDN":
                    return KeyKind.Name;
                case "sPhysicalAddresses":
                case "EntraJoinedHostName":
                case "unitedAssosiationProperty":
                case "unitedAssosiationPropertyForConnectionServer":
                case "AzureMachineID":
                    return KeyKind.AssociationKey;
                default:
                    return KeyKind.None;
            }
        }
        private static VMStatus? GetKeyStatus(KeyKind kind, string key, IComputersComponent computers, IAgentSettingsComponent agentSettings, DateTime now)
        {
            if (kind == KeyKind.Name)
            {
                cuComputerTreeItem computer = computers.TryGetComputerByName(key);
                if (computer == null)
                {
                    return null;
                }
                // A computer found by name but with no attributes is reported as
                // NoInitialAgentConnection before any outbound check.
                if (computer.ComputerAttributes == null)
                {
                    return VMStatus.NoInitialAgentConnection;
                }
                if (IsOutboundExpired(computer, agentSettings, now))
                {
                    return VMStatus.NoOutboundConnection;
                }
                return VMStatus.NoInitialAgentConnection;
            }
            if (!computers.HasAssociatedComputer(key))
            {
                return null;
            }
            List<cuComputerTreeItem> list = computers.GetAssociatedComputers(key).ToList();
            // The Count check is needed because All returns true on an empty list. With no
            // associated computers the result is NoInitialAgentConnection, not
            // NoOutboundConnection.
            if (list.Count > 0 && list.All((cuComputerTreeItem computer) => IsOutboundExpired(computer, agentSettings, now)))
            {
                return VMStatus.NoOutboundConnection;
            }
            return VMStatus.NoInitialAgentConnection;
        }
        private static bool IsOutboundExpired(cuComputerTreeItem computer, IAgentSettingsComponent agentSettings, DateTime now)
        {
            // Without agent settings, or for a computer that is not outbound-ready, nothing counts
            // as expired. In those cases GetKeyStatus can never return NoOutboundConnection.
            object obj = ((agentSettings != null) ? agentSettings.AgentSettings : null);
            if (obj != null && computer.IsOutboundReadyComputer(agentSettings))
            {
                return computer.IsOutboundLastSeenExpired(now);
            }
            return false;
        }
        private enum KeyKind
        {
            None = 0,
            Name = 1,
            AssociationKey = 2
        }
    }
}
