/*
 * Decides which folders of a removal request are to be removed, from the paths of machines being
 * removed and of machine candidates. GetResult projects both machine lists to their paths. It
 * filters FoldersToRemove to folders containing a machine to remove, or containing no candidate at
 * all. It logs each survivor at trace level and returns the survivors in a RemovalResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using ZalriVio.PowerShell.Configuration;
using Utils = CalnoRix.ZalriVio.Client.FolderTreeSync.Utils;

namespace FolderTreeSync
{
    internal class RemoveFoldersHandler : IResultSource<RemoveFoldersHandler.RemovalResult>
    {
        readonly IComponentLogger _log;
        readonly RemovalRequest _request;
        public RemoveFoldersHandler(RemovalRequest request)
        {
            // GetExtensionNameProperty is passed as a delegate, so the extension name is read from
            // _request only when the logger calls it.
            _log = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.UpdateRemoveFoldersListOperation, new Func<KeyValuePair<string, string>>[] { GetExtensionNameProperty });
            _request = request;
        }

        public RemovalResult GetResult()
        {
            var machinesFound = _request.MachinesToRemove.Select(x => x.Path).ToList();
            var machineCandidates = _request.MachineCandidatesToRemove.Select(x => x.Path).ToList();

            // Traced: with folders A, B and C, a removed machine under A and a candidate under B,
            // A and C are kept and B is dropped. If there are no candidates, all folders pass. A
            // null request list throws ArgumentNullException from LINQ.
            var selectedFolders = _request.FoldersToRemove.Where(x => CheckIfHasAMachine(x, machinesFound) || CheckIfHasNoMachineCandidate(x, machineCandidates)).ToList();

            ShowInUi(selectedFolders);

            var finalResult = CollectFinalResults(selectedFolders);

            return finalResult;
        }

        static bool CheckIfHasNoMachineCandidate(ObjectDescriptor x, List<string> machineCandidates)
        {
            return !CheckIfHasAMachine(x, machineCandidates);
        }

        static bool CheckIfHasAMachine(ObjectDescriptor x, List<string> machinesFound)
        {
            // Matches when any path in the list belongs to the folder's NameOrPath according to
            // Utils.RecordBelongsToPath, so an empty list never matches.
            return machinesFound.Any(y => Utils.RecordBelongsToPath(y, x.NameOrPath));
        }

        RemovalResult CollectFinalResults(List<ObjectDescriptor> selectedFolders)
        {
            return new RemovalResult
            {
                FoldersToRemove = selectedFolders
            };
        }

        void ShowInUi(List<ObjectDescriptor> selectedFolders)
        {
            // Writes one trace message per folder, keeping list order, and logs nothing for an
            // empty selection.
            selectedFolders.Select(x => "Folder '" + x.NameOrPath + "' will be removed since it has no existing machines in it.").ToList().ForEach(_log.LogTrace);
        }

        KeyValuePair<string, string> GetExtensionNameProperty()
        {
            return new KeyValuePair<string, string>(ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);
        }

        public class RemovalRequest
        {
            public List<ComputerDetails> MachinesToRemove { get; set; }
            public List<ComputerDetails> MachineCandidatesToRemove { get; set; }
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class RemovalResult
        {
            public List<ObjectDescriptor> FoldersToRemove { get; set; }
        }
    }
}
