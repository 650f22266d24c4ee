/*
 * Collects installed software and installed updates from a set of machines and merges the
 * per-machine answers into one result set keyed by each item's unique name. Providers are created
 * per ProviderDescriptor through Provider.Create and cached, and a failed creation drops that
 * machine and raises MachineUnavailable. GetSoftwaresAsync and GetUpdatesAsync each build one
 * DashboardOperationRequest whose shared data slot "ret" holds a SoftwaresResults, schedule a
 * 300-second cancellation on the MultiTaskTimer, and then start one asynchronous request per
 * provider. Each provider answer is merged under a lock on the result object, and on completion
 * the identical-value flags are computed before SoftwaresRetrieved or UpdatesRetrieved is raised.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.Collections;
using CalnoRix.General;
using CalnoRix.General.Timers;
using Dashboards.Shared;
using CalnoRix.InstalledSoftwareControllerShared;
using static CalnoRix.InstalledSoftwareControllerShared.InstalledSoftwareControllerProvider;

namespace CalnoRix.InstalledSoftwareControllerEngine
{
    /// <summary>
    /// Owns the provider cache, the cancellation timer and the pending-request table; Dispose
    /// cancels timers before disposing the cached providers.
    /// </summary>
    public class InstalledSoftwareEngine
    {
        /// <summary>
        /// Cache of one provider per machine descriptor; every read and write in GetProvider,
        /// ClearProviders and OnMachineUnavailableErrorOccurred takes a lock on this dictionary.
        /// </summary>
        private readonly Dictionary<ProviderDescriptor, IInstalledSoftwareProvider>
            providers = new Dictionary<ProviderDescriptor, IInstalledSoftwareProvider>();
        
        /// <summary>
        /// Runs CancelTaskRequest for each operation once its timeout has passed.
        /// </summary>
        private readonly MultiTaskTimer multiTimers = new MultiTaskTimer("Software Controller Multi Timer");
        /// <summary>
        /// Operations that still have a scheduled cancellation, keyed by the request's hash code so
        /// that CancelTaskRequest can remove its own entry and CancelTimers can dispose whatever is
        /// left.
        /// </summary>
        private readonly Dictionary<int, DashboardOperationRequest<IInstalledSoftwareProvider>> cancellationTimersData = new Dictionary<int, DashboardOperationRequest<IInstalledSoftwareProvider>>();

        /// <summary>
        /// Arms the timeout for a freshly built operation. The GetSoftwaresAsync and
        /// GetUpdatesAsync methods call it with 300, so CancelTaskRequest runs five minutes after
        /// the call.
        /// </summary>
        private void TaskRequestTimeExpired(DashboardOperationRequest<IInstalledSoftwareProvider> taskToCancel, int timeout)
        {
            // With no providers, no response will ever arrive, so the operation is finalized at
            // once with its shared data, which still holds the empty "ret" result.
            if (taskToCancel.Providers.Count == 0)
            {
                taskToCancel.FinalizeOperation(new OperationPersistentData { OperationData = (Dictionary<string, object>)taskToCancel.SharedData });
            }
            
            // The cancellation is scheduled even for an operation that was finalized above;
            // CancelTaskRequest then returns early if the request reports itself as completed.
            multiTimers.AddGenericTask(DateTime.Now.AddSeconds(timeout), CancelTaskRequest, taskToCancel);
            lock (cancellationTimersData)
            {
                cancellationTimersData[taskToCancel.GetHashCode()] = taskToCancel;
            }
        }

        /// <summary>
        /// Timer callback: aborts every per-provider request that has not yet completed, so a
        /// machine that never answers does not hold the operation open.
        /// </summary>
        private void CancelTaskRequest(DashboardOperationRequest<IInstalledSoftwareProvider> taskToCancel)
        {
            try
            {
                if (taskToCancel.IsCompleted)
                {
                    return;
                }

                foreach (var request in taskToCancel.GetRequests())
                {
                    if (!request.IsCompleted)
                    {
                        request.AbortOperation();
                    }
                }
            }
            finally
            {
                // The entry is removed in the finally block, so it is dropped even when the
                // request was already complete or an abort throws.
                lock (cancellationTimersData)
                {
                    var result = cancellationTimersData.Remove(taskToCancel.GetHashCode());
                }
            }
        }

        /// <summary>
        /// Resolves each descriptor to a cached or new provider. Machines whose provider cannot be
        /// created are skipped, so the returned list may be shorter than the input or empty.
        /// </summary>
        private List<IInstalledSoftwareProvider> GetProvidersList(ProviderDescriptor[] machines)
        {
            var providerList = new List<IInstalledSoftwareProvider>();
            foreach (var machine in machines)
            {
                try
                {
                    var provider = GetProvider(machine);
                    if (provider is null)
                    {
                        continue;
                    }
                    
                    providerList.Add(provider);
                }
                catch (Exception err)
                {
                    // Any other failure for one machine is traced as a warning, and the remaining
                    // machines are still processed.
                    sxTrace.WriteEvent(TraceEventType.Warning, $"Failed to get provider for machine {machine.Name}.\r\n{sxEventLog.GetExceptionDescription(err)}");
                }
            }
            
            return providerList;
        }

        /// <summary>
        /// Returns the cached provider for a descriptor, creating and caching it on first use, or
        /// null when creation throws.
        /// </summary>
        private IInstalledSoftwareProvider GetProvider(ProviderDescriptor description)
        {
            lock (providers)
            {
                if (!providers.ContainsKey(description))
                {
                    try
                    {
                        providers.Add(description, Provider.Create(description));
                    }
                    catch (Exception error)
                    {
                        // Creation failed, so MachineUnavailable is raised and null tells
                        // GetProvidersList to skip this machine; the nested lock on providers is
                        // taken by the same thread and does not block.
                        OnMachineUnavailableErrorOccurred(new MachineUnavailableEventArgs(error, description));
                        return null;
                    }
                }
                
                return providers[description];
            }
        }

        /// <summary>
        /// Forwards an unavailable-machine report so that the cached provider is dropped and the
        /// MachineUnavailable event is raised.
        /// </summary>
        private void ProviderMachineUnavailable(MachineUnavailableEventArgs args)
        {
            OnMachineUnavailableErrorOccurred(args);
        }

        //The method CalculateModifyUninstallInstantceToUniqueInstantce applies internal calculation from instances found to unique key infos
        //For example, local instances registry keys for a Uninstall registry key program might have different
        //Uninstall strings that has to be calculate before returning response to the client.
        private void CalculateModifyUninstallInstantceToUniqueInstantce(SoftwaresResults outValues)
        {
            try
            {
                // Runs once every provider has answered. For each merged item it copies the unique
                // name from its first instance and sets eight flags that report whether all
                // machines agree on that field.
                foreach (var uniqueKey in outValues.Softwares.Keys)
                {
                    // Every instance in a group was stored under the same UniqueName key, so the
                    // first instance's name stands for the whole group.
                    outValues.Softwares[uniqueKey].UniqueName = outValues.Softwares[uniqueKey].Instances.First().Value.UniqueName;
                    // All eight flags start as true, and any instance that differs from the first
                    // one clears the matching flag.
                    outValues.Softwares[uniqueKey].IsVersionIdentical = outValues.Softwares[uniqueKey].IsInstalledOnIdentical = outValues.Softwares[uniqueKey].IsSizeIdentical = outValues.Softwares[uniqueKey].IsSourceIdentical = outValues.Softwares[uniqueKey].IsLocationIdentical = outValues.Softwares[uniqueKey].IsUninstallStringIdentical = outValues.Softwares[uniqueKey].IsModifyStringIdentical = outValues.Softwares[uniqueKey].IsPublisherIdentical = true;
                    var firstInstance = outValues.Softwares[uniqueKey].Instances.First().Value;
                    // The first instance is compared with itself as well, which always matches.
                    // For example, versions "2.1" and "2.1" keep IsVersionIdentical true, while
                    // locations "C:\App" and "D:\App" clear IsLocationIdentical; "C:\App" against
                    // "c:\app" counts as identical because the comparison ignores case.
                    foreach (var instance in outValues.Softwares[uniqueKey].Instances.Values)
                    {
                        if (string.Compare(firstInstance.Version, instance.Version, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsVersionIdentical = false;
                        }
                        if (string.Compare(firstInstance.InstalledOn, instance.InstalledOn, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsInstalledOnIdentical = false;
                        }
                        if (string.Compare(firstInstance.Size, instance.Size, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsSizeIdentical = false;
                        }
                        if (string.Compare(firstInstance.Source, instance.Source, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsSourceIdentical = false;
                        }
                        if (string.Compare(firstInstance.Location, instance.Location, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsLocationIdentical = false;
                        }
                        if (string.Compare(firstInstance.UninstallString, instance.UninstallString, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsUninstallStringIdentical = false;
                        }
                        if (string.Compare(firstInstance.ModifyString, instance.ModifyString, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsModifyStringIdentical = false;
                        }
                        if (string.Compare(firstInstance.Publisher, instance.Publisher, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            outValues.Softwares[uniqueKey].IsPublisherIdentical = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // An exception stops the loop, so groups after the failing one keep their previous
                // flag values; the error is traced, and the caller still raises its event.
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error has occurred calculate add\remove programs items operation.\r\nError: " + sxEventLog.GetExceptionDescription(err));
            }
        }

        //Clears all providers and remove them from the providers dictionary.
        public void ClearProviders()
        {
            // Disposes each cached provider and then empties the cache, so the next request
            // creates fresh providers through Provider.Create.
            lock (providers)
            {
                foreach (var provider in providers.Values)
                {
                    provider.Dispose();
                }
            }
            providers.Clear();
        }
        
        /// <summary>
        /// Drops every cached provider without disposing it, leaving disposal of those instances to
        /// whoever still holds them.
        /// </summary>
        public void ClearProvidersWithoutDispose()
        {
            lock (providers)
            {
                providers.Clear();
            }
        }

        //Clears machine provider
        public void ClearProviderUnavailable(ProviderDescriptor description)
        {
            // Disposes and removes one machine's provider, so that GetProvider recreates it on the
            // next request for that descriptor.
            if (providers.ContainsKey(description))
            {
                providers[description].Dispose();
                var result = providers.Remove(description);
            }
        }

        //Disposes this object and clear all the providers before disposing.
        public void Dispose()
        {
            // The timer and pending requests are disposed first, then the cached providers.
            CancelTimers();
            ClearProviders();
        }

        /// <summary>
        /// Disposes the timer, then disposes every operation whose cancellation was still pending.
        /// </summary>
        private void CancelTimers()
        {
            multiTimers.Dispose();
            lock (cancellationTimersData)
            {
                foreach (var request in cancellationTimersData.Values)
                {
                    request.Dispose();
                }
            }
        }

        /// <summary>
        /// Fire UpdatesRetrieved event.
        /// This event occurs after remote machine response.
        /// </summary>
        /// <param name="values"></param>
        private void OnUpdatesRetrieved(SoftwaresResults values)
        {
            if (UpdatesRetrieved != null)
            {
                UpdatesRetrieved(this, new SoftwaresRetrievedEventArgs(values));
            }
        }

        /// <summary>
        /// Fire SoftwaresRetrieved event.
        /// This event occurs after remote machine response.
        /// </summary>
        /// <param name="values"></param>
        private void OnSoftwaresRetrieved(SoftwaresResults values)
        {
            if (SoftwaresRetrieved != null)
            {
                SoftwaresRetrieved(this, new SoftwaresRetrievedEventArgs(values));
            }
        }

        /// <summary>
        /// Fire ActionCompleted event.
        /// This event occurs after remote machine finished operation.
        /// </summary>
        /// <param name="actionResults">Results pear machine</param>
        /// <param name="actionInstalledId">The installation id if it is an installation operation.</param>
        /// <param name="operationCode">The operation code.</param>
        private void OnActionCompleted(SynchronizedDictionary<ProviderDescriptor, ActionResultValue> actionResults, string actionInstalledId, InstalledSoftwareProviderOperationCode operationCode)
        {
            if (ActionCompleted != null)
            {
                ActionCompleted(this, new ActionCompletedEventArgs(actionResults, actionInstalledId, operationCode));
            }
        }

        /// <summary>
        /// Fire MachineUnavailable event.
        /// This event occurs when the machine cannot be accessed, for example RPC provider error.
        /// </summary>
        /// <param name="value"></param>
        private void OnMachineUnavailableErrorOccurred(MachineUnavailableEventArgs value)
        {
            // The cached provider is removed without being disposed, so the next GetProvider call
            // for this machine tries Provider.Create again.
            lock (providers)
            {
                if (providers.ContainsKey(value.Description))
                {
                    var result = providers.Remove(value.Description);
                }
            }
                    
            if (MachineUnavailable != null)
            {
                MachineUnavailable(this, value);
            }
        }

        /// <summary>
        /// This event occurs after remote machine response.
        /// </summary>
        public event EventHandler<SoftwaresRetrievedEventArgs> UpdatesRetrieved;
        
        /// <summary>
        /// This event occurs after remote machine response.
        /// </summary>
        public event EventHandler<SoftwaresRetrievedEventArgs> SoftwaresRetrieved;

        /// <summary>
        /// This event occurs after remote machine finished operation.
        /// </summary>
        public event EventHandler<ActionCompletedEventArgs> ActionCompleted;

        /// <summary>
        /// This event occurs when the machine cannot be accessed, for example RPC provider error.
        /// </summary>
        public event EventHandler<MachineUnavailableEventArgs> MachineUnavailable;

        /// <summary>
        /// Internal operation response.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="e"></param>
        private void CollectProviderDataCallback(object provider, ProviderResponseEventArgs e)
        {
            // The result object is the one GetSoftwaresAsync stored under "ret"; the answering
            // provider's descriptor identifies the machine.
            var outValues = e.PersistentData.GetSharedData("ret") as SoftwaresResults;
            var sender = ((IInstalledSoftwareProvider)provider).ProviderDescription;
            if (sender is null || outValues is null)
            {
                return;
            }

            try
            {
                // Providers may answer concurrently, and they all merge into the same result
                // object, so the merge is serialized on it.
                lock (outValues)
                {
                    if (e.ReturnValue is InstalledSoftwareInfo[] InstalledSoftwareItems)
                    {
                        foreach (var item in InstalledSoftwareItems)
                        {
                            // Items are grouped by unique name across machines. For example, if
                            // machines A and B both report "X", the result holds one entry for "X"
                            // with Instances {A: itemA, B: itemB}.
                            if (!outValues.Softwares.ContainsKey(item.UniqueName))
                            {
                                outValues.Softwares.Add(item.UniqueName, new EngineSoftwareInfo());
                            }
                            // A second item with the same unique name from the same machine
                            // replaces the first one for that machine.
                            outValues.Softwares[item.UniqueName].Instances[sender] = item;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // A merge failure is recorded as a per-machine error holding only the exception
                // message.
                outValues.Errors[sender] = new ActionResultValue { IsSuccess = false, ErrorDescription = err.Message };
            }
        }
        
        /// <summary>
        /// Internal operation response.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="e"></param>
        private void RetrieveSoftwaresCompleted(object provider, OperationCompletedEventArgs e)
        {
            // Called once the whole operation completes; computes the agreement flags before
            // handing the merged result to SoftwaresRetrieved subscribers.
            var outValues = e.PersistentData.GetSharedData("ret") as SoftwaresResults;
            CalculateModifyUninstallInstantceToUniqueInstantce(outValues);
            OnSoftwaresRetrieved(outValues);
        }
        
        /// <summary>
        /// This method invokes asynchronous searching for installed softwares on remote machines list.
        /// </summary>
        /// <param name="machines"></param>
        public void GetSoftwaresAsync(ProviderDescriptor[] machines)
        {
            // The new result object is shared by every provider response of this call only, so
            // concurrent calls do not mix results.
            var outValues = new SoftwaresResults();
            var providers = GetProvidersList(machines);
            // The initializer adds "ret" to the request's existing SharedData collection through
            // its indexer; CollectProviderDataCallback and RetrieveSoftwaresCompleted read it back
            // by that key.
            var taskRequest = new DashboardOperationRequest<IInstalledSoftwareProvider>(providers , RetrieveSoftwaresCompleted, CollectProviderDataCallback) {SharedData = {["ret"] = outValues}};

            // The timeout is armed before any provider is started, so a provider that never
            // answers is still aborted.
            TaskRequestTimeExpired(taskRequest, 300);

            foreach (var provider in providers)
            {
                // Each per-provider request carries the machine descriptor in its provider state
                // under "ProviderDescriptor".
                var request = new AsyncOperationRequest<IInstalledSoftwareProvider>(taskRequest, provider) {ProviderState = {["ProviderDescriptor"] = provider.ProviderDescription}};

                provider.GetInstalledSoftwareAsync(request);
            }
        }
        
        
        /// <summary>
        /// Internal operation response.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="e"></param>
        private void UpdatesCollectProviderDataCallback(object provider, ProviderResponseEventArgs e)
        {
            // Merges one machine's installed updates into the shared result under the same lock
            // and error handling as the software callback.
            var outValues = e.PersistentData.GetSharedData("ret") as SoftwaresResults;
            var sender = ((IInstalledSoftwareProvider)provider).ProviderDescription;
            if (sender is null || outValues is null)
            {
                return;
            }
            
            try
            {
                lock (outValues)
                {
                    if (e.ReturnValue is InstalledSoftwareInfo[] InstalledSoftwareItems)
                    {
                        foreach (var item in InstalledSoftwareItems)
                        {
                            // Unlike the software callback, the test for creating a new entry also
                            // compares the Program value of the group's first stored instance with
                            // the incoming item, case-sensitively.
                            if (!outValues.Softwares.ContainsKey(item.UniqueName) || string.Compare(outValues.Softwares[item.UniqueName].Instances.First().Value.Program, item.Program) != 0)
                            {
                                outValues.Softwares.Add(item.UniqueName, new EngineSoftwareInfo());
                            }
                            outValues.Softwares[item.UniqueName].Instances[sender] = item;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                outValues.Errors[sender] = new ActionResultValue { IsSuccess = false, ErrorDescription = err.Message };
            }
        }
        
        /// <summary>
        /// Internal operation response.
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="e"></param>
        private void RetrieveUpdatesCompleted(object provider, OperationCompletedEventArgs e)
        {
            // Computes the agreement flags, then hands the merged updates to UpdatesRetrieved
            // subscribers.
            var outValues = e.PersistentData.GetSharedData("ret") as SoftwaresResults;
            CalculateModifyUninstallInstantceToUniqueInstantce(outValues);
            OnUpdatesRetrieved(outValues);
        }
        
        /// <summary>
        /// This method invokes asynchronous searching for installed updates on remote machines list.
        /// </summary>
        /// <param name="machines"></param>
        public void GetUpdatesAsync(ProviderDescriptor[] machines)
        {
            // The flow follows GetSoftwaresAsync, with the update callbacks wired in and
            // GetInstalledUpdatesAsync started on each provider.
            var outValues = new SoftwaresResults();
            var providers = GetProvidersList(machines);
            var taskRequest = new DashboardOperationRequest<IInstalledSoftwareProvider>(providers, RetrieveUpdatesCompleted, UpdatesCollectProviderDataCallback) { SharedData = { ["ret"] = outValues } };

            TaskRequestTimeExpired(taskRequest, 300);

            foreach (var provider in providers)
            {
                var request = new AsyncOperationRequest<IInstalledSoftwareProvider>(taskRequest, provider) { ProviderState = { ["ProviderDescriptor"] = provider.ProviderDescription } };
                
                provider.GetInstalledUpdatesAsync(request);
            }

        }
    }
}
