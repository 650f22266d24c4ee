/*
 * Answers monitor-service requests: it reports computer, hypervisor and connectivity status,
 * returns an overall health snapshot, checks that stored credentials can write to an export
 * folder, sends SMTP test messages and clears buffered errors. It also finds shared credentials by
 * asking the known monitor services one by one, keeps the cached Active Directory connections in
 * step with a list of domain identities, and decides which keychain items and domain identities
 * belong to this site. Events with lock-free add and remove accessors let subscribers supply the
 * monitor status and learn when a monitor login starts. A delayed job rebuilds cachedStatusRow,
 * and Dispose cancels the token that the delay waits on. All of this shares consoleEngine,
 * monitorClients, errorsBuffer, siteId and cancellationSource.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Records.eDataCollectors;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Instructions.ExtensionInstructions;
using CalnoRix.ZalriVio.Instructions.ExtensionInstructions.Requests;
using CalnoRix.ZalriVio.LabTechWizard;
using CalnoRix.Core.CalnoRix.DataTypes.General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;
using CalnoRix.Collections;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Threading;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Client.LocalSMTP;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace CalnoRix.ZalriVio.Client.Login
{
    public partial class ServiceMonitorListener : IDisposable
    {
        /// <summary>
        /// Monitors are asked only when the configuration's shared credentials hold an entry whose
        /// Title equals keyChainId. Otherwise, or when no monitor returns credentials, the result
        /// is null.
        /// </summary>
        private MonitorKeyChainItem FindMonitorKeyChainItem(string keyChainId, bool isMonitorShared)
        {
            // if exists in configuration -> return the creds of the key
            SharedCredentialConfigElement credentialConfigElement = consoleEngine.PublicConfiguration.PublicConfig.SharedCredentials.SharedCredentials.Values.FirstOrDefault(x => x.Title == keyChainId);

            if (credentialConfigElement != null)
            {
                // The sort key is 0 for the monitor named in the config entry and 1 for the rest.
                // OrderBy is stable, so the others keep their order: monitors A, B, C with
                // MonitorId B are tried as B, A, C.
                IOrderedEnumerable<KeyValuePair<string, IBelmeZoService>> monitorServices = monitorClients.Model.GetMonitors().OrderBy(x => x.Key == credentialConfigElement.MonitorId ? 0 : 1);

                foreach (KeyValuePair<string, IBelmeZoService> item in monitorServices)
                {
                    // Each call goes to a remote service. The loop returns on the first non-null
                    // item, so later monitors are not contacted.
                    MonitorKeyChainItem keychainItem = RequestSharedCredentials(item.Value, keyChainId, isMonitorShared);
                    if (keychainItem != null) { return keychainItem; }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the response's Creds. It returns null when the service, the response or Creds is
        /// null. Exceptions from the remote call are not caught here and reach the caller of
        /// FindMonitorKeyChainItem.
        /// </summary>
        private MonitorKeyChainItem RequestSharedCredentials(IBelmeZoService monitorService, string keyChainId, bool isMonitorShared)
        {
            if (monitorService != null)
            {
                // wcf to get keychainitem by key
                var result = monitorService.GetSharedCredentials(new GetSharedCredentialsRequest { KeyChainId = keyChainId, IsMonitorShared = isMonitorShared });

                if (result != null)
                {
                    if (result.Creds != null)
                    {
                        return result.Creds;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans the cached AD connections in order and returns the first whose CredentialKey
        /// equals the item's Key. It returns null when the cache gives null or nothing matches. A
        /// null keyChainItem throws only once there is at least one connection to compare against.
        /// </summary>
        private DS.ADConnection FindADConnection(KeyChainItem keyChainItem)
        {
            DS.ADConnection[] connections = DS.Cache.dsCache.Domains.GetADConnections();

            if (connections == null)
            {
                return null;
            }

            foreach (DS.ADConnection item in connections)
            {
                if (item.CredentialKey == keyChainItem.Key)
                {
                    return item;
                }
            }

            return null;
        }


        /// <summary>
        /// Brings the cached domain connections in line with the incoming list. With incoming {k1,
        /// k2} and current {k1, k3}, it applies k1 and k2 and then removes k3. A null list changes
        /// nothing, but an empty list removes every current identity.
        /// </summary>
        private void SyncDomainConnections(Collection<MonitorDomainIdentity> domainIdentities)
        {
            if (domainIdentities == null)
            {
                return;
            }

            Dictionary<string, MonitorDomainIdentity> dictionary = new Dictionary<string, MonitorDomainIdentity>();

            foreach (MonitorDomainIdentity identity in domainIdentities)
            {
                // With duplicate KeyChainIds the last one is kept for the membership check, but
                // every entry is still applied.
                dictionary[identity.KeyChainId] = identity;
                ApplyDomainConnectionWithCredentials(identity);
            }

            // Removal runs after all applies, so an identity that is both current and incoming is
            // kept.
            foreach (MonitorDomainIdentity identity in this.GetDomainIdentities())
            {
                if (!dictionary.ContainsKey(identity.KeyChainId))
                {
                    RemoveDomainConnection(identity);
                }
            }
        }

        /// <summary>
        /// The connection is removed by its ComputerDomainFQDN, not by KeyChainId. Any failure,
        /// including a null identity, reaches the caller as a new Exception with the original as
        /// its inner exception.
        /// </summary>
        private void RemoveDomainConnection(MonitorDomainIdentity domainIdentity)
        {
            try
            {
                if (domainIdentity == null)
                {
                    throw new Exception("Emmpty AD connection.");
                }

                DS.Cache.dsCache.Domains.RemoveADConnection(domainIdentity.ComputerDomainFQDN);
            }
            catch (Exception e3)
            {
                throw new Exception("Error during add domain connection.", e3);
            }
        }

        #region WCF Service implementation
        /// <summary>
        /// Builds one entry for each machine record and each hypervisor connection among the
        /// organization records. Other record types are skipped. Since holds the local-time string,
        /// and DateTimeSince holds the same moment in UTC.
        /// </summary>
        public Collection<ComputerStatusInfo> GetComputerStatus()
        {
            try
            {
                Collection<ComputerStatusInfo> collection = new Collection<ComputerStatusInfo>();
                foreach (paRepositoryRecord item in consoleEngine.GetOrganizationRecords())
                {
                    if (item is paMachineRecord)
                    {
                        paMachineRecord machine = item as paMachineRecord;
                        collection.Add(new ComputerStatusInfo
                        {
                            ComputerFQDN = machine.sName,
                            State = machine.eState,
                            ComputerError = machine.sLastError,
                            Since = machine.LastTimeStateChnged.ToString(),
                            DateTimeSince = machine.LastTimeStateChnged.ToUniversalTime()
                        });
                    }
                    else if (item is paHypervisorConnection)
                    {
                        paHypervisorConnection connection = item as paHypervisorConnection;
                        // Hypervisor entries carry ExtensionConnectionState in place of State, and
                        // IsHypervisor is set so callers can tell the two kinds apart.
                        ComputerStatusInfo computerStatusInfo = new ComputerStatusInfo
                        {
                            ComputerFQDN = connection.sName,
                            ExtensionConnectionState = connection.State,
                            ComputerError = connection.ConnectionError,
                            Since = connection.LastTimeStateChnged.ToString(),
                            DateTimeSince = connection.LastTimeStateChnged.ToUniversalTime(),
                            IsHypervisor = true
                        };
                        computerStatusInfo.ExtensionInfo = new ExtensionInfo();
                        // HypervisorConfiguration must not be null. If it is, the exception is
                        // wrapped by the catch below and no collection is returned.
                        computerStatusInfo.ExtensionInfo.ExtensionTypes = connection.HypervisorConfiguration.eHypervisorType;
                        collection.Add(computerStatusInfo);
                    }
                }

                return collection;
            }
            catch (Exception e3)
            {
                throw new Exception("Error during get machines status.", e3);
            }
        }

        /// <summary>
        /// Always returns a response with a non-null, possibly empty StatusInfo collection. Entries
        /// are added only when a root folder exists.
        /// </summary>
        public ComputerStatusResponse GetConnectivityStatus()
        {
            ComputerStatusResponse computerStatusResponse = new ComputerStatusResponse();
            computerStatusResponse.StatusInfo = new Collection<ComputerStatusInfo>();
            paRepositoryRecord rootFolder = consoleEngine.FolderTree.RootFolder;

            if (rootFolder != null)
            {
                // The root's own exclusion flag is passed as the starting value: it is true only
                // when eExcludeFromMonitor is AutoConnectState.True.
                CollectConnectivityStatus(computerStatusResponse, rootFolder, rootFolder.eExcludeFromMonitor == AutoConnectState.True);
            }

            return computerStatusResponse;
        }

        /// <summary>
        /// With no cluster data source or no tree filter, every extension connection is allowed.
        /// Otherwise the filter decides whether the connection is assigned.
        /// </summary>
        private bool IsExtensionConnectionAllowed(InformationSources.IExtensionConnectionRecord connectionRecord)
        {
            ITreeFilter treeFilter = clusterDataSource?.GetTreeFilter();

            if (treeFilter == null)
            {
                return true;
            }

            return treeFilter.IsExtensionConnectionAssigned(connectionRecord);
        }

        /// <summary>
        /// Checks that the stored credentials can write to the export folder by writing a small
        /// file there and then deleting it. If the keychain item is not found, Validated stays
        /// false and the response is returned without an error.
        /// </summary>
        public ValidateScheduleExportParamsResponse ValidateScheduleExportParams(ValidateScheduleExportParamsRequest request)
        {
            var response = new ValidateScheduleExportParamsResponse();

            try
            {
                var scheduleExportParams = request.ScheduleExportParams;
                var keyChainId = scheduleExportParams.KeyChainId;
                var keyChainItem = KeyChainFactory.PrimaryChain.GetItem(keyChainId);

                if (keyChainItem != null)
                {
                    // The file name is appended with a backslash, so a Path of \\server\share
                    // becomes \\server\share\test.txt.
                    var filePath = scheduleExportParams.Path + @"\test.txt";
                    ImpersonationContext context = null;

                    try
                    {
                        context = new ImpersonationContext(keyChainItem.Creds);
                        // The writing and deleting run under the impersonated identity, so the
                        // check reflects that account's permissions and not the service's.
                        context.Impersonate();

                        using (var writer = libSecureStream.SecureStream.GetStreamWriter(filePath))
                        {
                            writer.WriteLine("Test permissions");
                            writer.Flush();
                            writer.Close();
                        }

                        // The test file is deleted so a successful check leaves nothing behind. If
                        // the delete fails, Validated stays false and the exception is wrapped
                        // below.
                        libSecureStream.SecureStream.DeleteFile(filePath);

                        response.Validated = true;
                    }
                    finally
                    {
                        // The null check covers the case where the ImpersonationContext
                        // constructor threw. Because this runs in finally, impersonation is undone
                        // after a write failure too.
                        if (context != null)
                        {
                            context.UndoImpersonation();
                        }
                    }
                }

                return response;
            }
            catch (Exception e3)
            {
                response.Description = e3.Message;
                throw new Exception("Error during Validate Schedule Export Params.", e3);
            }
        }

        /// <summary>
        /// Builds a health snapshot. Error and warning flags are narrowed to short, and
        /// MonitorStatus comes from whatever the GetMonitorStatus subscribers set.
        /// </summary>
        public MonitorBaseResponse CheckStatus()
        {
            MonitorBaseResponse monitorBaseResponse = new MonitorBaseResponse
            {
                MonitorErrorsInfo = errorsBuffer.GetMonitorErrorsInfo(),
                ErrorFlags = (short)consoleEngine.ErrorFlags,
                WarningFlags = (short)consoleEngine.WarningFlags,
                MonitorStatus = RaiseMonitorStatus()
            };

            // Inbound and Linux computers are counted together as agents.
            int num = consoleEngine.ConnectedInboundComputers + consoleEngine.ConnectedLinuxComputers;
            int connectedOutboundComputers = consoleEngine.ConnectedOutboundComputers;
            int connectedHypervisors = consoleEngine.ConnectedHypervisors;
            int connectedXDSites = consoleEngine.ConnectedXDSites;
            int connectedClouds = consoleEngine.ConnectedClouds;
            int connectedNetScalers = consoleEngine.ConnectedNetScalers;

            monitorBaseResponse.ConnectedAgents = num;
            monitorBaseResponse.ConnectedOutboundAgents = connectedOutboundComputers;
            monitorBaseResponse.ConnectedHypervisors = connectedHypervisors;
            monitorBaseResponse.ConnectedXDSites = connectedXDSites;
            monitorBaseResponse.ConnectedClouds = connectedClouds;
            monitorBaseResponse.ConnectedNetScalers = connectedNetScalers;
            // ConnectedResources is the sum of all six counts. For example, 3 inbound + 2 Linux =
            // 5 agents, plus 4 outbound, 1 hypervisor and 0 of the rest, gives 10.
            monitorBaseResponse.ConnectedResources = num + connectedOutboundComputers + connectedHypervisors + connectedXDSites + connectedClouds + connectedNetScalers;
            monitorBaseResponse.ConnectedToConfigurations = consoleEngine.ConfigurationManager.ConnectionStatus == CalnoRix.Configuration.Communicaton.ConfigurationConnectionStatus.Connected;
            monitorBaseResponse.MonitorVersion = CalnoRix.ZalriVio.Utils.Version.ToString();
            monitorBaseResponse.UploaderSummary = consoleEngine.HRReportingFactory.UploaderSummary;
            return monitorBaseResponse;
        }

        #region GetMonitorStatus
        /// <summary>
        /// Subscribers write their answer into one shared args object. With several handlers each
        /// runs in turn, and the last value written wins. With none, the result is the default of
        /// monitorStatus.
        /// </summary>
        private eMonitorStatus RaiseMonitorStatus()
        {
            MonitorStatusEventArgs monitorStatusEventArgs = new MonitorStatusEventArgs();

            if (monitorStatusChanged != null)
            {
                monitorStatusChanged(this, monitorStatusEventArgs);
            }

            return monitorStatusEventArgs.monitorStatus;
        }

        /// <summary>
        /// A lock-free add: it combines the handler with a snapshot of the field and swaps the
        /// result in only if the field still holds that snapshot. If another thread changed it in
        /// the meantime, the loop retries with the new value, so no concurrent subscription is
        /// lost.
        /// </summary>
        public event EventHandler<MonitorStatusEventArgs> GetMonitorStatus
        {
            add
            {
                EventHandler<MonitorStatusEventArgs> val = this.monitorStatusChanged;
                EventHandler<MonitorStatusEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<MonitorStatusEventArgs> val3 = (EventHandler<MonitorStatusEventArgs>)(object)Delegate.Combine((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.monitorStatusChanged, val3, val2);
                }
                while ((object)val != val2);
            }
            // Works the same way with Delegate.Remove. Removing a handler that was never added
            // leaves the list unchanged.
            remove
            {
                EventHandler<MonitorStatusEventArgs> val = this.monitorStatusChanged;
                EventHandler<MonitorStatusEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<MonitorStatusEventArgs> val3 = (EventHandler<MonitorStatusEventArgs>)(object)Delegate.Remove((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.monitorStatusChanged, val3, val2);
                }
                while ((object)val != val2);
            }
        }
        #endregion

        #region StartMonitorLogin
        /// <summary>
        /// Tells subscribers which user asked for the login and whether it only tests availability.
        /// With no subscribers it does nothing.
        /// </summary>
        private void RaiseStartMonitorLogin(Guid requestUserId, bool testAvailability)
        {
            if (monitorLoginStarted != null)
            {
                monitorLoginStarted(this, new StartMonitorLoginEventArgs
                {
                    gRequestUserID = requestUserId,
                    bTestAvailability = testAvailability
                });
            }
        }

        /// <summary>
        /// The accessors use the same compare-and-swap retry loop over monitorLoginStarted.
        /// </summary>
        public event EventHandler<StartMonitorLoginEventArgs> StartMonitorLogin
        {
            add
            {
                EventHandler<StartMonitorLoginEventArgs> val = this.monitorLoginStarted;
                EventHandler<StartMonitorLoginEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<StartMonitorLoginEventArgs> val3 = (EventHandler<StartMonitorLoginEventArgs>)(object)Delegate.Combine((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.monitorLoginStarted, val3, val2);
                }
                while ((object)val != val2);
            }
            remove
            {
                EventHandler<StartMonitorLoginEventArgs> val = this.monitorLoginStarted;
                EventHandler<StartMonitorLoginEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<StartMonitorLoginEventArgs> val3 = (EventHandler<StartMonitorLoginEventArgs>)(object)Delegate.Remove((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.monitorLoginStarted, val3, val2);
                }
                while ((object)val != val2);
            }
        }
        #endregion

        #region OnGetSharedCredentialsEvent
        /// <summary>
        /// The accessors use the same compare-and-swap retry loop over sharedCredentialsAccessed.
        /// </summary>
        public event EventHandler<GetSharedCredentialsTimeEventArgs> GetSharedCredentialsEvent
        {
            add
            {
                EventHandler<GetSharedCredentialsTimeEventArgs> val = this.sharedCredentialsAccessed;
                EventHandler<GetSharedCredentialsTimeEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<GetSharedCredentialsTimeEventArgs> val3 = (EventHandler<GetSharedCredentialsTimeEventArgs>)(object)Delegate.Combine((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.sharedCredentialsAccessed, val3, val2);
                }
                while ((object)val != val2);
            }
            remove
            {
                EventHandler<GetSharedCredentialsTimeEventArgs> val = this.sharedCredentialsAccessed;
                EventHandler<GetSharedCredentialsTimeEventArgs> val2;
                do
                {
                    val2 = val;
                    EventHandler<GetSharedCredentialsTimeEventArgs> val3 = (EventHandler<GetSharedCredentialsTimeEventArgs>)(object)Delegate.Remove((Delegate)val2, (Delegate)value);
                    val = Interlocked.CompareExchange(ref this.sharedCredentialsAccessed, val3, val2);
                }
                while ((object)val != val2);
            }
        }
        #endregion

        /// <summary>
        /// Removes each id from the error buffer in order. A null list, or any failure, ends the
        /// loop with a wrapped exception, and removals already done stay done.
        /// </summary>
        public void CleanErrors(List<Guid> errorsToRemove)
        {
            try
            {
                foreach (Guid item in errorsToRemove)
                {
                    errorsBuffer.RemoveByID(item);
                }
            }
            catch (Exception e3)
            {
                throw new Exception("Error during clean errors.", e3);
            }
        }

        /// <summary>
        /// Returns MonitorVersion, a different member from the Version that CheckStatus reports.
        /// Failures are wrapped.
        /// </summary>
        public string GetVersionInfo()
        {
            try
            {
                return CalnoRix.ZalriVio.Utils.MonitorVersion.ToString();
            }
            catch (Exception e3)
            {
                throw new Exception("Error during get version information.", e3);
            }
        }

        /// <summary>
        /// Sends a test message to request.SendTo through the local SMTP provider, using the server
        /// settings in the request.
        /// </summary>
        public TestSMTPServerResponse TestSMTPServer(TestSMTPServerRequest request)
        {
            try
            {
                ILocalSMTPProvider localSMTPProvider = LocalSMTPManager.LocalSMTPProvider;
                bool passedTest = false;
                string errorMessage = null;
                // With no provider, the response has PassedTest false and a null ErrorMessage, and
                // no exception is thrown.
                if (localSMTPProvider != null)
                {
                    // A failed send comes back through the return value and errorMessage, not as
                    // an exception, and both are passed on in the response.
                    passedTest = localSMTPProvider.SendTestMessage(new LocalSMTPMessageInfo(request.SendTo, string.Empty, string.Format("This is a test message from ZalriVio Monitor service via SMTP server '{0}'", request.oSMTPServer.ServerName), "Test Message"), request.oSMTPServer, out errorMessage);
                }

                return new TestSMTPServerResponse
                {
                    PassedTest = passedTest,
                    ErrorMessage = errorMessage
                };
            }
            catch (Exception e3)
            {
                throw new Exception("Error during Test SMTP Server.", e3);
            }
        }
        #endregion

        /// <summary>
        /// Cancels the token that the harvest delay waits on, so a pending delay ends early. With
        /// no source nothing happens.
        /// </summary>
        public void Dispose()
        {
            cancellationSource?.Cancel();
        }

        #region Jobs

        /// <summary>
        /// cachedStatusRow is replaced only when the build succeeds. On failure the previous row
        /// stays and the error is logged, not thrown to the caller.
        /// </summary>
        private void HarvestMonitorStatusRow()
        {
            try
            {
                cachedStatusRow = BuildMonitorStatusRow();
            }
            catch (Exception e3)
            {
                errorLog.Error("Task harvest monitor status row exception:{0}", e3);
            }
        }

        private void ScheduleNextHarvest(Task previousTask)
        {
            // Waits HarvestDelayMs, or less if the token is cancelled, and then runs
            // OnHarvestDelayElapsed. The previousTask parameter gives this method the shape
            // ContinueWith expects.
            Task task = Task.Delay(HarvestDelayMs, cancellationSource.Token).ContinueWith(OnHarvestDelayElapsed);
        }

        private void OnHarvestDelayElapsed(Task delayTask)
        {
            // The delay task's status is not examined here before the next harvest is started.
            StartHarvestTask();
        }

        #endregion

        #region custom in scope
        /// <summary>
        /// An item is in scope when SiteMap accepts its site for this console, given whether it
        /// runs as a monitor, and the item is not tied to a deleted site.
        /// </summary>
        private bool IsKeyChainItemInScope(MonitorKeyChainItem keyChainItem)
        {
            if (SiteMap.IsInScope(keyChainItem.SiteId, consoleEngine.IsMonitor))
            {
                return !keyChainItem.IsAssociatedWithDeletedSite;
            }

            return false;
        }
        #endregion

        #region custom on KeyChainItems GetSharedCredentialItems

        /// <summary>
        /// Returns one string per item from ToString, in the same order. An empty sequence gives an
        /// empty array, and a null sequence makes LINQ throw.
        /// </summary>
        internal static string[] GetKeyChainIds(IEnumerable<MonitorKeyChainItem> keyChainItems)
        {
            return (from item in keyChainItems select item.ToString()).ToArray();
        }
        #endregion

        #region Active Directory Domain
        /// <summary>
        /// The answer is whatever TryApplyDomainConnection returns, so anything that call does to
        /// the connection happens as part of this check.
        /// </summary>
        private bool IsDomainInScope(MonitorDomainIdentity domainIdentity)
        {
            return TryApplyDomainConnection(domainIdentity);
        }

        /// <summary>
        /// Passes straight through, so it has the same error wrapping as RemoveDomainConnection.
        /// </summary>
        private void RemoveDomainIdentity(MonitorDomainIdentity domainIdentity)
        {
            RemoveDomainConnection(domainIdentity);
        }
        #endregion

        private bool IsKeyChainItemForSite(MonitorKeyChainItem keyChainItem)
        {
            // Site ids match ignoring case, and a null on either side also counts as a match. So
            // item SiteA matches this site sitea, a null item site matches any site, and SiteA
            // against SiteB does not match.
            bool isSharedMonitor = string.Equals(keyChainItem.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase) || keyChainItem.SiteId == null || siteId == null;
            if (isSharedMonitor)
            {
                // Even with a matching site, an item tied to a deleted site is rejected.
                return !keyChainItem.IsAssociatedWithDeletedSite;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Applies the same site rule to a domain identity: equal ids ignoring case, or a null on
        /// either side, and not tied to a deleted site.
        /// </summary>
        private bool IsDomainIdentityForSite(MonitorDomainIdentity domainIdentity)
        {
            bool isSharedMonitor = string.Equals(domainIdentity.SiteId, siteId, StringComparison.InvariantCultureIgnoreCase) || domainIdentity.SiteId == null || siteId == null;
            if (isSharedMonitor)
            {
                return !domainIdentity.IsAssociatedWithDeletedSite;
            }
            else
            {
                return false;
            }
        }
    }
}
