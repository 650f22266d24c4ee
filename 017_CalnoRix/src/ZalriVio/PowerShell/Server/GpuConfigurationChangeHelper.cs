/*
 * Applies caller-requested GPU data-collection settings to a hypervisor connection item in the
 * console's folder tree. Both public methods check the caller's permission, find the hypervisor by
 * GUID and then by name, clone its configuration and edit the clone. They then pass the original
 * and the clone to UpdateHv, which queues a synchronize step only if the two differ, submits the
 * batch and saves the private configuration. The host variant also requires the host to be listed
 * in the records database's Hosts table under that connection. The engine, dispatcher and records
 * database are taken once in the constructor and used by every call.
 */
using ZalriVio.Auditing.Library;
using ZalriVio.Common.Enums;
using ZalriVio.PowerShell.Common.Contract.GPUMonitoring;
using log4net;
using Microsoft.Win32;
using CalnoRix.Common;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.SerializableModels;
using CalnoRix.ZalriVio.Client.Common.Util.cuCommon;
using CalnoRix.ZalriVio.Client.ZalriVioObjects;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.PowerShellServer.ComponentsHelpers;
using CalnoRix.ZalriVio.Client.PowerShellServer.ConfigurationService.GPUMonitoring;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Security;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Net.Sockets;
using System.Security.Principal;
using System.Threading.Tasks;

namespace ZalriVio.PowerShell.Server
{
    public partial class GpuConfigurationChangeHelper : IGpuConfigurationService
    {
        private static readonly ILog log = LogManager.GetLogger("GpuConfigurationChangeHelper");

        /// <summary>
        /// Supplies the folder tree and configuration manager. The dispatcher and records database
        /// below are copied from it once, so if the engine later replaces them, this helper keeps
        /// using the old ones.
        /// </summary>
        private paConsoleEngine m_paConsoleEngine;
        private ITreeItemUpdateDispatcher m_dispatcher;
        private IRecordsDB m_recordsDB;

        public GpuConfigurationChangeHelper(paConsoleEngine paConsoleEngine)
        {
            m_paConsoleEngine = paConsoleEngine;
            m_dispatcher = m_paConsoleEngine.TreeItemUpdateDispatcher;
            m_recordsDB = m_paConsoleEngine.RecordsDB;
        }

        public async Task SetGpuMonitoringConfiguration(PrincipleContext user, GpuMonitoringRequest request)
        {

            // The permission check runs before any lookup, so a caller without permission gets
            // UnauthorizedAccessException rather than a not-found error.
            CheckPermissions(user);
            cuHypervisorConnectionItem hypervisor = GetHypervisor(request.Hypervisor);
            var batch = m_dispatcher.InitializeUpdate();
            // Edits go to a clone so that UpdateHv can compare it with the live item and apply the
            // difference through SynchronizeChanges.
            cuHypervisorConnectionItem copyOfHypervisor = GetCopyOfHv(hypervisor);
            copyOfHypervisor.GpuSettings.EnableGpuDataCollection = request.Enable;
            await UpdateHv(batch, hypervisor, copyOfHypervisor);
        }

        public async Task SetGpuHostMonitoringConfiguration(PrincipleContext user, GpuMonitoringHostRequest request)
        {

            CheckPermissions(user);
            cuHypervisorConnectionItem hypervisor = GetHypervisor(request.Hypervisor);

            // The hypervisor's ObjectGuid is used as the connection id when searching the Hosts
            // records.
            bool isHostExist = DoesHostExist(request.Host, hypervisor.ObjectGuid);
            if (!isHostExist)
            {
                throw new ArgumentException($"Host '{request.Host}' was not found in the monitor. Ensure the action is being performed on the monitor with the hypervisor connection.");
            }
            var batch = m_dispatcher.InitializeUpdate();

            cuHypervisorConnectionItem copyOfHypervisor = GetCopyOfHv(hypervisor);

            // An existing entry keyed by this host name has all five fields overwritten. Otherwise
            // a new entry is added. Either way, only the clone changes until UpdateHv runs.
            if (copyOfHypervisor.GpuSettings.GpuDataCollectionHosts.TryGetValue(request.Host, out var currentHostSettings))
            {
                currentHostSettings.HostName =  request.Host;
                currentHostSettings.SshCredentials = request.SSHCredentials;
                currentHostSettings.SshPort =  request.Port;
                currentHostSettings.Enable = request.Enable;
                currentHostSettings.IP = request.IP;
             
            }
            else
            {
                var hostSettings = new GpuHostSettings()
                {
                    HostName =  request.Host,
                    SshCredentials = request.SSHCredentials,
                    SshPort =  request.Port,
                    Enable = request.Enable,
                    IP = request.IP
                };

                copyOfHypervisor.GpuSettings.GpuDataCollectionHosts.Add(hostSettings);
            }


            await UpdateHv(batch, hypervisor,copyOfHypervisor);
        }

