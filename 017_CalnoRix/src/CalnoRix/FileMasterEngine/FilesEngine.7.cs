/*
 * Deletes one or more files on several file-system providers at once and records each step in the
 * audit log. DeleteFile gives each provider an empty result and registers a pending request whose
 * shared data carries the result table, the path and the request itself. It then writes an
 * Initialized audit entry per file and starts each provider's delete without awaiting it.
 * OnOperationCompletedAsync later reads that shared data back, writes one Completed or Error entry
 * per provider and raises ActionCompleted. The providerNames map links both phases by group id and
 * is cleared once completion has been reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Auditing;
using Dashboards.Shared;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.FileMasterShared;

namespace CalnoRix.FileMasterEngine
{
    public partial class FilesEngine : IDisposable
    {
        public async Task DeleteFile(ProviderDescriptor[] providers, string path)
        {
            // Every requested provider gets an empty result up front, so both the catch block and
            // the completion handler can report on all of them.
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = new SynchronizedDictionary<ProviderDescriptor, ActionResultValue>();
            DashboardOperationRequest<IFileSystemProvider> operationRequest = null;
            try
            {
                foreach (ProviderDescriptor providerDescriptor in providers)
                {
                    results.Add(providerDescriptor, new ActionResultValue());
                }
                List<IFileSystemProvider> list = CreateProviders(providers);
                operationRequest = new DashboardOperationRequest<IFileSystemProvider>(list, OnOperationCompletedAsync, OnDeleteFileResponse);
                operationRequest.SharedData["ret"] = results;
                operationRequest.SharedData["path"] = path;
                // The request stores itself because the completion handler only receives the
                // shared data and must find the request again from there.
                operationRequest.SharedData["operationRequest"] = operationRequest;
                AddPendingRequest(operationRequest);
                // Path may hold several files separated by ';', but the folder recorded in the
                // audit comes from the first one only: for "C:\logs\a.txt;C:\logs\b.txt" it is
                // "C:\logs".
                string directoryName = Path.GetDirectoryName(path.Split(';')[0]);
                foreach (IFileSystemProvider provider in list)
                {
                    if (provider == null)
                    {
                        continue;
                    }
                    foreach (string filePath in path.Split(';'))
                    {
                        string groupId;
                        // Reuses the group id already given to this provider, so all its
                        // Initialized entries and its later completion entry share one GroupId; a
                        // new Guid is made only the first time the provider is seen.
                        if (!providerNames.ContainsKey(provider.Description))
                        {
                            groupId = Guid.NewGuid().ToString();
                        }
                        else
                        {
                            groupId = providerNames[provider.Description];
                        }
                        providerNames[provider.Description] = groupId;
                        // Each file gets its own Initialized entry with an audit count of 1, and
                        // awaiting it means the delete below starts only after every file for this
                        // provider is logged.
                        await RunOperationAsync(groupId, Path.GetFileName(filePath), directoryName, provider.Description.FQDN, ActionStatus.Initialized, null, 1);
                    }
                    AsyncOperationRequest<IFileSystemProvider> asyncOperationRequest = new AsyncOperationRequest<IFileSystemProvider>(operationRequest, provider);
                    asyncOperationRequest.ProviderState["instaceDescription"] = provider.Description;
                    // Not awaited: results come back through the request's callbacks. The whole
                    // ';'-joined path is passed unchanged, except that a bare drive such as "D:"
                    // becomes "D:\".
                    provider.DeleteFileAsync(asyncOperationRequest, path.EndsWith(":") ? (path + "\\") : path);
                }
            }
            catch (Exception ex)
            {
                // On failure every provider's result gets the same error text, then completion is
                // raised here and the pending request registered above is removed by its hash
                // code.
                foreach (ActionResultValue value in results.Values)
                {
                    if (ex is EvaluationFailedException)
                    {
                        value.ErrorDescription = EvaluationFailedException.BuildErrorMessage();
                    }
                    else
                    {
                        value.ErrorDescription = ex.Message;
                    }
                }
                RaiseActionCompleted(new ActionResultArgs(results, "Deleted file " + path, path, ex.Message, FilesControllerOperationCode.Delete));
                if (operationRequest != null)
                {
                    RemovePendingRequest(operationRequest.GetHashCode());
                }
            }
        }

        private async Task<bool> RunOperationAsync(string groupId, string fileName, string selectedFolder, string objectName, ActionStatus status, string errorMessage, int auditsCount)
        {
            return await auditService.RunAudit(async () =>
            {
                ActionAuditLogEntry actionAuditLogEntry = AuditEntryCreator.CreateAuditEntry<ActionAuditLogEntry>(Guid.NewGuid().ToString(), "Delete File");
                actionAuditLogEntry.ObjectType = "Machine";
                actionAuditLogEntry.ObjectGuid = Guid.NewGuid().ToString();
                actionAuditLogEntry.GroupId = groupId;
                actionAuditLogEntry.Status = status;
                actionAuditLogEntry.ObjectName = objectName;
                actionAuditLogEntry.ExecutingComputer = objectName;
                actionAuditLogEntry.AuditsCount = auditsCount;
                // Completion calls pass empty name and folder, so their entries get no file
                // details and a null ActionId, unlike the per-file Initialized entries.
                if (!string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(selectedFolder))
                {
                    actionAuditLogEntry.Details.Add("FileName", fileName);
                    actionAuditLogEntry.Details.Add("SelectedFolder", selectedFolder);
                }
                else
                {
                    actionAuditLogEntry.ActionId = null;
                }
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    actionAuditLogEntry.Details.Add("errorMessage", errorMessage);
                }
                await auditService.InsertLogEntry(actionAuditLogEntry);
            });
        }

        /// <summary>
        /// Runs once the operation request reports completion; as async void, any exception it
        /// throws is not returned to a caller.
        /// </summary>
        private async void OnOperationCompletedAsync(object sender, OperationCompletedEventArgs e)
        {
            OperationPersistentData persistentData = e.PersistentData;
            SynchronizedDictionary<ProviderDescriptor, ActionResultValue> results = persistentData.GetSharedData("ret") as SynchronizedDictionary<ProviderDescriptor, ActionResultValue>;
            DashboardOperationRequest<IFileSystemProvider> operationRequest = e.PersistentData.GetSharedData("operationRequest") as DashboardOperationRequest<IFileSystemProvider>;
            lock (pendingRequests)
            {
                // Puts the request back under its hash code while holding the lock on
                // pendingRequests.
                pendingRequests[operationRequest.GetHashCode()] = operationRequest;
            }
            string path = e.PersistentData.GetSharedData("path") as string;
            // The summary entry counts every file in the request: "a.txt;b.txt" gives 2.
            int pathCount = path.Split(';').Length;
            foreach (KeyValuePair<ProviderDescriptor, ActionResultValue> keyValuePair in results)
            {
                if (keyValuePair.Value.IsSuccess)
                {
                    // The group id is looked up by the result key, so it relies on DeleteFile
                    // having stored one for this provider.
                    await RunOperationAsync(providerNames[keyValuePair.Key], string.Empty, string.Empty, keyValuePair.Key.FQDN, ActionStatus.Completed, null, pathCount);
                }
                else
                {
                    await RunOperationAsync(providerNames[keyValuePair.Key], string.Empty, string.Empty, keyValuePair.Key.FQDN, ActionStatus.Error, keyValuePair.Value.ErrorDescription, pathCount);
                }
            }
            // Cleared after the summaries are written, so the next DeleteFile starts fresh group
            // ids.
            providerNames.Clear();
            RaiseActionCompleted(new ActionResultArgs(results, "Deleted file " + path, path, string.Empty, FilesControllerOperationCode.Delete));
        }
    }
}
