/*
 * Creates connection failure log records from raw record data as a lazy iterator. All inputs are
 * grouped first, and then each item is tagged with its source, its parent folder and, for
 * XenDesktop site parents, the site name. Each item is then turned into a record bound to this
 * creator's information source. Nothing runs until the sequence is enumerated, and every new
 * enumeration mutates the inputs and groups them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixConnectionFailureLogs;
using CalnoRix.ZalriVio.Client.Records.Abstractions;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    internal partial class ConnectionFailureLogRecordCreator
    {
        public IEnumerable<ConnectionFailureLogRecord> CreateRecords(IReadOnlyCollection<ZalriVioRecordData> recordDatas)
        {
            // Because this is an iterator, this check and everything below run only when
            // enumeration starts.
            if (recordDatas.Count == 0)
            {
                yield break;
            }

            // Grouping covers the whole collection before the first record is yielded.
            var grouped = recordDatas.Select(s => new GroupResult(s)).ToList();
            CreateGroupItems(grouped);

            foreach (var zalriVioRecordData in recordDatas)
            {
                // The input objects themselves are modified, and these properties remain on them
                // after enumeration.
                zalriVioRecordData.AddOrUpdateProperty("Source", "StoreFront Event Log");
                var parentFolder = GetParentFolder(zalriVioRecordData);
                if (parentFolder is paXDSiteConnection)
                {
                    zalriVioRecordData.AddOrUpdateProperty("xdSiteName", parentFolder.sName);
                }

                // With as, a creation param of another type becomes null, which EnsureNotNull then
                // checks before any field is set.
                var creationParams = RecordsDBFacade.CreateCreationParams(zalriVioRecordData) as ConnectionFailureLogRecordCreationParam;
                creationParams.EnsureNotNull("Citrix connection failure log creation param was not initialized correctly.");
                creationParams.InformationSourceId = this.InformationSource.oGuid;
                creationParams.ParentFolder = parentFolder;
                // The record gets a single folder path, the parent folder's path.
                creationParams.FolderPaths = new List<string> { parentFolder.Path };
                // The record is cast with as, so a result of another type would appear as null in
                // the sequence.
                yield return RecordsDBFacade.CreateRecord(creationParams) as ConnectionFailureLogRecord;
            }
        }
    }
}