        /// <summary>
        /// Returns false for a blank host or connection id, a missing database or a missing Hosts
        /// table. Otherwise it scans every row, skipping rows that are not paRecord and rows whose
        /// connection id is empty. A match needs exact, case-sensitive equality of both the name
        /// and the string form of the GUID. Guid.ToString() gives lowercase hyphenated text, so an
        /// uppercase connectionId such as "A1B2…" never matches.
        /// </summary>
        private bool DoesHostExist(string host, string connectionId)
        {
            if (string.IsNullOrWhiteSpace(host) || m_recordsDB == null || string.IsNullOrWhiteSpace(connectionId))
            {
                return false;
            }

            var table = m_recordsDB.GetTableRecords("Hosts");
            if (table == null)
            {
                return false;
            }

            foreach (var row in table.Values)
            {
                var record = row as paRecord;
                if (record == null)
                {
                    continue;
                }

                var recordConnectionId = record.GetConnectionId();
                if (recordConnectionId == Guid.Empty)
                {
                    continue;
                }

                if (recordConnectionId.ToString() == connectionId)
                {
                    if (record.NameColumn == host)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tries the value as a GUID first. If that yields no connection item, it tries the value
        /// as a record name. If neither finds one, it throws ArgumentException, so callers never
        /// receive null.
        /// </summary>
        private cuHypervisorConnectionItem GetHypervisor(string hypervisor)
        {
            cuHypervisorConnectionItem connectionItem = GetTreeItemConnection(hypervisor);
            if (connectionItem == null)
            {
                connectionItem = GetTreeItemConnectionByFullName(hypervisor);
            }
            if (connectionItem == null)
            {
                throw new ArgumentException($"Hypervisor '{hypervisor}' not found.");
            }
            return connectionItem;
        }

        private cuHypervisorConnectionItem GetTreeItemConnectionByFullName(string name)
        {
            if (m_paConsoleEngine.FolderTree.TryFindRecordByName(name, out paRepositoryRecord connectionFolderRecord))
            {
                // The as cast turns a record whose configuration is not a hypervisor connection
                // into null, which GetHypervisor reports as not found.
                return connectionFolderRecord.TreeItemConfiguration as cuHypervisorConnectionItem;
            }
            return null;
        }

        private cuHypervisorConnectionItem GetTreeItemConnection(string id)
        {
            paRepositoryRecord record = m_paConsoleEngine.FolderTree.FindRecordByGuid(id);
            return record?.TreeItemConfiguration as cuHypervisorConnectionItem;
        }

        /// <summary>
        /// For null input it builds a new hypervisor item with a single local connect-via entry.
        /// Neither caller here can pass null, because GetHypervisor throws instead.
        /// </summary>
        private cuHypervisorConnectionItem GetCopyOfHv(cuHypervisorConnectionItem connectionItem)
        {
            if (connectionItem == null)
            {
                return new cuHypervisorConnectionItem()
                {
                    FolderType = HFolderType.Hypervisor,
                    ConnectVia = new KeyedConfigurationCollection<HypervisorConnectViaSettings>() { HypervisorConnectViaSettings.CreateLocal() }
                };
            }
            return ConfigManager.CloneElement(connectionItem);
        }

        private async Task UpdateHv(BatchFolderUpdate batch, cuHypervisorConnectionItem connectionItem, cuHypervisorConnectionItem copyConnectionItem)
        {
            // Queues the update only when the diff between clone and live item is non-empty. A
            // request that changes nothing leaves the batch without this item.
            if (!ConfigurationAdapter<cuHypervisorConnectionItem>.GetElementUpdates(copyConnectionItem, connectionItem).IsEmpty)
            {
                batch.UpdateItem(connectionItem, x => x.SynchronizeChanges(copyConnectionItem));
            }

            // The batch is submitted and the private configuration saved even when nothing was
            // queued.
            await m_dispatcher.SubmitChanges(batch, false, null, false);
            m_paConsoleEngine.ConfigurationManager.SavePrivateConfiguration();
        }

        /// <summary>
        /// Any exception from the validator is logged and replaced by UnauthorizedAccessException.
        /// The original exception is not attached as the inner exception, so its details appear
        /// only in the log.
        /// </summary>
        private void CheckPermissions(PrincipleContext user)
        {
            try
            {
                GPUMonitoringPermissionValidator.HasPermission(user);
            }
            catch (Exception e)
            {
                log.Error("Manage GPU monitoring - Check Permissions - Issue.", e);
                throw new UnauthorizedAccessException("User has not Manage Hypervisors permission");
            }
        }
    }
}
