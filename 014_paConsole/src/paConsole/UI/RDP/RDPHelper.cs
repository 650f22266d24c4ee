/*
 * Strips Linux entries from a repository record tree in place. The list overload removes Linux
 * containers, connections and machines from the list it is given, and hands each folder to the
 * record overload. The record overload recurses into nested folders through a temporary list of
 * child folders. It then deletes Linux machine children from the folder's keyed children by key.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;

namespace paConsole.UI.RDP
{
    /// <summary>
    /// Helper methods RDP UI and logic
    /// </summary>
    public static class RDPHelper
    {
        /// <summary>
        /// Removing Linux machines and connections from a list of records
        /// </summary>
        public static void FilterOutLinux(List<paRepositoryRecord> allRecords)
        {
            // Null or empty input is a no-op.
            if (allRecords == null || allRecords.Count == 0)
            {
                return;
            }

            // Removals wait for a second pass, because removing from a list while a foreach
            // enumerates it throws.
            List<paRepositoryRecord> recordsToRemove = new List<paRepositoryRecord>();
            foreach (paRepositoryRecord tRecord in allRecords)
            {
                if (tRecord is paLinuxDCContainer || tRecord is paLinuxDCConnection)
                {
                    recordsToRemove.Add(tRecord);
                }
                else if (tRecord is paFolderRecord)
                {
                    FilterOutLinux(tRecord);
                }
                else if (tRecord is paMachineRecord tMachineRecord && tMachineRecord.IsLinuxMachine)
                {
                    recordsToRemove.Add(tMachineRecord);
                }
            }

            foreach (paRepositoryRecord record in recordsToRemove)
            {
                allRecords.Remove(record);
            }
        }

        public static void FilterOutLinux(paRepositoryRecord rec)
        {
            if (rec is paFolderRecord tFolder && tFolder.Children != null && tFolder.Children.Count > 0)
            {
                // This new list only drives recursion into nested folders. Removals the list
                // overload makes from it leave tFolder.Children untouched, so at folder level only
                // Linux machines are dropped below.
                List<paRepositoryRecord> folderChildren = tFolder.Children.Where(pair =>  pair.Value is paFolderRecord).Select(pair => pair.Value).ToList();
                if (folderChildren != null && folderChildren.Count > 0)
                {
                    FilterOutLinux(folderChildren);
                }

                if (tFolder.Children != null && tFolder.Children.Count > 0)
                {
                    // The keys are gathered with ToList before anything is removed, since changing
                    // the dictionary while enumerating it would throw.
                    List<string> keysToRemove = tFolder.Children.Where(pair => pair.Value is paMachineRecord && (pair.Value as paMachineRecord).IsLinuxMachine).Select(pair => pair.Key).ToList();
                    if (keysToRemove == null) { return; }
                    foreach (string key in keysToRemove)
                    {
                        tFolder.Children.Remove(key);
                    }
                }
            }
        }
    }
}
