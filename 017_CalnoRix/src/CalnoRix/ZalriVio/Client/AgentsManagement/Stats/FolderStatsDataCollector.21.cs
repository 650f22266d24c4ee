/*
 * Converts folder records into stats data and turns stats data back into volatile folder records.
 * CreateFolderRecords pairs each data item with the connection at its Path, has the repository
 * tree create volatile folders, records every item in one aggregation transaction and links
 * hypervisor and resource folders to their connections. The last helpers build site or AWS stats
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Features;
using CalnoRix.ZalriVio.Client.Features.Infra.Instrumentiation;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.XenApp;
using CalnoRix.ZalriVio.Client.Records.AWS;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public partial class FolderStatsDataCollector
    {
		protected IRecordsDB recordsDB;

		#region Collect and Aggregate folder stats

		private IEnumerable<ZalriVioRecordData> ConvertFolderRecords(IEnumerable<paFolderRecord> folderRecords)
		{
			// A record with no Stats is kept; it is dropped only if its stats hold an Inherit
			// value or IsStatsApplicable equals false.
			return folderRecords.Where(r => r.IsStatsApplicable != false && (r.Stats == null || r.Stats.HasValue("Inherit") == false)).Select(CreateFolderRecordData);
		}

		private List<paFolderRecord> CreateFolderRecords(IReadOnlyCollection<ZalriVioRecordData> data, IRepositoryTree repositoryTree, bool commit = true)
		{
			DBTransaction t = recordsDB.CreateTransaction(DBTransactionType.FolderAggergation);

			List<cuFolderTreeItem> folders = new List<cuFolderTreeItem>();
			// Keyed by RecordId so each returned folder can be matched by its ID to its data item
			// and connection; a repeated RecordId keeps the last item.
			var d = new Dictionary<string, Tuple<ZalriVioRecordData, paFolderRecord>>();

			foreach (var item in data)
			{
				var folder = FindConnectionFolderByPath(Convert.ToString(item.GetPropertyValueOrDefault("Path", null)));
				var folderItem = CreateFolderTreeItem(item, folder);
				// Items for which no tree item is built are left out of both the list and the
				// lookup.
				if (folderItem != null)
				{
					folders.Add(folderItem);
					d[item.RecordId] = Tuple.Create(item, folder);
				}
			}

			// With no folders, no tree call or commit happens and an empty list is returned.
			if (folders.Count > 0)
			{
				List<paRepositoryRecord> childFolders = repositoryTree.CreateVolatileFolders(folders);

				foreach (var folder in childFolders)
				{
					var tuple = d[folder.ID];
					t.Update(tuple.Item1);

					// The as casts give null when the connection is of another type, so that null
					// is what gets stored.
					switch (folder.EntityType)
					{
						case (eEntityType.HypervisorFolder):
							(folder as paHypervisorFolder).HypervisorConnection = tuple.Item2 as paHypervisorConnection;
							break;

						case (eEntityType.ResourceFolder):
							(folder as paXDResourceFolder).XenDesktopConnection = tuple.Item2 as paXDSiteConnection;
							break;
					}
				}

				// With commit false the updates are made on the transaction but not committed
				// here.
				if (commit)
				{
					t.Commit();
				}

				// Only paFolderRecord entries are returned; other created repository records are
				// dropped.
				return childFolders.Where(x => x is paFolderRecord).Cast<paFolderRecord>().ToList();
			}

			return new List<paFolderRecord>();
		}

		private ZalriVioRecordData GetXenDesktopSiteRecord(paXDSiteConnection connection)
		{
			return CreateCitrixAndCloudSiteStats(connection);
		}

		private ZalriVioRecordData GetXenDesktopSiteData(paXDSiteConnection connection)
		{
			return CreateCitrixSiteStats(connection);
		}

		private ZalriVioRecordData GetAwsConnectionRecord(paAwsConnection paAwsConnection)
		{
			// The AWS stats take the connection's Path as their id.
			return BuildAwsFolderStats(paAwsConnection).WriteId(paAwsConnection.Path);
		}
		#endregion

	}
}
