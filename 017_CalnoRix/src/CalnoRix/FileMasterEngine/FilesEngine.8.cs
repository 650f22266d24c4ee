/*
 * Starts a delete of one or more files across several providers and collects a result per
 * provider. DeleteFileAsync seeds the result map, builds a DashboardOperationRequest with QV and
 * XV, stores the map, the path and the request itself in SharedData, and calls GP. It then writes
 * an Initialized audit entry for each path on each provider and starts each provider's
 * DeleteFileAsync. QV later reads the same keys back, writes a Completed or Error entry per
 * provider, clears AP and passes the results to QW. AP carries the audit id per provider from the
 * first phase to QV.
 */
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.FileMasterShared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        public async Task DeleteFileAsync(IReadOnlyCollection<ProviderDescriptor> providerDescriptors, string path)
        {
            // Every descriptor gets an entry up front, so the catch block can set an error on each
            // one even if the failure happens before the providers are resolved.
            var ret = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            DashboardOperationRequest<IFileSystemProvider> operationRequest = null;
            try
            {
                foreach (var provider in providerDescriptors)
                {
                    ret.Add(provider, new ActionResultValue());
                }

                var providers = JB(providerDescriptors);

                operationRequest = new DashboardOperationRequest<IFileSystemProvider>(providers, QV, XV);
                operationRequest.SharedData["ret"] = ret;
                operationRequest.SharedData["path"] = path;
                // The request stores itself so QV can fetch it by this key and register it in HP.
                operationRequest.SharedData["operationRequest"] = operationRequest;
                GP(operationRequest);

                // path may hold several paths separated by ';'. The directory comes from the first
                // one only and is used for all of them. For example, "C:\a\x.txt;C:\b\y.txt"
                // audits both files under "C:\a".
                string directory = Path.GetDirectoryName(path.Split(';')[0]);
                foreach (var item in providers)
                {
                    // Null entries get no audit entry and no delete call.
                    if (item == null)
                    {
                        continue;
                    }

                    var paths = path.Split(';');
                    for (var i = 0; i < paths.Length; i++)
                    {
                        var item2 = paths[i];
                        string instaceDescription;
                        // One audit id per provider is reused for all of its paths. A new GUID is
                        // created only when none is stored yet.
                        if (!AP.TryGetValue(item.Description, out instaceDescription))
                        {
                            instaceDescription = Guid.NewGuid().ToString();
                        }

                        AP[item.Description] = instaceDescription;

                        // Each path is audited separately as Initialized with a count of 1, while
                        // QV's final entry carries the total count.
                        await UV(instaceDescription, Path.GetFileName(item2), directory, item.Description.FQDN,
                            Auditing.ActionStatus.Initialized, null, 1);
                    }

                    var eventRequest = new AsyncOperationRequest<IFileSystemProvider>(operationRequest, item);
                    eventRequest.ProviderState["instaceDescription"] = item.Description;
                    // The whole ';'-joined path goes to the provider. A path ending in a colon
                    // gets a backslash appended, so "D:" becomes "D:\". The call is not awaited
                    // here.
                    item.DeleteFileAsync(eventRequest, path.EndsWith(":") ? path + @"\" : path);
                }
            }
            catch (Exception er)
            {
                // Every provider entry gets the same error text. EvaluationFailedException uses
                // its own built message instead of er.Message.
                foreach (var item in ret.Values)
                {
                    if (er is EvaluationFailedException)
                    {
                        item.ErrorDescription = EvaluationFailedException.BuildErrorMessage();
                    }
                    else
                    {
                        item.ErrorDescription = er.Message;
                    }
                }

                QW(new ActionResultArgs(ret, "Deleted file " + path, path, er.Message, FilesControllerOperationCode.Delete));

                // LP receives the request's hash code, the same key QV uses when it stores the
                // request in HP.
                LP(operationRequest.GetHashCode());
            }
        }

        /// <summary>
        /// Because this is async void, exceptions from the audit calls cannot reach whoever raised
        /// it.
        /// </summary>
        private async void QV(object sender, IDashboardOperationRequest request)
        {
            var ret = request.PersistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            var operationRequest = request.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (HP)
            {
                HP[operationRequest.GetHashCode()] = operationRequest;
            }

            var path = request.PersistentData.GetSharedData("path") as string;
            // The number of ';'-separated paths is recorded on each provider's final audit entry.
            // For example, two paths give 2.
            var auditedPathsCount = path.Split(';').Length;

            foreach (var item in ret)
            {
                if (item.Value.IsSuccess)
                {
                    // The audit id is looked up by the same provider descriptor it was stored
                    // under when the delete started, so the final entry pairs with the Initialized
                    // ones.
                    await UV(AP[item.Key], string.Empty, string.Empty, item.Key.FQDN,
                        Auditing.ActionStatus.Completed, null, auditedPathsCount);
                }
                else
                {
                    await UV(AP[item.Key], string.Empty, string.Empty, item.Key.FQDN,
                        Auditing.ActionStatus.Error, item.Value.ErrorDescription, auditedPathsCount);
                }
            }

            // AP is cleared only after every final entry is written, so the next delete starts
            // with fresh audit ids.
            AP.Clear();

            QW(new ActionResultArgs(ret, "Deleted file " + path, path, string.Empty,
                FilesControllerOperationCode.Delete));
        }
    }
}
