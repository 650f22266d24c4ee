/*
 * Tracks Linux computer records per Linux data collector connection. Init receives the collector
 * connections and a string-keyed record dictionary. UpdateLinuxComputers applies tree changes and
 * extension id changes and returns a list of strings. Collectors are updated or removed by guid
 * string, and their computers are fetched singly or as a list.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public interface ILinuxRecordsHandler
    {
        void Init(KeyedConfigurationCollection<cuLinuxDCConnectionTreeItem> linuxDCConnections, Dictionary<string, CalnoRix.ZalriVio.Client.Records.paRecord> linuxRecords);
        List<String> UpdateLinuxComputers(ReposirotyTreeChanges changes, IEnumerable<ExtensionGuidChangeEventArgs> updates);
        void UpdateLDC(string ldcGuid);

        void RemoveLDC(string ldcGuid);

        paLinuxComputerRecord GetLinuxConnection(string ldcGuid, string linuxRecordGuid);
        List<paLinuxComputerRecord> GetLDCLinuxComputers(string ldcGuid);
    }
}
