/*
 * Commits configuration changes made in the application and unloads the in-memory configuration.
 * Object commits enter through the BeginCommitChanges overloads or CommitChanges, which wrap the
 * object in BeginChangesArgs and run ApplyChangesAsync off the caller's thread. ApplyChangesAsync
 * gathers the pending changes from Map under SyncRoot and raises the applying-change event.
 * AcceptConfigurationCheckIn and AcceptPendingChanges then audit and send the request and turn the
 * response into a CheckInReport and update events. EndCommitChanges blocks on the result's wait
 * handle and turns the recorded outcome into a return value or an exception. BeginCommit first
 * sends objects from WriteChangesToLDSConfigObject through BeginCommitChanges, then applies the
 * remaining changes per model controller in ApplyChangesDirectionally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using IContractGeneral.Managment;
using log4net;
using CalnoRix.Configuration.Audit;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.DirectionalSync;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.General;
using CalnoRix.Threading;
using CalnoRix.Threading.Declarations;
using CalnoRix.Threading.Runspaces;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// This is the main configuration class for data communication between application and remote configuration service.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
    {
        /// <summary>
        /// Unloads the in-memory configuration.
        /// </summary>
        public void Unload(bool saveCache = true)
        {
            cdd5e4fddc09f1d4348e2628cdcacd96f.Info("Unloading configuration");
            // The current instance is captured before it is cleared under the lock, so the unload
            // event at the end receives the object that was in use rather than null.
            T outdatedObject = _instance;

            try
            {
                // c576479a3e705f0563d9fd135be312161 is suspended and cleared before SyncRoot is
                // taken, and the finally block resumes it on every exit, including the early
                // return below.
                c576479a3e705f0563d9fd135be312161.Suspend();
                c576479a3e705f0563d9fd135be312161.Clear();

                lock (SyncRoot)
                {
                    // If cac236ecca922ad3356d639f3ff924b09 is false, returning here still runs the
                    // finally block but skips the unload event and the switch to Disconnected.
                    if (!cac236ecca922ad3356d639f3ff924b09)
                        return;

                    // The cache is written while _instance and Map still hold their data, since
                    // both are cleared in the next steps.
                    if (saveCache)
                        ForceSaveCache();

                    _instance = null;
                    Map.Clear();
                    Revision = 0;
                    RootElement = null;
                    cac236ecca922ad3356d639f3ff924b09 = false;

                    AbortSyncLoopJob();
                }
            }
            finally
            {
                EndUnload();
                c9c9bb7f5b04b66e5a994615fdac73530 = false;
                c576479a3e705f0563d9fd135be312161.Resume();
            }

            // Raised after the lock and the finally block, with the captured instance as its
            // argument.
            FireEventWithRequest(new Action<T>(FireUnloadConfigurationEvent),outdatedObject);

            ConnectionStatus = ConfigurationConnectionStatus.Disconnected;
        }



        /// <summary>
        /// Shorthand for AsyncOptions.None with no callback; the returned object is the one
        /// EndCommitChanges expects.
        /// </summary>
        public ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state)
        {
            return BeginCommitChanges(configObject, state, AsyncOptions.None);
        }

        public ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state, AsyncOptions options)
        {
            return BeginCommitChanges(configObject, state, options, null);
        }

        public ICommitChangesAsyncResult BeginCommitChanges(object configObject, object state, AsyncOptions options, AsyncCallback callback)
        {
            Verbose("BeginCommitChanges");
            CommitChangesAsyncResult ar = new CommitChangesAsyncResult(state);
            // ApplyChangesAsync calls arg.ReferenceRelease on each of its completing paths.
            ReferenceInstance();


            BeginChangesArgs arg = new BeginChangesArgs(options, ar, configObject);
            // With ImmediateStart, the applying-change event is raised here on the caller's thread
            // and stored in CommitArgs. Otherwise CommitArgs stays null and ApplyChangesAsync
            // raises the event later, where a listener can still cancel the commit.
            if (options == AsyncOptions.ImmediateStart)
            {
                CommitingChangesEventArgs commitChangesEventArgs = new CommitingChangesEventArgs(configObject, state, options);
                ShowApplyingChange(commitChangesEventArgs);
                arg.CommitArgs = commitChangesEventArgs;
            }

            arg.AsyncCallback = callback;
            // arg and state are handed to Begin; ApplyChangesAsync uses its second argument only
            // when it is a TaskCompletionSource<bool>.
            c576479a3e705f0563d9fd135be312161.Create<BeginChangesArgs, object>(ApplyChangesAsync).Begin(arg, state);


            // ar is returned before the work finishes; ApplyChangesAsync sets its wait handle once
            // the outcome is recorded.
            return ar;
        }

        public void BeginCommit(IGeneralConfigurationController ctrl, ModelChanges[] changes, object state = null ,AsyncOptions options = AsyncOptions.BackgroundOperation)
        {
            // Changes whose model file name maps to ConfigurationConstants.ClientTemplatesRoot are
            // set aside. If every change is of that kind, remainingChanges is empty, the block
            // below is skipped and the original array goes on to the directional commit.
            ModelChanges[] remainingChanges = changes.Where(x => !ConfigurationVersionDescriptor.FileNameToModelName(x.Version.ModelName).Equals(ConfigurationConstants.ClientTemplatesRoot, StringComparison.OrdinalIgnoreCase)).ToArray();

            if (remainingChanges.Length != 0)
            {
                changes = remainingChanges.Where(a => !a.Version.ModelName.Equals(ConfigurationConstants.ClientTemplatesRoot, StringComparison.OrdinalIgnoreCase)).ToArray();
                HashSet<object> ldsChanges = new HashSet<object>();
                foreach (var item in remainingChanges)
                {
                    // Each remaining change is offered to its model's controller. A non-null
                    // result is an object to commit through BeginCommitChanges, and the HashSet
                    // makes sure an object returned for several changes is sent only once.
                    object ldsObject = FindModel(item.Version.ModelName).WriteChangesToLDSConfigObject(item);
                    if (ldsObject != null)
                        ldsChanges.Add(ldsObject);
                }

                if (ldsChanges.Count > 0)
                {
                    foreach (var item in ldsChanges)
                    {
                        // Each object starts its own commit, and the returned results are not
                        // kept, so these commits complete independently of this call.
                        ICommitChangesAsyncResult ar = BeginCommitChanges(item, state, options);
                    }
                }

                // The method returns here when no changes are left after the object commits;
                // otherwise the filtered changes continue below.
                if (changes.Length == 0)
                    return;
            }

            ReferenceInstance();

            CommitingChangesEventArgs commitChangesEventArgs = new CommitingChangesEventArgs(ctrl, state, options);

            if (options == AsyncOptions.ImmediateStart)
                ShowApplyingChange(commitChangesEventArgs);

            // The body runs later, as work begun through c576479a3e705f0563d9fd135be312161.
            // ToDictionary keyed by model name throws if two changes share a model name.
            c576479a3e705f0563d9fd135be312161.Create(delegate
            {
                if (options != AsyncOptions.ImmediateStart)
                    ShowApplyingChange(commitChangesEventArgs);

                ApplyChangesDirectionally(ctrl, changes.ToDictionary(x => x.Version.ModelName), state);
            }, null).Begin();
        }


        /// <summary>
        /// The preparation matches BeginCommitChanges, but the work is queued with
        /// Task.Factory.StartNew and no second argument, so no TaskCompletionSource is completed.
        /// ar is not returned, and the method does not wait for ApplyChangesAsync.
        /// </summary>
        public void CommitChanges(object configObject, object state, AsyncOptions options, AsyncCallback callback)
        {
            CommitChangesAsyncResult ar = new CommitChangesAsyncResult(state);
            ReferenceInstance();

            CommitingChangesEventArgs commitChangesEventArgs = null;
            BeginChangesArgs arg = new BeginChangesArgs(options, ar, configObject);
            if (options == AsyncOptions.ImmediateStart)
            {
                commitChangesEventArgs = new CommitingChangesEventArgs(configObject, state, options);
                arg.CommitArgs = commitChangesEventArgs;
                ShowApplyingChange(commitChangesEventArgs);
            }

            arg.AsyncCallback = callback;
            Task.Factory.StartNew(() => ApplyChangesAsync(arg));
        }

        /// <summary>
        /// Applies the changes asynchronous.
        /// </summary>
        /// <param name="arg">The caller argument.</param>
        private void ApplyChangesAsync(BeginChangesArgs arg, object arg2 = null)
        {
            // A null arg ends the call without completing any result or releasing a reference.
            if (arg == null)
                return;

            Verbose("ApplyChangesAsync");
            Verbose($"arg.ar = {arg.ar}");

            // Any other second argument, including null, leaves this null. When it is set, it is
            // completed alongside ar on each outcome below.
            TaskCompletionSource<bool> networkCommitState = arg2 as TaskCompletionSource<bool>;

            ApplicationPendingChangesInfo appChanges = null;
            CommitChangesEventArgs commitChangesEventArgs = null;
            int transactionId = 0;
            // With ImmediateStart, the transaction id comes from the event already raised by the
            // caller; otherwise it is taken from the event raised further down.
            if (arg.CommitArgs != null)
            {
                transactionId = arg.CommitArgs.TransactionId;
            }

            lock (SyncRoot)
            {
                try
                {
                    // A missing element and an empty change set both end as
                    // OperationCanceledException. For an empty set, EndCommitChanges returns
                    // CheckInReport.Empty; for a missing element, it returns ReturnValue as it was
                    // never assigned.
                    var element = Map.FindElementByObject(arg.configObj);

                    if (element == null)
                    {
                        sxTrace.WriteEvent(TraceEventType.Error, "Configuation", 0,
                            @"Configuration object was not found. Commit changed will not be applied.");
                        throw new OperationCanceledException(@"No available updates.");
                    }
                    // SyncType.Full requests the element's complete pending set, and State and
                    // AsyncOptions travel with it to the check-in.
                    appChanges = element.GetChanges(SyncType.Full);
                    appChanges.State = arg.ar.AsyncState;
                    appChanges.AsyncOptions = arg.Options;
                    if (appChanges.IsEmpty)
                    {
                        arg.ar.ReturnValue = CheckInReport.Empty;
                        throw new OperationCanceledException(@"No available updates.");
                    }

                    arg.appPendingChanges = appChanges;
                }
                catch (Exception ex)
                {
                    // arg.appPendingChanges is still unassigned whenever this catch runs, because
                    // it is set only as the last step of the try.
                    if (networkCommitState != null)
                        networkCommitState.TrySetException(ex);
                    arg.ar.Exception = ex;

                    commitChangesEventArgs = new CommitChangesEventArgs(arg.ar.Exception, arg.appPendingChanges,
                        transactionId);

                    arg.ar.IsCompleted = true;
                    // For example, an empty change set gives IsCompleted true, IsSuccess true and
                    // Exception set, while any other exception gives IsSuccess false.
                    arg.ar.IsSuccess = ex is OperationCanceledException;
                    // The wait handle is set before listeners are notified, so a thread blocked in
                    // EndCommitChanges can resume while CloseApplyingChange is still running.
                    arg.ar.ManEvent.Set();

                    arg.ReferenceRelease();
                    CloseApplyingChange(commitChangesEventArgs);
                    Verbose($"Error on preparation: {ex}|{arg.ar.IsCompleted}|{arg.ar.IsSuccess}");
                    return;
                }


            }

            // The event is raised here only when it was not raised up front, and a listener that
            // sets Cancel stops the commit before anything is sent.
            if (arg.CommitArgs == null)
            {
                CommitingChangesEventArgs commitChangesRequestEventArgs = new CommitingChangesEventArgs(arg.configObj, arg.ar?.AsyncState, arg.Options);
                ShowApplyingChange(commitChangesRequestEventArgs);

                transactionId = commitChangesRequestEventArgs.TransactionId;

                // On cancel, the result is failed with OperationCanceledException, listeners get
                // FireOperationCanceled, and the optional TaskCompletionSource receives false
                // rather than an exception.
                if (commitChangesRequestEventArgs.Cancel)
                {
                    try
                    {
                        cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("Configuration changes were dismissed before commiting changes.");
                        arg.ar.IsCompleted = true;
                        arg.ar.IsSuccess = false;
                        arg.ar.Exception = new OperationCanceledException("Operation aborted.");
                        arg.ar.ManEvent.Set();
                        FireOperationCanceled(arg.appPendingChanges);
                        if (networkCommitState != null)
                            networkCommitState.TrySetResult(false);
                    }
                    catch (Exception ex)
                    {
                        if (networkCommitState != null)
                            networkCommitState.TrySetException(ex);

                        arg.ar.Exception = new OperationCanceledException("Failed to rollback user changes after configuration update was aborted.", ex);
                        cdd5e4fddc09f1d4348e2628cdcacd96f.Error($"Applying Chnages error: {ex}");
                    }
                    finally
                    {
                        Verbose("ApplyChangesAsync: finally block");

                        // The finally block builds failure event args from whatever exception is
                        // recorded and closes the applying-change state, whether or not the cancel
                        // handling succeeded.
                        commitChangesEventArgs = new CommitChangesEventArgs(arg.ar?.Exception, arg.appPendingChanges, transactionId);
                        arg.ReferenceRelease();
                        CloseApplyingChange(commitChangesEventArgs);
                    }

                    return;

                }
            }



            try
            {
                arg.ar.TransactionId = transactionId;
                // SyncRoot was released after preparation, and AcceptConfigurationCheckIn takes it
                // again for the check-in.
                var report = AcceptConfigurationCheckIn(arg.appPendingChanges);
                arg.ar.ReturnValue = report;
                arg.ar.IsSuccess = true;
                if (networkCommitState != null)
                    networkCommitState.TrySetResult(true);
            }
            catch (Exception x)
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error($"Applying Changes error: {x}");
                if (networkCommitState != null)
                    networkCommitState.TrySetException(x);

                if (networkCommitState != null)
                    networkCommitState.TrySetException(x);
                sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0,
                "An error occurred while applying configuration changes.\r\n{0}", sxEventLog.GetExceptionDescription(x, true));
                arg.ar.IsSuccess = false;
                arg.ar.Exception = x;
            }
            finally
            {
                Verbose("ApplyChangesAsync: finally block");
                // The completion fields and the wait handle are set before the event args are
                // built, so EndCommitChanges sees the final IsSuccess, ReturnValue and Exception.
                arg.ar.IsCompleted = true;
                arg.ar.CompletedSynchronously = false;
                arg.ar.ManEvent?.Set();

                commitChangesEventArgs = null;

                // Success args carry the CheckInReport, while failure args carry the exception and
                // the pending changes.
                if (arg.ar.IsSuccess)
                {
                    commitChangesEventArgs = new CommitChangesEventArgs(arg.ar.ReturnValue, transactionId);

                }
                else
                {
                    commitChangesEventArgs = new CommitChangesEventArgs(arg.ar.Exception, arg.appPendingChanges, transactionId);

                }

                CloseApplyingChange(commitChangesEventArgs);

                // Unlike the preparation path, the reference is released here after
                // CloseApplyingChange.
                arg.ReferenceRelease();
            }
        }


        /// <summary>
        /// Finish asynchronous commit operation
        /// </summary>
        /// <param name="ar"></param>
        public CheckInReport EndCommitChanges(IAsyncResult ar)
        {
            // Only CommitChangesAsyncResult instances are accepted. WaitOne has no timeout, so
            // this call blocks until ApplyChangesAsync sets the handle.
            if (!(ar is CommitChangesAsyncResult result))
                throw new InvalidOperationException("IAsyncResult should be given from BeginCommitChanges function.");

            result.ManEvent.WaitOne();
            if (!result.IsCompleted)
                throw new TimeoutException("Operation timeout.");

            // An OperationCanceledException from preparation counts as success, so a commit with
            // no changes returns normally here.
            if (!result.IsSuccess)
            {
                if (result.Exception == null)
                    throw new Exception("Unknwon reason for configuration update failure.");

                // The recorded exception is wrapped, so callers read the cause from
                // InnerException.
                throw new TargetInvocationException(result.Exception);
            }

            // The wait handle is closed only on this successful path; the throwing paths above
            // leave it open.
            ar.AsyncWaitHandle.Close();

            return result.ReturnValue;
        }

        private CheckInReport AcceptConfigurationCheckIn(ApplicationPendingChangesInfo changes)
        {
            lock (SyncRoot)
            {

                // Commits are refused when the pending changes are marked as external.
                if (changes.IsExternalChanges)
                    throw new Exception("Commiting changes on external updates is not allowed.");

                List<ConfigurationElementUpdateEventArgs> updatesForEvent = null;
                List<ConfigurationElementUpdateEventArgs> commitedUpdates = new List<ConfigurationElementUpdateEventArgs>();
                CheckInReport report = AcceptPendingChanges(changes, commitedUpdates, true);


                #region Fire Update Events


                ConfigurationUpdateEventsArgs updateArgs = new ConfigurationUpdateEventsArgs();
                report.SetUpdateEvents(updateArgs);
                updateArgs.AsyncState = changes.State;
                updateArgs.Fill(commitedUpdates);
                // AcceptPendingChanges already appended events for report.ExternalUpdates to
                // commitedUpdates. The external updates held in the pending changes are added only
                // when the report has none.
                if (report.ExternalUpdates.Count == 0)
                {
                    if (changes.ExternalUpdates.Count > 0)
                    {
                        updatesForEvent = GetSynchronizationEvents(changes.ExternalUpdates);

                        updateArgs.Fill(updatesForEvent);
                    }
                }

                // Conflicts found by scanning Map against the report are reduced to unique events
                // and attached before OnConfigurationUpdated is raised, still under SyncRoot.
                ConfigurationConflictsCollection addi = Map.ScanForConflicts(report);

                updatesForEvent = GetUniqueConflictEvents(addi);
                updateArgs.SetUnqiueConflictUpdateRequests(updatesForEvent);
                OnConfigurationUpdated(updateArgs);
                #endregion
                return report;
            }

        }

        private void ApplyChangesDirectionally(IGeneralConfigurationController ctrl,
            Dictionary<string, ModelChanges> changes,object state)
        {
            // The request carries every model change, with IgnoreLDS set and
            // c915cf77b05f84b08306eb9236cbe7a14 as ClientVersion.
            ConfigurationCheckInRequest request =
                new ConfigurationCheckInRequest(this)
                {
                    ClientVersion = c915cf77b05f84b08306eb9236cbe7a14,
                    ModelChanges = changes.Values.ToArray(),
                    IgnoreLDS = true
                };

            ConfigurationCheckInResponse resp = ApplyChanges(request);

            // A response without Updates or Models gives an empty map. Otherwise, server updates
            // are keyed by model name, leaving out those that map to ClientTemplatesRoot.
            Dictionary<string, ModelChanges> serverChanges =
                resp.Updates == null || resp.Updates.Models == null ?
                new Dictionary<string, ModelChanges>() :
                resp.Updates.Models.Where(x => !ConfigurationVersionDescriptor.FileNameToModelName(x.ModelName).Equals(ConfigurationConstants.ClientTemplatesRoot, StringComparison.OrdinalIgnoreCase)).ToDictionary(x => x.ModelName);

            // Controllers are visited in ascending UpdateOrder. TryGetValue leaves null when a
            // model has no server updates, so AcceptCommitResponse can receive null external
            // commits.
            var controllers = changes.Values.Select(x => FindModel(x.Version.ModelName)).OrderBy(x => x.UpdateOrder).ToArray();
            foreach (var item in controllers)
            {
                string name = item.ModelDescriptor.ModelName;
                serverChanges.TryGetValue(name, out var externalCommits);
                changes.TryGetValue(name, out var clientChanes);
                item.AcceptCommitResponse(clientChanes, externalCommits, state);
            }
        }

        private CheckInReport AcceptPendingChanges(ApplicationPendingChangesInfo pendingUpdates, List<ConfigurationElementUpdateEventArgs> commitedUpdatesList, bool pullLastUpdate)
        {
            // Error is the default, so a failed audit with no AuditFallback handler, or with a
            // handler that returns something other than an AuditFallbackResult, stops the commit
            // with a general exception.
            AuditFallbackResult cancelResult = AuditFallbackResult.Error;


            ConfigurationCheckInRequest request =
                new ConfigurationCheckInRequest(this);

            request.FillChanges(pendingUpdates);
            request.PullLatestUpdates = pullLastUpdate;
            cdd5e4fddc09f1d4348e2628cdcacd96f.Info($"Applying {pendingUpdates.UpdateRequests.Count} changes..");


            ConfigurationCheckInResponse response = null;
            try
            {
                // This result does not stop the commit; it is passed on to
                // FireCommitedConfigurationEvents.
                bool canAppyConfigurationChanges = FireConfigurationAuditingRequest(request);

                cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("AuditingManager is {0}", this.ca3393bb84b3b20bddba105ff3dd64ea1 == null ? "NULL" : "Not NULL");

                if (this.ca3393bb84b3b20bddba105ff3dd64ea1 != null)
                {
                    if (!this.ca3393bb84b3b20bddba105ff3dd64ea1.AuditConfigurationRequest(pendingUpdates, this.Map, request, ""))
                    {
                        // If auditing of the new configuration failed, prompt user (via callback)
                        if (this.AuditFallback != null)
                        {
                            // The handler receives the pending changes, and its returned value
                            // decides whether the commit goes on.
                            object retVal = FireEventWithRequest(this.AuditFallback, new object[]
                            {
                                    pendingUpdates
                            }).Result;

                            if (retVal is AuditFallbackResult)
                                cancelResult = (AuditFallbackResult)retVal;
                        }

                        // Cancel and Error stop the commit with different exceptions; any other
                        // AuditFallbackResult lets the request be sent despite the failed audit.
                        if (cancelResult == AuditFallbackResult.Cancel)
                            throw new AuditFailedException();

                        if (cancelResult == AuditFallbackResult.Error)
                            throw new Exception("The operation has been canceled due to a failure in auditing the changes.");
                    }
                }


                response = ApplyChanges(request);

                if (this.ca3393bb84b3b20bddba105ff3dd64ea1 != null)
                {
                    this.ca3393bb84b3b20bddba105ff3dd64ea1.AuditConfigurationResponse(response, request);
                }


                FireCommitedConfigurationEvents(request, response, canAppyConfigurationChanges);

                FireExternalUpdateEvents(response);

            }
            catch (Exception)
            {
                // Any failure in auditing, sending or raising events notifies
                // FireOperationCanceled with the pending changes before rethrowing, and
                // ApplyChangesAsync then records the exception on the async result.
                FireOperationCanceled(pendingUpdates);
                throw;
            }

            // The report compares the response against the most recent map from the pending
            // changes and the live Map.
            CheckInReport report = new CheckInReport(response, pendingUpdates.MostRecentMap, this.Map);

            if (report.FailedUpdates.Count > 0)
            {
                var temp = new List<ConfigurationElementUpdateEventArgs>();
                OnUpdateStatusChange(report.FailedUpdates);
                cdd5e4fddc09f1d4348e2628cdcacd96f.WarnFormat("Failed to apply changes on {0} elements", report.FailedUpdates.Count);
                // Failed updates are processed in the order SortByTreeOrder gives, and only those
                // that LoadUncommitedConfiguration reports as loaded get a failure event.
                foreach (ConfigurationElementUpdate uf in report.FailedUpdates.SortByTreeOrder())
                {
                    if (this.LoadUncommitedConfiguration(uf, pendingUpdates.MostRecentMap))
                    {
                        temp.Add(new ConfigurationElementUpdateEventArgs(uf.UncommitedDataInfo, uf.UpdateType, true) { ErrorDescriptor = uf.ErrorDescriptor });
                    }
                }
                //Raise events for failed updates
                OnConfigurationUpdateFailed(temp);

            }

            cdd5e4fddc09f1d4348e2628cdcacd96f.InfoFormat("Changes approved on {0} elements.", report.CommitedUpdates.Count);
            // Events for committed and external updates go into the caller's list, which
            // AcceptConfigurationCheckIn passes on to OnConfigurationUpdated.
            commitedUpdatesList.AddRange(GetSynchronizationEvents(report.CommitedUpdates));

            var externalUpdates = GetSynchronizationEvents(report.ExternalUpdates);
            commitedUpdatesList.AddRange(externalUpdates);

            cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("External updates count: {0}, Synchronization events: {1}", report.ExternalUpdates.Count, externalUpdates.Count);
            return report;
        }

        public void ReadNewServiceProvider()
        {
            // InstanceConfigurationChanged runs as work begun through
            // c576479a3e705f0563d9fd135be312161, and this method returns without waiting for it.
            var job = c576479a3e705f0563d9fd135be312161.Create(InstanceConfigurationChanged).Begin();
        }
    }
}
