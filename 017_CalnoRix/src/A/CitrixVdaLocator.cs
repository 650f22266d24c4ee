/*
 * Looks up a machine by name and returns its computer GUID and parent folder through out
 * parameters. Both outputs are set first to no GUID and the repository root folder. Every early
 * return therefore still leaves usable values: a blank name, an unknown computer, or a parent
 * record that is not a folder. The two lookup failures also log a warning.
 */
using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using log4net;

namespace A;

internal static class CitrixVdaLocator
{
    public static void ResolveComputer(IComputersComponent computers, IRepositoryTree repositoryTree, ILog log, string machineName, out Guid? computerGuid, out paFolderRecord parentFolder)
    {
        computerGuid = null;
        parentFolder = repositoryTree.GetRootFolder();
        if (string.IsNullOrWhiteSpace(machineName))
        {
            return;
        }
        cuComputerTreeItem cuComputerTreeItem = computers.TryGetComputerByName(machineName);
        if (cuComputerTreeItem == null)
        {
            log.Warn("event_name=ComputerForCitrixVdaIsMissing machine_name=" + machineName);
            return;
        }
        // The GUID is set before the parent lookup, so if that lookup fails the caller still gets
        // the GUID, together with the root folder.
        computerGuid = new Guid(cuComputerTreeItem.ObjectGuid);
        paFolderRecord paFolderRecord = repositoryTree.FindRecordByGuid(cuComputerTreeItem.ParentGuid) as paFolderRecord;
        if (paFolderRecord == null)
        {
            log.Warn("event_name=ParentRecordForCitrixVdaIsMissing machine_name=" + machineName);
            return;
        }
        parentFolder = paFolderRecord;
    }
}
