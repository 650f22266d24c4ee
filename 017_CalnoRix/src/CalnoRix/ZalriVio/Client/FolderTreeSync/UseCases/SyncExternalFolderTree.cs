/*
 * Selects which of the requested folders should be removed and records each one in the process log
 * before returning them. GetResult reduces both machine lists to their paths, keeps a folder when
 * a machine being removed matches it or when no removal candidate matches it, and passes the kept
 * folders to the audit log and then to the Result. Matching is done only through
 * Utils.RecordBelongsToPath. A null list in the Request makes GetResult throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.PowerShell.Configuration;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.UseCases
{
    internal class SyncExternalFolderTree : IBusinessProcess<SyncExternalFolderTree.Result>
    {
        /// <summary>
        /// The logger is built with GetLogContext, so each entry carries the extension name from
        /// the request.
        /// </summary>
        private readonly IProcessLogger Logger;

        public SyncExternalFolderTree(Request request)
        {
            Logger = new ProcessLogger(LogConstants.Category, ProcessNames.SyncExternalFolderTree,
                new Func<KeyValuePair<string, string>>[] { GetLogContext });
            _request = request;
        }

        private Request _request { get; set; }
        public Result GetResult()
        {

            var machinesToRemove = _request.MachinesToRemove
                .Select(x => x.Path).ToList();

            var machineCandidatesToRemove = _request.MachineCandidatesToRemove
                .Select(x => x.Path).ToList();

            // A folder is kept on either test, so with an empty MachineCandidatesToRemove list
            // every folder in FoldersToRemove is kept. The folders keep their original order.
            var foldersToRemove = _request.FoldersToRemove
                .Where(x => IsFolderForExtension(x, machinesToRemove) || IsEmptyFolder(x, machineCandidatesToRemove))
                .ToList();

            RecordAuditLogForFoldersToRemove(foldersToRemove);
            return BuildResult(foldersToRemove);
        }

        /// <summary>
        /// True when no candidate path matches the folder, which includes the case where the
        /// candidate list is empty.
        /// </summary>
        private static bool IsEmptyFolder(ObjectDescriptor folder, List<string> machineCandidatesToRemove)
        {
            return !IsFolderForExtension(folder, machineCandidatesToRemove);
        }

        /// <summary>
        /// True as soon as one machine path matches the folder.
        /// </summary>
        private static bool IsFolderForExtension(ObjectDescriptor folder, List<string> machinesToRemove)
        {
            return machinesToRemove.Any(machinePath => Utils.RecordBelongsToPath(machinePath, folder.NameOrPath));
        }

        private Result BuildResult(List<ObjectDescriptor> foldersToRemove)
        {
            return new Result
            {
                FoldersToRemove = foldersToRemove
            };
        }

        private void RecordAuditLogForFoldersToRemove(List<ObjectDescriptor> foldersToRemove)
        {
            // Writes one log line for each kept folder, in list order, with the same message
            // whatever test selected it.
            foldersToRemove.Select(x =>
                    $"Folder '{x.NameOrPath}' will be removed since it has no existing machines in it.")
                .ForEach(Logger.Log);
        }

        private KeyValuePair<string, string> GetLogContext()
        {
            return new KeyValuePair<string, string>(LogConstants.LogKeys.ExternalExtensionName, _request.ExtensionConfig.ExtensionName);
        }

        public class Request
        {
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public List<ComputerDetails> MachineCandidatesToRemove { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class Result
        {
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
        }
    }
}
