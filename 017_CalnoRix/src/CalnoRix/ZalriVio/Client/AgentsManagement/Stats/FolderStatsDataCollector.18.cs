/*
 * Part of FolderStatsDataCollector that turns collected statistics into folder records stored in
 * the "Folders" table of recordsDB. MergeStats loads that table, replaces or passes through the
 * incoming stats and joins them with the folders by ID. Its result supplies the missingFolders and
 * folders values that UpdateFoldersFromLeafStats accepts. UpdateFoldersFromLeafStats builds folder
 * updates and hands them to ApplyFolderEvents, which turns collectionState's events into one
 * FolderAggergation transaction and removes volatile folders from the tree. The remaining helpers
 * copy stat values, count severities, find connection ancestors, build tree items and overlay
 * pipeline updates, using the shared recordsDB, collectionState, aggMap and STATS members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.AgentsManagement.Monitors.data_classes;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.Members;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats;

public partial class FolderStatsDataCollector
{
	/// <summary>
	/// Copies 21 fixed keys from folderStats into the record, each through Stat(); the dictionary
	/// indexer throws if any key is absent, so callers must supply all of them.
	/// </summary>
	private void CopyStatsToRecord(ZalriVioRecordData record, Dictionary<string, float> folderStats)
	{
		record.AddOrUpdateProperty("ConnectedHypervisors", folderStats["ConnectedHypervisors"].Stat());
		record.AddOrUpdateProperty("ConnectedEUCSites", folderStats["ConnectedEUCSites"].Stat());
		record.AddOrUpdateProperty("ConnectedClouds", folderStats["ConnectedClouds"].Stat());
		record.AddOrUpdateProperty("ConnectedNetScalers", folderStats["ConnectedNetScalers"].Stat());
		record.AddOrUpdateProperty("ConnectedResources", folderStats["ConnectedResources"].Stat());
		record.AddOrUpdateProperty("AverageDataCollectionInterval", folderStats["AverageDataCollectionInterval"].Stat());
		record.AddOrUpdateProperty("MaxDataCollectionInterval", folderStats["MaxDataCollectionInterval"].Stat());
		record.AddOrUpdateProperty("ConnectedInboundAgents", folderStats["ConnectedInboundAgents"].Stat());
		record.AddOrUpdateProperty("ConnectedOutboundAgents", folderStats["ConnectedOutboundAgents"].Stat());
		record.AddOrUpdateProperty("ConnectedOutboundExtensions", folderStats["ConnectedOutboundExtensions"].Stat());
		record.AddOrUpdateProperty("OutboundConnectionErrors", folderStats["OutboundConnectionErrors"].Stat());
		record.AddOrUpdateProperty("FailedMonitors", folderStats["FailedMonitors"].Stat());
		record.AddOrUpdateProperty("CriticalMonitors", folderStats["CriticalMonitors"].Stat());
		record.AddOrUpdateProperty("DegradedMonitors", folderStats["DegradedMonitors"].Stat());
		record.AddOrUpdateProperty("LowImpactedMonitors", folderStats["LowImpactedMonitors"].Stat());
		record.AddOrUpdateProperty("HealthyMonitors", folderStats["HealthyMonitors"].Stat());
		record.AddOrUpdateProperty("MonitorsAverageHealth", folderStats["MonitorsAverageHealth"].Stat());
		record.AddOrUpdateProperty("UsedCapacity", folderStats["UsedCapacity"].Stat());
		record.AddOrUpdateProperty("WeightUsageInbound", folderStats["WeightUsageInbound"].Stat());
		record.AddOrUpdateProperty("WeightUsageOutbound", folderStats["WeightUsageOutbound"].Stat());
		record.AddOrUpdateProperty("ConnectedAgents", folderStats["ConnectedAgents"].Stat());
	}

	/// <summary>
	/// Returns null when the Folders table is empty or cannot be read, which ValidStats treats as
	/// "no stat records". Otherwise it returns two STATS records.
	/// </summary>
	private IEnumerable<ZalriVioRecordData> CreateFolderStatRecords()
	{
		List<ZalriVioRecordData> list = new List<ZalriVioRecordData>();
		IEnumerable<paAwsContainer> source = recordsDB.QueryTable<paAwsContainer>("Folders");
		if (source == null || !source.Any())
		{
			return null;
		}
		// The first account-type folder supplies both the currency and the parent paths.
		paAwsContainer paAwsContainer = source.FirstOrDefault((paAwsContainer p) => p.ObjectType == eFolderType.Folder_Account);
		string text;
		if (paAwsContainer == null)
		{
			text = null;
		}
		else
		{
			// The currency comes from the first AwsRegion child that has a non-null Currency. If
			// there is no account or no such child, it falls back to "USD".
			text = (from p in paAwsContainer.Children.Values.Where((paRepositoryRecord p) => p.Type == "AwsRegion")
				select p.StringData[eRecordField.Currency]).FirstOrDefault((string p) => p != null);
		}
		if (text == null)
		{
			text = "USD";
		}
		string text2 = text;
		string sRecordID = STATS;
		string sParent;
		if (paAwsContainer == null)
		{
			sParent = null;
		}
		else
		{
			sParent = paAwsContainer.Path;
		}
		// The first record is placed under the account folder's path, or has no parent when there
		// is no account.
		ZalriVioRecordData zalriVioRecordData = new ZalriVioRecordData(sRecordID, sParent);
		zalriVioRecordData.AddOrUpdateProperty("AzureCurrency", text2);
		list.Add(zalriVioRecordData);
		// The second record carries the same currency but is placed one level up, under the
		// account's parent.
		ZalriVioRecordData zalriVioRecordData2 = new ZalriVioRecordData(STATS, paAwsContainer?.Parent.Path);
		zalriVioRecordData2.AddOrUpdateProperty("AzureCurrency", text2);
		list.Add(zalriVioRecordData2);
		return list;
	}

	/// <summary>
	/// Counts records per severity level and writes four counts. A level with no records gets 0
	/// through GetValueOrDefault, and levels other than these four are not written. Example: two
	/// red and one green record give red 2, orange 0, yellow 0, green 1.
	/// </summary>
	private void AddSeverityCounts(IEnumerable<paRecord> records, ZalriVioRecordData record, string infoRedPropertyName, string infoOrangePropertyName, string infoYellowPropertyName, string infoGreenPropertyName)
	{
		Dictionary<eRecordSeverityLevel, int> dictionary = (from p in records
			group p by p.RecordSeverityLevel).ToDictionary((IGrouping<eRecordSeverityLevel, paRecord> p) => p.Key, (IGrouping<eRecordSeverityLevel, paRecord> p) => p.Count());
		record.AddOrUpdateProperty(infoRedPropertyName, dictionary.GetValueOrDefault(eRecordSeverityLevel.RedState).Stat());
		record.AddOrUpdateProperty(infoOrangePropertyName, dictionary.GetValueOrDefault(eRecordSeverityLevel.OrangeState).Stat());
		record.AddOrUpdateProperty(infoYellowPropertyName, dictionary.GetValueOrDefault(eRecordSeverityLevel.YellowState).Stat());
		record.AddOrUpdateProperty(infoGreenPropertyName, dictionary.GetValueOrDefault(eRecordSeverityLevel.GreenState).Stat());
	}

	public void UpdateFoldersFromLeafStats(IReadOnlyCollection<ZalriVioRecordData> stats, IRepositoryTree tree, FolderUpdateBridge pipelineUpdates, IReadOnlyCollection<paFolderRecord> systemFolders, IReadOnlyCollection<ZalriVioRecordData> missingFolders)
	{
		// When the caller passes no folder list, the table is read here, so the dictionary and
		// ApplyFolderEvents see the same folders.
		systemFolders ??= recordsDB.QueryTable<paFolderRecord>("Folders").ToList();
		// IDs are matched case-insensitively. ToDictionary throws if two folders share an ID under
		// that comparison.
		Dictionary<string, paFolderRecord> folders = systemFolders.ToDictionary((paFolderRecord f) => f.ID, StringComparer.OrdinalIgnoreCase);
		IEnumerable<ZalriVioRecordData> system = CreateFolderUpdatesFromStats(stats, folders, missingFolders, completeVolatileFolders: true, tree, pipelineUpdates);
		ApplyFolderEvents(system, systemFolders, tree);
	}

	private void ApplyFolderEvents(IEnumerable<ZalriVioRecordData> system, IReadOnlyCollection<paFolderRecord> allFolders, IRepositoryTree tree)
	{
		// collectionState turns the folder updates into Add and Update events against the known
		// folders. Event types other than these two are skipped by the switch below.
		List<RecordEvent> list = collectionState.CompleteDataAccordingToState(system, allFolders);
		DBTransaction dBTransaction = recordsDB.CreateTransaction(DBTransactionType.FolderAggergation);
		List<string> list2 = new List<string>();
		Dictionary<string, paFolderRecord> dictionary = allFolders.ToDictionary((paFolderRecord p) => p.ID, StringComparer.OrdinalIgnoreCase);
		foreach (RecordEvent item in list)
		{
			switch (item.EventType)
			{
			case RecordEventType.Update:
				dBTransaction.Update(item.Data);
				break;
			case RecordEventType.Add:
				// An Add event is written only for a folder already in the table; unknown IDs
				// are dropped. Volatile folders are pulled from the tree instead of being stored,
				// and other known folders are stored as an update.
				if (dictionary.TryGetValue(item.Data.RecordId, out var value))
				{
					if (value is IVolatileFolder)
					{
						list2.Add(item.Data.RecordId);
					}
					else
					{
						dBTransaction.Update(item.Data);
					}
				}
				break;
			}
		}
		// Volatile IDs are gathered first and removed from the tree in a single call before the
		// transaction is committed.
		if (list2.Count > 0)
		{
			tree.RemoveVolatileFolders(list2);
		}
		dBTransaction.Commit();
	}

	/// <summary>
	/// Returns the joined stats, the list that JoinStatsWithFolders was given for missing folders,
	/// and the folder list it joined against.
	/// </summary>
	public (IReadOnlyCollection<ZalriVioRecordData> mergedUpdates, List<ZalriVioRecordData> missingFolders, IReadOnlyCollection<paFolderRecord> folders) MergeStats(IReadOnlyCollection<ZalriVioRecordData> stats)
	{
		List<paFolderRecord> list = recordsDB.QueryTable<paFolderRecord>("Folders").ToList();
		Dictionary<string, paFolderRecord> titlesToFolders = list.ToDictionary((paFolderRecord p) => p.ID, StringComparer.OrdinalIgnoreCase);
		List<ZalriVioRecordData> list2 = new List<ZalriVioRecordData>();
		// ToArray runs the ValidStats iterator, and with it CreateFolderStatRecords, at this point
		// rather than later.
		stats = ValidStats(stats).ToArray();
		// ToList enumerates the join now, so whatever it adds to list2 is in place before the
		// tuple is returned.
		stats = JoinStatsWithFolders(stats, titlesToFolders, list2).ToList();
		return (mergedUpdates: stats, missingFolders: list2, folders: list);
	}

	/// <summary>
	/// Lazy iterator. The input records pass through unchanged only when CreateFolderStatRecords
	/// returns null; otherwise only the generated stat records are yielded and the input is not
	/// read.
	/// </summary>
	private IEnumerable<ZalriVioRecordData> ValidStats(IEnumerable<ZalriVioRecordData> inputRecords)
	{
		IEnumerable<ZalriVioRecordData> enumerable = CreateFolderStatRecords();
		if (enumerable == null)
		{
			foreach (ZalriVioRecordData item in inputRecords)
			{
				yield return item;
			}
			yield break;
		}
		foreach (ZalriVioRecordData item2 in enumerable)
		{
			yield return item2;
		}
	}

	private paFolderRecord FindConnectionFolderByPath(string childpath)
	{
		if (string.IsNullOrEmpty(childpath))
		{
			return null;
		}
		string[] array = childpath.Split('\\');
		// Builds ancestor paths from nearest to farthest, leaving out the path itself. Example:
		// "A\B\C" yields "A\B", "A" and then the empty string.
		IEnumerable<string> enumerable = array.Select((string _, int i) => string.Join("\\", array.Take(array.Length - 1 - i)));
		Dictionary<string, paFolderRecord> dictionary = GetFoldersByPathWithoutDuplicates();
		foreach (string key in enumerable)
		{
			// The first ancestor that implements IExtensionConnectionRecord wins, so the nearest
			// connection folder is returned.
			if (dictionary.TryGetValue(key, out var value) && value is IExtensionConnectionRecord)
			{
				return value;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns null when there is no parent or when FolderKind matches no case below; the string
	/// switch compares case-sensitively.
	/// </summary>
	private cuFolderTreeItem CreateFolderTreeItem(ZalriVioRecordData system, paFolderRecord parent)
	{
		if (parent == null)
		{
			return null;
		}
		string text = Convert.ToString(system.GetPropertyValueOrDefault("FolderKind"));
		string text2 = Convert.ToString(system.GetPropertyValueOrDefault("Name"));
		string text3 = Convert.ToString(system.GetPropertyValueOrDefault("vParent"));
		cuFolderTreeItem cuFolderTreeItem = null;
		HFolderType eFolderType = HFolderType.HPod;
		// The flag marks kinds that all become a cuHyperFolderTreeItem. For those, eFolderType
		// always gets set in the case, so its HPod starting value is replaced.
		bool flag = false;
		switch (text)
		{
		case "datacenter":
		case "hfolder":
			flag = true;
			eFolderType = HFolderType.Datacenter;
			break;
		case "hyperVHost":
			cuFolderTreeItem = new VolatileHypervisorConnectionItem
			{
				eHypervisorType = ExtensionTypes.HyperV,
				FolderType = HFolderType.HyperV
			};
			break;
		case "cluster":
			flag = true;
			eFolderType = HFolderType.Cluster;
			break;
		case "Farm":
			cuFolderTreeItem = new cuXDFolderTreeItem
			{
				FolderType = XDFolderTypes.Farm
			};
			break;
		// VsanDatastoreTypeValue is a constant of this class, and it maps to a HVirtualCenter
		// folder.
		case VsanDatastoreTypeValue:
			flag = true;
			eFolderType = HFolderType.HVirtualCenter;
			break;
		case "deliveryGroup":
			cuFolderTreeItem = new cuXDFolderTreeItem
			{
				FolderType = XDFolderTypes.DeliveryGroup
			};
			break;
		case "deliveryGroupFolder":
			cuFolderTreeItem = new cuXDFolderTreeItem
			{
				FolderType = XDFolderTypes.DeliveryGroupFolder
			};
			break;
		case "DesktopPool":
			cuFolderTreeItem = new cuXDFolderTreeItem
			{
				FolderType = XDFolderTypes.DesktopPool
			};
			break;
		case "RdsDesktopPool":
			cuFolderTreeItem = new cuXDFolderTreeItem
			{
				FolderType = XDFolderTypes.RdsDesktopPool
			};
			break;
		case "azureResourceGroup":
			cuFolderTreeItem = new cuAzureResourceGroupTreeItem
			{
				FolderType = AzureFolderType.ResourceGroup
			};
			break;
		case "Gpu":
			flag = true;
			eFolderType = HFolderType.HGpu;
			break;
		}
		if (flag)
		{
			// Hyper folder items record the parent folder's ID as HypervisorId. Example: kind
			// "cluster" under parent X gives a Cluster item with HypervisorId X.
			cuFolderTreeItem = new cuHyperFolderTreeItem
			{
				FolderType = eFolderType,
				HypervisorId = parent.ID
			};
		}
		// Every item created gets the record ID, the vParent value and the name.
		if (cuFolderTreeItem != null)
		{
			cuFolderTreeItem.ObjectGuid = system.RecordId;
			cuFolderTreeItem.ParentGuid = text3;
			cuFolderTreeItem.sName = text2;
		}
		return cuFolderTreeItem;
	}

	/// <summary>
	/// Overlays pipeline properties onto matching folder records in place. Without pipelineUpdates,
	/// nothing changes.
	/// </summary>
	private void MergePipelineUpdates(IReadOnlyCollection<ZalriVioRecordData> system, FolderUpdateBridge pipelineUpdates = null)
	{
		if (pipelineUpdates == null)
		{
			return;
		}
		// This lookup uses the default case-sensitive comparer, unlike the folder dictionaries.
		// ToDictionary throws if two pipeline updates share a RecordId.
		Dictionary<string, ZalriVioRecordData> dictionary = pipelineUpdates.GetPipelineUpdates().ToDictionary((ZalriVioRecordData p) => p.RecordId);
		foreach (ZalriVioRecordData item in system)
		{
			if (!dictionary.TryGetValue(item.RecordId, out var value))
			{
				continue;
			}
			foreach (PropertyUpdate item2 in value.Properties)
			{
				PropertyUpdate p = item2;
				// Fields that aggMap marks as non-overridable keep their aggregated value.
				if (!aggMap.IsNonOverridableField(p.PropertyName))
				{
					item.AddOrUpdateProperty(p.PropertyName, p.Value);
				}
			}
			// Each pipeline update is applied at most once. A later record with the same ID finds
			// no entry and is left unchanged.
			dictionary.Remove(item.RecordId);
		}
	}
}
