/*
 * Keeps a loaded configuration instance in step with a configuration service and raises events for
 * whatever changes. InstanceConfigurationChanged swaps in a service client and refreshes the
 * connection status. CheckOfflineMode runs SyncConfiguration, which asks the service for the
 * pending-updates status and then either hands it to PostPendingUpdates or only pushes the
 * controllers' asynchronous changes. PostPendingUpdates branches on the server's follow-up method:
 * it checks in local changes, rebuilds the local instance from a server copy, upgrades, or
 * recovers from offline work. Rebuilds turn map differences into element update and
 * unique-conflict events through OnConfigurationUpdated. PublishOnCreate picks the revision for a
 * first publish and completes it on the server side.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Internal.COMInterop.Implementation;
using CalnoRix.Internal.COMInterop.Implementation.Configuration;
using CalnoRix.CalnoRixMessages.Configurable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Linq;
using System.Reflection;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// This class serves as a RuntimeConfiguration object, with a designated controller in order to manage all related functionality accordingly.
    /// </summary>
    public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
    {
        /// <summary>
        /// Conigures fresh instance to be used in this controller
        /// </summary>
        private void InstanceConfigurationChanged()
        {
            // Any exception is logged as an error and not passed to the caller, so a failure after
            // the client assignment leaves the new client in place without a status update.
            try
            {
                // While cac236ecca922ad3356d639f3ff924b09 is false the method returns without
                // touching the client or the connection status.
                if (!cac236ecca922ad3356d639f3ff924b09)
                {
                    return;
                }

                var client = InstanceDescriptor.ConfigurationServiceClient;
                // When the descriptor has no service client, an OfflineConfigurationService is
                // used, so the assignment below never stores null from this method.
                if (client == null)
                {
                    client = new OfflineConfigurationService();
                }

                c9d8d8cc25dacf02084b6a087c380f399 = client;

                // The status is read before UpdateConnectionStatus runs, because the reset replaces
                // it; only an instance that was disconnected before the switch takes its
                // shared-storage controllers out of offline mode.
                var toReset = ConnectionStatus == ConfigurationConnectionStatus.Disconnected;

                UpdateConnectionStatus();

                if (toReset)
                {
                    // Only a shared-storage adapter resets its controllers; for each controller in
                    // cfcab4f830f2bae1282bf7e4ae9751509, ExitOfflineMode is called first and
                    // CommitAsync right after it.
                    if (IsSharedStorage)
                    {
                        foreach (var mController in cfcab4f830f2bae1282bf7e4ae9751509)
                        {
                            mController.ExitOfflineMode();
                            mController.CommitAsync();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occurred while changing configuration service provider.", ex);
            }
        }

        private void CheckOfflineMode()
        {
            // Syncing happens only when cac236ecca922ad3356d639f3ff924b09 is true and
            // c077589997df0ea8d248d1c4bc8b278d0 is false; in every other case the call does
            // nothing.
            if (cac236ecca922ad3356d639f3ff924b09 && !c077589997df0ea8d248d1c4bc8b278d0)
            {
                SyncConfiguration();
            }
        }

        /// <summary>
        /// Checks whether given connection is valid according to this instance object
        /// </summary>
        /// <param name="givenConnection">Connection to validate</param>
        /// <param name="err">Connection failure report (in case of failure).</param>
        public bool CheckConnection(IConfigurationService givenConnection, string DBName, string instanceName, out string err, out string FailedMethod,
            out DateTime InvocationTime, out DateTime FailureTime)
        {
            // All out values are set before the try, so every exit assigns them; FailureTime stays
            // DateTime.MinValue on success and gets the catch time on failure.
            err = string.Empty;
            FailedMethod = null;
            InvocationTime = DateTime.UtcNow;
            FailureTime = DateTime.MinValue;

            try
            {
                // Frame 1 is the caller of CheckConnection, so FailedMethod names the method that
                // asked for the check, and it is set before the request so a failure still reports
                // it.
                var st = new StackFrame(1);
                FailedMethod = st.GetMethod().Name;

                // The request reuses this adapter's version descriptor but overrides DBName and
                // InstanceName with the caller's values, so any database and instance pair can be
                // probed.
                var descriptor = ToVersionDescriptor();
                descriptor.DBName = DBName;
                descriptor.InstanceName = instanceName;
                var request = new ConfigurationRequest(descriptor);
                // The check passes only if GetPendingUpdatesStatus returns and ValidateResponse
                // does not throw; any exception from either becomes a false result.
                var svrResponse = givenConnection.GetPendingUpdatesStatus(request);
                ValidateResponse(svrResponse);

                return true;
            }
            catch (Exception ex)
            {
                FailureTime = DateTime.UtcNow;
                var availabilityReason = string.Empty;
                // A ServiceUnavailableException adds its Reason to the text; for a message
                // "Service down" and a Reason value R, err becomes "Service down Availability
                // reason - R", while other exceptions give the bare message.
                if (ex is ServiceUnavailableException)
                {
                    availabilityReason = string.Format(" Availability reason - {0}", ((ServiceUnavailableException)ex).Reason.ToString());
                }

                err = string.Format("{0}{1}", ex.Message, availabilityReason);
                return false;
            }
        }

        private void SyncConfiguration()
        {
            // The application's locked local changes are gathered before SyncRoot is taken and are
            // then passed into the status check below.
            var appLocalChanges = cf0c798e1712703437cb267294103ac20.GetLockedElements();

            try
            {
                // SyncRoot keeps the status request, the posting of updates and the interval
                // change as one sequence; the not-loaded exception thrown inside is caught below
                // and only logged as a warning.
                lock (SyncRoot)
                {
                    if (!cac236ecca922ad3356d639f3ff924b09)
                    {
                        throw new InvalidOperationException("Configuration in not loaded.");
                    }

                    var versionDescriptor = ToVersionDescriptor();

                    var response = GetPendingUpdatesStatus(versionDescriptor, true, null, false, true);

                    // Updates are posted when the server reports a follow-up operation or model
                    // follow-up action, or when locked local changes exist; otherwise only the
                    // controllers' asynchronous changes are sent.
                    if (response.HasFollowUpOperation || response.HasModelsFollowUpAction() || !appLocalChanges.IsEmpty)
                    {
                        PostPendingUpdates(response, appLocalChanges, versionDescriptor);
                    }
                    else
                    {
                        EvaluateUpdatesRequests();
                    }

                    // Interval is multiplied by 1000 before it is stored in SyncLoopInterval; for
                    // example 5 gives 5000 unless ce81fbce74304c8ecaf3795ae9d6d6132 already equals
                    // 5000, and any value of 3 or less is ignored.
                    if (response.HasNextInterval && response.Interval > 3 && (response.Interval * 1000) != ce81fbce74304c8ecaf3795ae9d6d6132)
                    {
                        SyncLoopInterval = 1000 * response.Interval;
                    }
                }
            }
            catch (Exception ex)
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("An error occurred while synching configuration.", ex);
            }
        }

        private void EvaluateUpdatesRequests()
        {
            // Only controllers that are not impersonating, that either use no shared storage or
            // notify changes, and that have asynchronous changes are taken; ToDictionary keys by
            // ModelName and throws on a duplicate name before the try below is reached.
            var updateRequests = cfcab4f830f2bae1282bf7e4ae9751509.Where(c => (!c.IsSharedStorage || c.NotifyChanges) && c.Impersonate == false).Where(c => c.HasAsyncChanges()).Select(c => c.GetAsyncChanges()).ToDictionary(c => c.ModelName);

            if (updateRequests.Count > 0)
            {
                try
                {
                    // All requests go to the server in one ApplyChangesDirectionally call; if it
                    // throws, each request is failed on its own model with that exception, and the
                    // exception is not rethrown.
                    ApplyChangesDirectionally(null, updateRequests, null);
                }
                catch (Exception ex)
                {
                    foreach (var request in updateRequests)
                    {
                        FindModel(request.Key).FailPendingChanges(request.Value, null, ex);
                    }
                }
            }
        }

        private void PostPendingUpdates(PendingUpdatesStatus response, ApplicationPendingChangesInfo appCachedChanges, ConfigurationVersionDescriptor versionDescriptor)
        {
            // Null arguments are replaced by an empty change set and a freshly built descriptor,
            // so the branches below can use both without checks.
            if (appCachedChanges == null)
            {
                appCachedChanges = new ApplicationPendingChangesInfo();
            }

            if (versionDescriptor == null)
            {
                versionDescriptor = ToVersionDescriptor();
            }

            ConfigurationLatestVersionResponse serverResult = null;

            // The branch follows the server's follow-up method; a value with no case skips
            // straight to SyncModels at the end.
            switch (response.FollowUpMethod)
            {
                case SyncMethod.WaitForLatestVersion:
                    // WaitForLatestVersion only switches the adapter to offline mode; no changes
                    // are sent or pulled.
                    SwitchToOfflineMode(true);
                    break;
                case SyncMethod.None:
                    // With SyncMethod.None, local changes are checked in only when there are any,
                    // then the controllers' asynchronous changes are pushed.
                    if (!appCachedChanges.IsEmpty)
                    {
                        //Checking in the application instance
                        CheckInReport stubReport = AcceptConfigurationCheckIn(appCachedChanges);
                    }

                    EvaluateUpdatesRequests();

                    break;
                case SyncMethod.Sync:
                    Verbose("Pulling configuration updates.");

                    // With SyncMethod.Sync, local changes are checked in and the rebuild from the
                    // server is skipped; only when there are none is the local instance rebuilt
                    // from the server's updates.
                    if (!appCachedChanges.IsEmpty) //Send changes to the server.
                    {
                        CheckInReport stubReport = AcceptConfigurationCheckIn(appCachedChanges);
                    }
                    else
                    {
                        // Reconstruct application configuration based on the updated server configuration in order to reflect any external changes applied.
                        var isAppNull = InstanceNull(versionDescriptor);
                        // The synchronization events are built from the external updates before
                        // CreateLocalInstance applies them, and conflicts are scanned on Map only
                        // after the rebuild.
                        ConfigurationUpdate externalUpdates = GetPendingUpdates(versionDescriptor, null, false);
                        FillCreateEventArgs(versionDescriptor, externalUpdates, isAppNull);
                        var syncUpdateEvents = GetSynchronizationEvents(externalUpdates.ElementUpdates);
                        cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("External updates count: {0}, Synchronization events: {1}", externalUpdates.ElementUpdates.Count, syncUpdateEvents.Count);
                        CreateLocalInstance(externalUpdates);

                        // Adding conflict resolutions to custom events.
                        var args = new ConfigurationUpdateEventsArgs();
                        args.Fill(syncUpdateEvents);

                        var conflicts = Map.ScanForConflicts(externalUpdates.ElementUpdates);
                        // syncUpdateEvents is reused for the conflict events here, after args.Fill
                        // has already taken the synchronization events.
                        syncUpdateEvents = GetUniqueConflictEvents(conflicts);

                        args.SetUnqiueConflictUpdateRequests(syncUpdateEvents);
                        OnConfigurationUpdated(args);
                    }

                    EvaluateUpdatesRequests();

                    // ProcessRevisionChange receives the revision held in the descriptor taken
                    // before this sync, not one read after the update.
                    ProcessRevisionChange(response, versionDescriptor.Revision);
                    break;
                case SyncMethod.LatestVersion:
                    //Received instance configuration for the upgrade process.
                    UpgradeToLastestVersion(response, versionDescriptor);
                    ProcessRevisionChange(response, versionDescriptor.Revision);
                    break;
                case SyncMethod.OfflineSync:
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("Recovering from offline changes.");

                    // The server's latest copy is compared with the local map; events are raised
                    // for external changes, then the computed changes are checked in.
                    serverResult = GetLatestVersion(versionDescriptor, (ConfigurationBaseObject)null);
                    try
                    {
                        ApplicationPendingChangesInfo cachedChanges = DifferentiateLocalChanges(serverResult.ConfigurationObject);
                        ElementsUpdateCollection externalChanges = cachedChanges.ExternalUpdates;
                        if (externalChanges.Count > 0)
                        {
                            // Adding conflict resolutions to custom events.
                            var args = new ConfigurationUpdateEventsArgs();
                            var externalUpdateEvents = GetSynchronizationEvents(cachedChanges.ExternalUpdates);
                            args.Fill(externalUpdateEvents);

                            var externalConflicts = Map.ScanForConflicts(externalChanges);
                            externalUpdateEvents = GetUniqueConflictEvents(externalConflicts);
                            args.SetUnqiueConflictUpdateRequests(externalUpdateEvents);

                            OnConfigurationUpdated(args);
                        }

                        // Send the application changes if no external conflict was detected.
                        CheckInReport stubReport = AcceptConfigurationCheckIn(cachedChanges);
                    }
                    catch (OfflineRecoveryNotAllowedException)
                    {
                        // When a RecoveringFromOffline subscriber cancels, the local changes are
                        // not checked in and the server's copy replaces the local instance
                        // instead; any other exception leaves this method.
                        CreateLocalInstance(serverResult.ConfigurationObject, response);
                    }

                    break;
            }

            // A new descriptor is built here because the branches above may have changed the
            // revision since versionDescriptor was taken.
            SyncModels(response.ModelsStatus, ToVersionDescriptor(), false, false);
        }

        private void UpgradeToLastestVersion(PendingUpdatesStatus response, ConfigurationVersionDescriptor versionDescriptor)
        {
            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("Pulling configuration latest version");

            // The latest server copy is fetched and loaded through CreateLocalInstance, which also
            // raises the resulting update events.
            ConfigurationLatestVersionResponse latestVersionResult = GetLatestVersion(versionDescriptor, (ConfigurationBaseObject)null);
            CreateLocalInstance(latestVersionResult.ConfigurationObject, response);
        }

        private void CreateLocalInstance(ConfigurationBaseObject newConfiguration, PendingUpdatesStatus response)
        {
            // A null configuration returns at once, so no object is loaded and no event is raised.
            if (newConfiguration == null)
            {
                return;
            }

            // Create-event arguments are filled only when a status response is given; calls that
            // pass null skip this step.
            if (response != null)
            {
                FillCreateEventArgs(null, newConfiguration, response.IsConfigurationNull);
            }

            // The new object is loaded before the comparison, so the updates computed below are
            // measured against the Map produced by that load.
            LoadConfigurationObject(newConfiguration);
            ConfigurationMap clientMap;
            var localUpdates = ConvertToUpdatesCollection(newConfiguration, out clientMap);
            var syncUpdateEvents = GetSynchronizationEvents(localUpdates);

            // Notify through an event.
            var args = new ConfigurationUpdateEventsArgs();
            var saveArgs = new ConfigurationUpdateEventsArgs();
            // Two event sets are raised in turn: the notification set leaves out Deleted requests
            // and the save set leaves out Created ones, so every other request appears in both.
            var notifyEvents = syncUpdateEvents.Where(u => u.Request != ConfigurationUpdateRequest.Deleted).ToList();
            var saveEvents = syncUpdateEvents.Where(u => u.Request != ConfigurationUpdateRequest.Created).ToList();

            args.Fill(notifyEvents);
            saveArgs.Fill(saveEvents);

            // Adding unique conflict resolutions to custom events.
            var conflicts = Map.ScanForConflicts();
            syncUpdateEvents = GetUniqueConflictEvents(conflicts);

            args.SetUnqiueConflictUpdateRequests(syncUpdateEvents);
            saveArgs.SetUnqiueConflictUpdateRequests(syncUpdateEvents);

            OnConfigurationUpdated(args);
            OnConfigurationUpdated(saveArgs);
        }

        private ElementsUpdateCollection ConvertToUpdatesCollection(ConfigurationBaseObject map, out ConfigurationMap clientMap)
        {
            // The method throws when cac236ecca922ad3356d639f3ff924b09 is false, since it needs
            // Map for the comparison.
            if (!cac236ecca922ad3356d639f3ff924b09)
            {
                throw new InvalidOperationException("Configuration is not loaded, could not compare local copy to the the server's.");
            }

            // A T instance is built from the given root at this adapter's Revision; the
            // serializer's map becomes clientMap and is compared with Map to give the update
            // requests.
            var serializer = new ModelSerializer(Revision);
            object localInstance = serializer.CreateInstance(typeof(T), map.RootElement, new CreateElementArguments(map.VersionNumber, RootElementName));
            clientMap = serializer.map;
            return FindUpdatesRequests(clientMap, Map).UpdateRequests;
        }

        private ApplicationPendingChangesInfo FindUpdatesRequests(ConfigurationMap clientMap, ConfigurationMap serverMap)
        {
            // The detector treats clientMap as most recent, flags the result as external changes
            // and compares the server items by element values with a full sync.
            var detector = new ApplicationPendingChangesInfo() { MostRecentMap = clientMap };
            detector.DataRenderer = c522156b93c0876ffa11c3526c59033a3;
            detector.IsExternalChanges = true;

            detector.FillChanges(serverMap.GetItems(),
                ApplicationPendingChangesInfo.CompareChangesMethod.ByElementsValues,
                SyncType.Full);

            return detector;
        }

        private ApplicationPendingChangesInfo DifferentiateLocalChanges(ConfigurationBaseObject map)
        {
            if (!cac236ecca922ad3356d639f3ff924b09)
            {
                throw new InvalidOperationException("Configuration is not loaded, could not compare local copy to the the server's.");
            }

            // The local object and Map form one side of the comparison and the given server object
            // the other; no prebuilt server map is passed, so one is created there.
            var changeDetector = ComputeExternalChanges(this, Map, map, null);
            return changeDetector;
        }

        private ApplicationPendingChangesInfo ComputeExternalChanges(ConfigurationBaseObject localObject, ConfigurationMap localMap, ConfigurationBaseObject serverObject, ConfigurationMap serverMap)
        {
            var changeDetector = new ApplicationPendingChangesInfo(localObject);

            // A null server map is replaced by an empty one, which the serializer fills while it
            // builds the server instance.
            if (serverMap == null)
            {
                serverMap = new ConfigurationMap();
            }

            // With no server object the detector built from the local object is returned with no
            // changes filled in.
            if (serverObject == null)
            {
                return changeDetector;
            }

            var serializer = new ModelSerializer(serverObject.Revision) { map = serverMap };
            var instance = serializer.CreateInstance(typeof(T), serverObject.RootElement, new CreateElementArguments(serverObject.VersionNumber, RootElementName));
            // The offline recovery check runs before FillChanges, so a cancelling subscriber stops
            // the comparison by throwing; the freshly built server map is the first argument.
            SetOfflineRecoveryCache(serverMap, localMap);

            changeDetector.MostRecentMap = localMap;
            changeDetector.DataRenderer = c522156b93c0876ffa11c3526c59033a3;

            // Server items are compared by element values in recover-from-offline mode, with the
            // local map as most recent.
            changeDetector.FillChanges(serverMap.GetItems(),
                ApplicationPendingChangesInfo.CompareChangesMethod.ByElementsValues,
                SyncType.RecoverFromOffline);

            return changeDetector;
        }

        private void SetOfflineRecoveryCache(ConfigurationMap client, ConfigurationMap newServerMap)
        {
            // Subscribers get the differences found between the two maps as ServerChanges and can
            // cancel the recovery.
            var detector = FindUpdatesRequests(client, newServerMap);

            var args = new RecoveringFromOfflineEventArgs();
            args.ServerChanges = detector;
            OnRecoveringFromOfflineMode(args);

            if (args.Cancel)
            {
                // A cancel without a reason still throws, carrying an empty string as its reason.
                if (args.Reason == null)
                {
                    args.Reason = string.Empty;
                }

                throw new OfflineRecoveryNotAllowedException(args.Reason);
            }
        }

        private List<ConfigurationElementUpdateEventArgs> GetSynchronizationEvents(ElementsUpdateCollection changes)
        {
            var events = new List<ConfigurationElementUpdateEventArgs>();
            // An empty change set gives an empty list at once, without sorting or building
            // instances.
            if (changes.Count == 0)
            {
                return events;
            }

            // Updates are handled in tree order with one shared UpdatesInstanceCreator, so
            // instances built for earlier elements are available to later ones.
            List<ConfigurationElementUpdate> itemsSort = changes.SortByTreeOrder(true);
            var availableIntstances = new UpdatesInstanceCreator(Revision);
            foreach (ConfigurationElementUpdate request in itemsSort)
            {
                var evnt = GetUniqueElementUpdateEventArgs(request, availableIntstances);

                if (evnt != null)
                {
                    // Implicit updates are added to the list before the event that produced them;
                    // a null event adds nothing.
                    if (evnt.ImplicitUpdates != null)
                    {
                        events.AddRange(evnt.ImplicitUpdates);
                    }

                    events.Add(evnt);
                }
            }

            return events;
        }

        private List<ConfigurationElementUpdateEventArgs> GetUniqueConflictEvents(ConfigurationConflictsCollection collisions)
        {
            var uniqueConflictEvents = new List<ConfigurationElementUpdateEventArgs>();
            // With no conflicts nothing is raised and the changes on _instance are not checked.
            if (collisions.Count == 0)
            {
                return uniqueConflictEvents;
            }

            // Each conflict raises its own UniqueConflict event, so handlers can change the
            // instance before its changes are collected below.
            foreach (var conflict in collisions)
            {
                var args = new UniqueConflictEventArgs(conflict);
                OnUniqueConflict(args);
            }

            // The method adds nothing to the returned list itself; entries can only come from
            // AcceptPendingChanges, which runs when the instance is in Map and has changes.
            ConfigurationElementInfo instance = Map.FindElementByObject(_instance);

            if (instance == null)
            {
                return uniqueConflictEvents;
            }

            ApplicationPendingChangesInfo detectedChanges = instance.GetChanges(SyncType.Full);

            // There is nothing to commit.
            if (detectedChanges.IsEmpty)
            {
                return uniqueConflictEvents;
            }

            CheckInReport report = AcceptPendingChanges(detectedChanges, uniqueConflictEvents, false);
            return uniqueConflictEvents;
        }

        private ConfigurationBaseObject PublishOnCreate(CachedObject refresh,
            bool isAppConfigurationNull, bool doCreatetOnAppConfigurationNull, int desiredRevision)
        {
            int latestRevision = refresh.ConfigurationObject.Revision;

            int ConfigurationRevision = latestRevision;

            bool isUpgrade = false;

            // Revision choice example: a null application configuration with desiredRevision 3
            // publishes revision 3; latest 0 with desired 2 publishes revision 1 as an upgrade;
            // other cases keep the latest revision.
            if (isAppConfigurationNull)
            {
                ConfigurationRevision = desiredRevision;
            }
            else if (latestRevision == 0 && desiredRevision > 0)
            {
                ConfigurationRevision = 1;
                isUpgrade = true;
            }

            SetPublishRevision(ConfigurationRevision);

            Verbose(
                "Publishing instance based on the following settings. "
                + string.Format("Instance Revision - {0}; Desired Revision: {1}; ", latestRevision, desiredRevision)
                + string.Format("Revision: '{0}'; Upgrade - {1};", ConfigurationRevision, isUpgrade)
                + string.Format("Override Existing Configuration: {0}.", doCreatetOnAppConfigurationNull)
            );

            var publishedEventArguments = new PublishConfigurationEventArgs<T>
            {
                ConfigurationObject = ReadInstanceFromCached(refresh.ConfigurationObject),
                ReturnMethod = SyncMethod.Publish
            };

            OnConfigurationPublishRequired(publishedEventArguments);

            // In an upgrade only controllers without shared storage are put in upgrade mode; a
            // non-upgrade publish at revision 1 prepares the environment in upgrade mode instead.
            if (isUpgrade)
            {
                cfcab4f830f2bae1282bf7e4ae9751509.Where(controller => !controller.IsSharedStorage).ToList().ForEach(controller => controller.SetUpgrade());
            }
            else if (ConfigurationRevision == 1)
            {
                ConfigureEnvironmentInUpgradeMode();
            }

            // The cached object is rebuilt when the chosen revision differs from the latest, such
            // as 0 becoming 1, or when a publish handler changed the instance and left it
            // non-null.
            if (latestRevision != ConfigurationRevision || (publishedEventArguments.InstanceWasModified && publishedEventArguments.ConfigurationObject != null))
            {
                refresh.ConfigurationObject = ToCachedConfigurationObject(publishedEventArguments.ConfigurationObject, ConfigurationRevision);
                refresh.Instance = publishedEventArguments.ConfigurationObject;
            }

            // The core cache is published only for an existing application configuration whose
            // cached object is at revision 2 or higher.
            if (!isAppConfigurationNull && refresh.ConfigurationObject.Revision >= 2)
            {
                PublishCoreCache();
            }

            // The descriptor comes from the cached object after any rebuild above, so the
            // server-side publish uses the chosen revision.
            ConfigurationVersionDescriptor descriptor = refresh.ConfigurationObject.ToVersionDescriptor();
            ConfigurationBaseObject publishResult = CompleteServerSidePublish(refresh.ConfigurationObject, descriptor, doCreatetOnAppConfigurationNull, false);

            return publishResult;
        }
    }
}
