/*
 * Collects Horizon machine, user, desktop pool and farm data through the
 * c80bcf0092d75fd2b688421da789e2497 API client and turns it into dictionaries keyed by id strings.
 * Machine views are first split into machine and user id arrays, those arrays drive the info
 * queries, and GetMachineInfosDictionary joins the resulting user and machine info dictionaries
 * for each machine. Query methods time their calls, send telemetry from a finally block, usually
 * count failures on _dataErrorCollector, and hand exceptions to ProcessQueryException, which
 * either records the error so collection goes on or rethrows to abort it. Some queries fall back
 * to results stored earlier through AddQuery on ca5ce06a9ecc559c55f95c8f732586476 when the live
 * call fails. Cancellation on c6afac41f46a5bd49de28aa74bf85c6bb is checked inside loops, so a run
 * can stop early with partial results.
 */
using HorizonCommon;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.Cryptography;
using HorizonViewAccessor.Modules;
using HorizonViewAccessor.ViewApiService;
using HorizonViewAccessor.ViewServiceWcfClient;
using log4net;
using CalnoRix.Common;
using CalnoRix.General;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ZalriVio.Horizon.API;

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        #region Private methods

        /// <summary>
        /// Joins each machine view with its assigned user's info and its machine info, looked up by
        /// user id and machine id string, and builds HorizonComputer objects keyed by their Id.
        /// Either lookup dictionary may be null, in which case the matching argument to
        /// ExtractMachineStateFromMachineInfo is null. A null machinesIdentifiers gives an empty
        /// dictionary, and a cancellation request returns the machines built so far.
        /// </summary>
        private Dictionary<string, HorizonComputer> GetMachineInfosDictionary(IEnumerable machinesIdentifiers,
                Dictionary<string, ADUserOrGroupInfo> usersInfoDictionary, Dictionary<string, MachineInfo> machineInfoDictionary,
                HorizonPod horizonPod)
        {
            var result = new Dictionary<string, HorizonComputer>();

            if (machinesIdentifiers == null)
            {
                return result;
            }

            // Each element of the non-generic sequence is cast to MachineNamesView, so an item of
            // another type throws InvalidCastException here.
            foreach (ViewApiService.MachineNamesView machine in machinesIdentifiers)
            {
                if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                {
                    return result;
                }

                ADUserOrGroupInfo machineUserInfo = null;
                if (usersInfoDictionary != null)
                {
                    if (machine.@base?.user != null)
                    {
                        usersInfoDictionary.TryGetValue(machine.@base.user.id, out machineUserInfo);
                    }
                }

                MachineInfo machineInfo = null;
                if (machineInfoDictionary != null)
                {
                    if (machine.id != null)
                    {
                        machineInfoDictionary.TryGetValue(machine.id.id, out machineInfo);
                    }
                }

                HorizonComputer horizonMachine = ExtractMachineStateFromMachineInfo(machine, horizonPod, machineUserInfo, machineInfo);
                // Machines for which ExtractMachineStateFromMachineInfo returns null are left out;
                // two machines with the same Id make Add throw ArgumentException, which ends the
                // whole call.
                if (horizonMachine != null)
                    result.Add(horizonMachine.Id, horizonMachine);
            }

            return result;
        }

        /// <summary>
        /// Splits machine views into two independent arrays: the id of every machine, even a null
        /// one, and the user id of each machine that has a user. The arrays are not aligned by
        /// position; three machines of which only the second has a user give three machine ids and
        /// one user id. Duplicates are kept, so a user assigned to several machines appears several
        /// times.
        /// </summary>
        private void GetObjectsSeparatedIdsFromMachine(IEnumerable machines, out MachineId[] machineIds, out UserOrGroupId[] usersOrGroupsIds)
        {
            var machinesIds = new List<MachineId>();
            var usersIds = new List<UserOrGroupId>();

            foreach (ViewApiService.MachineNamesView machine in machines)
            {
                machinesIds.Add(machine.id);

                if (machine.@base?.user != null)
                {
                    usersIds.Add(machine.@base.user);
                }
            }

            machineIds = machinesIds.ToArray();
            usersOrGroupsIds = usersIds.ToArray();
        }

        // Returns an array of FarmIds
        private ViewApiService.FarmId[] GetFarmsIdsFromFarmView(IEnumerable farmsInfos)
        {
            // Takes the id of each farm summary in enumeration order, keeping duplicates; a null
            // farmsInfos throws when the foreach starts.
            var farmsIds = new List<ViewApiService.FarmId>();
            foreach (ViewApiService.FarmSummaryView farm in farmsInfos)
            {
                farmsIds.Add(farm.id);
            }
            return farmsIds.ToArray();
        }

        // Returns an array of DesktopIds
        private ViewApiService.DesktopId[] GetDesktopsIdsFromDesktopSummaryView(IEnumerable machineInfos)
        {
            // Same pattern as the farm version: each element is cast to DesktopSummaryView and its
            // id added, keeping order and duplicates.
            var desktopsIds = new List<ViewApiService.DesktopId>();
            foreach (ViewApiService.DesktopSummaryView desktop in machineInfos)
            {
                desktopsIds.Add(desktop.id);
            }
            return desktopsIds.ToArray();
        }

        // Gets the 'user' field of each machine in a batch query
        private Dictionary<String, ViewApiService.ADUserOrGroupInfo> GetUserInfos(ViewApiService.UserOrGroupId[] ids)
        {
            // Results are keyed by the string id of each returned user or group; when the API
            // returns an id twice, the first entry wins.
            var usersInfosDictionary = new Dictionary<String, ViewApiService.ADUserOrGroupInfo>();
            var queryTimer = new Stopwatch();
            // Stays empty on success so telemetry reports no error; only the catch fills it with
            // the recursive exception text.
            var exceptionString = "";
            try
            {
                queryTimer.Start();
                // Optimization to reduce querying from API when the list of machines has no users (e.g. inactive Pools)
                if (ids.Length > 0)
                {
                    // Cancellation returns null rather than an empty dictionary, so callers must
                    // handle both; GetMachineInfosDictionary accepts a null user dictionary. The
                    // finally block still sends telemetry for this early return.
                    if (c6afac41f46a5bd49de28aa74bf85c6bb.IsCancellationRequested)
                    {
                        return null;
                    }

                    var queryResult = c80bcf0092d75fd2b688421da789e2497.ADUserOrGroup.ADUserOrGroup_GetInfos(ids);

                    if (null != queryResult)
                    {
                        foreach (var currentInfo in queryResult)
                        {
                            if (!usersInfosDictionary.ContainsKey(currentInfo.id.id))
                            {
                                usersInfosDictionary.Add(currentInfo.id.id, currentInfo);
                            }
                        }
                    }
                }

                queryTimer.Stop();
                // Stores the dictionary, even an empty one when no ids were given, so a later
                // failing call can fall back to it through GetCachedQuery.
                this.ca5ce06a9ecc559c55f95c8f732586476?.AddQuery("ADUserOrGroup_GetInfos", usersInfosDictionary);
            }
            catch (Exception ex)
            {
                queryTimer.Stop();
                exceptionString = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                IncrementError(ex, "GetUserInfos", "Failed during get assigned users info", ref _dataErrorCollector.InfrastructureDataCollection);

                //API Call: ADUserOrGroup_GetInfos, this is not a big issue to deadend here
                Dictionary<string, ADUserOrGroupInfo> cachedData = (Dictionary<string, ADUserOrGroupInfo>)this.ca5ce06a9ecc559c55f95c8f732586476?.GetCachedQuery("ADUserOrGroup_GetInfos", ex);
                if (null != cachedData)
                {
                    DebugBadLine("Stale data, error on ADUserOrGroup_GetInfos");
                    usersInfosDictionary = cachedData;
                }
                // This call may rethrow; the finally block still sends telemetry before the
                // exception leaves the method.
                ProcessQueryException(ex, cachedData != null);
            }
            finally
            {
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "ADUserOrGroup_GetInfos",
                    "entityModel", "list", queryTimer.ElapsedMilliseconds, exceptionString);
            }

            return usersInfosDictionary;
        }

        // Gets the Machine Infos (e.g. OS name, Agent version) in batches of requests
        private Dictionary<String, ViewApiService.MachineInfo> GetMachinesInfosDic(ViewApiService.MachineId[] ids)
        {
            var machinesInfosDic = new Dictionary<String, ViewApiService.MachineInfo>();
            try
            {
                List<ViewApiService.MachineInfo> machinesInfos = GetMachineInfos(ids);
                // Check for duplicated entries and keep the latest one (agent upgrades)
                if (null != machinesInfos)
                {
                    foreach (ViewApiService.MachineInfo machineInfo in machinesInfos)
                    {
                        var id = machineInfo.id.id;
                        // Duplicated machine ids are resolved here: the first entry stays unless
                        // both it and the newcomer carry managedMachineData and the newcomer's
                        // createTime is later. Entries with createTime 10 then 20 keep 20, entries
                        // with 20 then 10 also keep 20, and an existing entry without
                        // managedMachineData is never replaced.
                        if (machinesInfosDic.TryGetValue(id, out var entry))
                        {
                            // Runtime info is present, get both and compare metadata info wise
                            if (null != entry.managedMachineData)
                            {
                                // Compare unknown entries by creation time, default to current machine info
                                if (null != machineInfo.managedMachineData)
                                {
                                    // Update with new entry
                                    if (entry.managedMachineData.createTime < machineInfo.managedMachineData.createTime)
                                    {
                                        machinesInfosDic[id] = machineInfo;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //no entry, add to dictionary
                            machinesInfosDic.Add(id, machineInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one rethrown by ProcessQueryException inside
                // GetMachineInfos, is logged and counted under the
                // c1ea6ab06280308ee2c2131348b56d31b key, and the entries gathered so far, possibly
                // none, are returned instead of the exception.
                cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("Failed to get machine infos", ex);
                DebugBadLine(c1ea6ab06280308ee2c2131348b56d31b);
            }
            return machinesInfosDic;
        }

        // Gets the desktop pools infos as dictionary from the desktops Ids, inputted in separated requests
        private Dictionary<String, ViewApiService.DesktopInfo> GetDesktopInfosDic(ViewApiService.DesktopId[] ids)
        {
            var desktopsInfosDic = new Dictionary<String, ViewApiService.DesktopInfo>();
            // Each desktop id is queried separately with its own timer, error handling and
            // telemetry event, so one failing id does not stop the rest unless
            // ProcessQueryException rethrows.
            foreach (ViewApiService.DesktopId desktopId in ids)
            {
                var queryTimer = new Stopwatch();
                var exceptionString = string.Empty;
                try
                {
                    queryTimer.Start();
                    // TryCachedQuery receives the call as a lambda, a label built from the
                    // operation name and desktop id, and the cancellation token; a null result
                    // leaves the id out of the dictionary, and a repeated id keeps its first
                    // result.
                    var item = TryCachedQuery(attempt => c80bcf0092d75fd2b688421da789e2497.Desktop.Desktop_Get(desktopId), "Desktop_Get " + desktopId.id, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                    if(null != item)
                    {
                        if (!desktopsInfosDic.ContainsKey(desktopId.id))
                            desktopsInfosDic.Add(desktopId.id, item);
                    }
                    queryTimer.Stop();
                }
                catch (Exception ex)
                {
                    queryTimer.Stop();
                    exceptionString = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                    // Counts the failure against PoolDataCollectionErrors and TotalErrors through
                    // IncrementError before ProcessQueryException decides whether to continue.
                    IncrementError(ex, "Desktop_Get", "Failed during 'Desktop_Get' for Item " + desktopId.id, ref _dataErrorCollector.PoolDataCollectionErrors, "GetDesktopInfosDic");
                    ProcessQueryException(ex);
                }
                finally
                {
                    SendQueryTelemetry(desktopId.id, "api_invoke", "Desktop_Get",
                        "entityModel", "seek", queryTimer.ElapsedMilliseconds, exceptionString);
                }
            }
            return desktopsInfosDic;
        }

        /// <summary>
        /// Logs the error, then atomically increments both the given counter and TotalErrors on
        /// _dataErrorCollector; callers pass a counter field of that collector by ref so
        /// Interlocked can update it in place. When the collector is null only an error naming
        /// errorSourceMethod is logged, which CallerMemberName fills with the calling method unless
        /// the caller supplies a name.
        /// </summary>
        private void IncrementError(Exception ex, string telemetryIdentifier, string message, ref int field, [CallerMemberName] string errorSourceMethod = null, params string[] additionalKVPs)
        {
            cdd5e4fddc09f1d4348e2628cdcacd96f.Error(message, ex);

            if (_dataErrorCollector != null)
            {
                Interlocked.Increment(ref field);
                Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
            }
            else
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in " + errorSourceMethod + " - _dataErrorCollector == null");
            }
        }

        // Gets the desktop pools detail views as dictionary from the desktops Ids, inputted in separated requests
        private Dictionary<String, ViewApiService.DesktopDetailView> GetDesktopInfosViewDic(ViewApiService.DesktopId[] ids)
        {
            // Mirrors GetDesktopInfosDic but fetches detail views; failures are only logged at
            // verbose level and are not counted on _dataErrorCollector before
            // ProcessQueryException decides whether to continue.
            var desktopsInfosDic = new Dictionary<String, ViewApiService.DesktopDetailView>();

            foreach (ViewApiService.DesktopId desktopId in ids)
            {
                var queryTimer = new Stopwatch();
                var exceptionString = "";
                try
                {
                    queryTimer.Start();
                    var item = TryCachedQuery(attempt => c80bcf0092d75fd2b688421da789e2497.Desktop.Desktop_GetDetailView(desktopId), "Desktop_GetDetailView " + desktopId.id, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                    if (null != item)
                    {
                        if (!desktopsInfosDic.ContainsKey(desktopId.id))
                            desktopsInfosDic.Add(desktopId.id, item);
                    }
                    queryTimer.Stop();
                }
                catch (Exception ex)
                {
                    queryTimer.Stop();
                    exceptionString = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                    cdd5e4fddc09f1d4348e2628cdcacd96f.VerboseFormat("Failed during 'Desktop_GetDetailView' for Desktop Id " + desktopId.id, ex);
                    ProcessQueryException(ex);
                }
                finally
                {
                    SendQueryTelemetry(desktopId.id, "api_invoke", "Desktop_GetDetailView",
                        "entityModel", "seek", queryTimer.ElapsedMilliseconds, exceptionString);
                }
            }

            return desktopsInfosDic;
        }

        // Gets the farm infos as dictionary from the farms Ids, inputted in separated requests
        private Dictionary<String, ViewApiService.FarmInfo> GetFarmsInfosDic(ViewApiService.FarmId[] ids)
        {
            // Same per-id loop for farms; failures are counted inline against
            // InfrastructureDataCollection and TotalErrors instead of through IncrementError.
            var farmsInfosDic = new Dictionary<String, ViewApiService.FarmInfo>();
            foreach (ViewApiService.FarmId farmId in ids)
            {
                var queryTimer = new Stopwatch();
                var exceptionString = "";
                try
                {
                    queryTimer.Start();
                    var item = TryCachedQuery(attempt => c80bcf0092d75fd2b688421da789e2497.Farm.Farm_Get(farmId), "Farm_Get  " + farmId.id, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                    if (null != item)
                    {
                        if (!farmsInfosDic.ContainsKey(farmId.id))
                            farmsInfosDic.Add(farmId.id, item);
                    }
                    queryTimer.Stop();
                }
                catch (Exception ex)
                {
                    queryTimer.Stop();
                    exceptionString = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                    cdd5e4fddc09f1d4348e2628cdcacd96f.VerboseFormat("Failed during 'Farm_Get' for Farm Id " + farmId.id, ex);
                    if (_dataErrorCollector != null)
                    {
                        Interlocked.Increment(ref _dataErrorCollector.InfrastructureDataCollection);
                        Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                    }
                    else
                    {
                        cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in GetFarmsInfosDic - _dataCollector == null");
                    }
                    ProcessQueryException(ex);
                }
                finally
                {
                    SendQueryTelemetry(farmId?.id, "api_invoke", "Farm_Get",
                        "entityModel", "seek", queryTimer.ElapsedMilliseconds, exceptionString);
                }
            }
            return farmsInfosDic;
        }

        // Break the result into smaller chunks to prevent timeout
        private List<MachineInfo> GetMachineInfos(ViewApiService.MachineId[] ids)
        {
            // Splits large id arrays into batches of c33f5acbc7bb91d2ce606716fc0ffbf83 ids queried
            // in parallel and queries smaller arrays in one call. Batching applies only when that
            // size is positive and the ids outnumber it; a null or empty array makes no call and
            // yields an empty list.
            var resultMachineInfos = new List<MachineInfo>();
            var queryTimer = new Stopwatch();
            var exceptionString = "";
            var numBatches = 0;
            var minBatchSize = c33f5acbc7bb91d2ce606716fc0ffbf83;
            var totalItems = 0;
            try
            {
                queryTimer.Start();
                if (ids != null)
                {
                    // Trim array into small batches if needed
                    if (ids.Length > c33f5acbc7bb91d2ce606716fc0ffbf83 && c33f5acbc7bb91d2ce606716fc0ffbf83 > 0)
                    {
                        var idsList = ids.ToList();
                        // numBatches counts only full batches, by integer division: 250 ids with a
                        // batch size of 100 give 2, while the loop below starts three tasks of
                        // 100, 100 and 50 ids.
                        numBatches = idsList.Count / c33f5acbc7bb91d2ce606716fc0ffbf83;
                        totalItems = idsList.Count;
                        var tasks = new List<Task<ViewApiService.MachineInfo[]>>();
                        // Run all batches in parallel
                        for (int i = 0; i < idsList.Count; i += c33f5acbc7bb91d2ce606716fc0ffbf83)
                        {
                            // GetRange takes only what remains for the last batch, so it never
                            // asks for more items than exist; each lambda captures its own batch
                            // variable because it is declared inside the loop.
                            var batch = idsList.GetRange(i, Math.Min(c33f5acbc7bb91d2ce606716fc0ffbf83, idsList.Count - i));
                            tasks.Add(Task.Factory.StartNew(() => c80bcf0092d75fd2b688421da789e2497.Machine.Machine_GetInfos(batch.ToArray()), c6afac41f46a5bd49de28aa74bf85c6bb.Token));
                        }

                        // Wait for all tasks and add to final result
                        Task[] tasksArray = tasks.ToArray();
                        // Results are read only after every task has finished. A failing task
                        // surfaces from Task.WaitAll as an AggregateException, and cancellation
                        // also throws here, so both reach the general catch below rather than the
                        // FaultException one.
                        Task.WaitAll(tasksArray, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                        foreach (var task in tasks)
                        {
                            // Tasks are read in creation order, so results keep batch order.
                            resultMachineInfos.AddMany(task.Result);
                        }
                    }
                    else if (ids.Length > 0)
                    {
                        resultMachineInfos.AddMany(c80bcf0092d75fd2b688421da789e2497.Machine.Machine_GetInfos(ids));
                    }
                }

                // Records the combined list for the fallback used in the general catch; this step
                // is skipped whenever a query throws.
                this.ca5ce06a9ecc559c55f95c8f732586476?.AddQuery("Machine_GetInfos", resultMachineInfos);
                queryTimer.Stop();
            }
            catch (FaultException ex)
            {
                // A service fault is counted only in TotalErrors and is not passed to
                // ProcessQueryException, so no timeout or connection rethrow comes from it, and
                // the method returns the list as it stands, usually empty. When the message
                // contains "find entity", GetMachineInfoRERlease receives the exception and ids
                // and the telemetry error text stays empty; otherwise the text is "Fault " plus
                // the message.
                queryTimer.Stop();
                exceptionString = "";
                cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("Failed to get machine infos from API", ex);
                if (_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                {
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in GetMachineInfos - _dataErrorCollector == null");
                }
                if (ex.Message.Contains("find entity") == true)
                {
                    GetMachineInfoRERlease(ex, ids);
                }
                else
                {
                    exceptionString = "Fault " + ex.Message;
                }
            }
            catch (Exception ex)
            {
                queryTimer.Stop();
                exceptionString = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("Failed to get machine infos from API", ex);
                if (_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                {
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in GetMachineInfos - _dataErrorCollector == null");
                }

                //API Call: Machine_GetInfos , this is not a big issue to deadend here
                List<ViewApiService.MachineInfo> cachedData = (List<ViewApiService.MachineInfo>)this.ca5ce06a9ecc559c55f95c8f732586476?.GetCachedQuery("Machine_GetInfos", ex);
                if (null != cachedData)
                {
                    DebugBadLine("Stale data, error on Machine_GetInfos");
                    resultMachineInfos = cachedData;
                }
                ProcessQueryException(ex, cachedData != null);
            }
            finally
            {
                if (_dataErrorCollector != null)
                {
                    // Stores the larger of the recorded value and this query's elapsed
                    // milliseconds, so the field keeps the slowest query seen.
                    Interlocked.Exchange(ref _dataErrorCollector.LongestModelQuerySec, Math.Max(_dataErrorCollector.LongestModelQuerySec, queryTimer.ElapsedMilliseconds));
                }
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "Machine_GetInfos",
                    "entityModel", "batch", queryTimer.ElapsedMilliseconds, exceptionString, "num_batches=" + numBatches.ToString() + " total_items=" + totalItems.ToString());
            }
            return resultMachineInfos;
        }

        /// <summary>
        /// Counts how often each error key occurs in CurrentCollectionErrors, starting at 1 on
        /// first sight. The lock on c49d1edef77332624c54bd2fe6a2a7a62 keeps the lookup and the
        /// update together as one step for concurrent callers. If the collector or its dictionary
        /// is null, the lookup yields null, the Add branch runs, and the null-conditional turns it
        /// into no operation.
        /// </summary>
        private void DebugBadLine(string badine)
        {
            var temp = 0;
            lock (c49d1edef77332624c54bd2fe6a2a7a62)
            {
                if (_dataErrorCollector?.CurrentCollectionErrors?.TryGetValue(badine, out temp) != true)
                {
                    _dataErrorCollector?.CurrentCollectionErrors?.Add(badine, 1);
                }
                else
                {
                    _dataErrorCollector.CurrentCollectionErrors[badine] = temp + 1;
                }
            }
        }

        /// <summary>
        /// Classifies a failed query and decides whether collection continues; checks run in order
        /// and the first match wins. A match of ErrorContains on cad78f7839fdcf4c9ece603c7321216ed
        /// counts a missing entity and returns; a match on c0654837210bee3d4d491de1a03ab77ca counts
        /// an authentication error, calls UnSetAuthenticated and returns; when
        /// EnumerateExceptionTypes is true a connection error is counted and the exception
        /// rethrown. A timeout becomes TimeoutException only when recoverable is false.
        /// </summary>
        private void ProcessQueryException(Exception ex, bool recoverable = false)
        {
            if (ErrorContains(ex, cad78f7839fdcf4c9ece603c7321216ed))
            {
                Interlocked.Increment(ref _dataErrorCollector.RequestedEntityDoesntExist);
                DebugBadLine(cad78f7839fdcf4c9ece603c7321216ed);
                return;
            }
            if (ErrorContains(ex, c0654837210bee3d4d491de1a03ab77ca))
            {
                Interlocked.Increment(ref _dataErrorCollector.SessionNotAuthenticatedErrors);
                DebugBadLine(c0654837210bee3d4d491de1a03ab77ca);
                UnSetAuthenticated();
                return;
            }
            if (EnumerateExceptionTypes(ex))
            {
                Interlocked.Increment(ref _dataErrorCollector.ConnectionErrors);
                DebugBadLine(c360277d1ddde43c511f96e30a881af32);
                // Rethrowing leaves the calling method through its finally block, so telemetry is
                // still sent but no further ids in that loop are queried.
                throw ex;
            }
            if (!recoverable && ExceptionHasTimeout(ex))
            {
                Interlocked.Increment(ref _dataErrorCollector.TimeoutErrors);
                DebugBadLine(ca838d918318650b7b0a9dbc881dd06ae);
                // The new TimeoutException carries no inner exception; the original is only
                // counted and recorded under its key.
                throw new TimeoutException();
            }
            // Unmatched errors are tallied by their own message, or by "other error" when ex is
            // null.
            DebugBadLine(ex?.Message ?? "other error");
        }
        #endregion
    }
}
