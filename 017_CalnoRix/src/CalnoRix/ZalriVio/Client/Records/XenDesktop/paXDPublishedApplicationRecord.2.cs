/*
 * A published application under a XenDesktop or Horizon connection, whose name property key
 * depends on whether the connection is Horizon. Its folder paths come from the semicolon-separated
 * "XDPubAppsDeliveryGroups" property. For Citrix, the matching resource folders are found by
 * walking down from the connection's site folder. For Horizon, the record's own pool or farm id is
 * compared against each listed id. With no delivery groups, or no Citrix match, the connection's
 * first folder path is used.
 */
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.SchemaFields;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.XenDesktop;

public class paXDPublishedApplicationRecord : paXDResourceRecord
{
	public paXDPublishedApplicationRecord(XDPublishedAppsRecordCreationParam p) : base(p) { }

	public override eEntityType EntityType => eEntityType.paXDPublishedApplicationRecord;

	public override string Identity => "publishedApp: " + Convert.ToString(Properties[XDPublishedApplicationNamePropertyName()].Value);

	public override paRecord GetConnectionRecord() { return Connection; }

	public override string GetRecordName() { return Convert.ToString(GetPropertyData("Name")); }

	public bool GetAppEnabled()
	{
		// Exact, case-sensitive comparison: only "Enabled" counts, and "enabled" or a null value
		// give false.
		return Convert.ToString(GetPropertyData("XDApplicationEnabled")) == "Enabled";
	}

	public override string NameColumn => Properties[XDPublishedApplicationNamePropertyName()].Value?.ToString();

	public override string sFolderPath
	{
		// Takes the connection's first folder path, or null if the connection returns no sequence
		// or an empty one.
		get => Connection.GetFolderPaths() is { } folderPaths ? folderPaths.FirstOrDefault() : null;
		set => base.sFolderPath = value;
	}

	public bool IsHorizonApplication() => Connection.IsHorizon;

	private string XDPublishedApplicationNamePropertyName()
	{
		// Horizon connections store the display name under "Name"; Citrix connections store it
		// under the published-name key. Identity and NameColumn both rely on this.
		return Connection.IsHorizon ? "Name" : "XDPublishedApplicationPublishedName";
	}
	

	public override IEnumerable<string> GetFolderPaths()
	{
		List<string> folderPaths = new List<string>();
		var deliveryGroupsIds = GetPropertyData<string>("XDPubAppsDeliveryGroups");

		// With no delivery groups the list holds only the connection's default path, and it may be
		// a single null entry.
		if (string.IsNullOrEmpty(deliveryGroupsIds))
		{
			folderPaths.Add(sFolderPath);
			return folderPaths;
		}

		if (!Connection.IsHorizon)
		{
			return GetFolderPathForCitrix(deliveryGroupsIds);
		}
		return GetFolderPathsForHorizon(deliveryGroupsIds);
	}

	public List<string> GetFolderPathsForHorizon(string deliveryGroupIds)
	{
		var folderPaths = new List<string>();
		// Empty entries are dropped, so "a;;b;" becomes ["a", "b"].
		var deliveryGroupIdsArray = deliveryGroupIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

		foreach (var groupId in deliveryGroupIdsArray)
		{
			if (Connection?.Children != null)
			{
				foreach (paXDContainer pool in Connection?.Children.Values.OfType<paXDContainer>())
				{
					foreach (var farm in pool.Children.Values.OfType<paXDResourceFolder>())
					{
						// Pool id and farm id are read from this application record, not from the
						// farm; the pool id wins when it is present.
						var poolId = GetPropertyData<string>("hzPoolId");
						var farmId = GetPropertyData<string>("hzFarmId");
						
						if (string.Equals(string.IsNullOrEmpty(poolId) ? farmId : poolId, groupId))
						{
							folderPaths.Add(farm.Path);
						}
					}
				}
			}
		}

		// Unlike the Citrix path, this list may stay empty because there is no fallback.
		return folderPaths;
	}

	public List<string> GetFolderPathForCitrix(string deliveryGroupIds)
	{
		var folderPaths = new List<string>();
		var ids = deliveryGroupIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		// Only the first child container of type SiteFolder is searched; if there is no connection
		// or no such folder, the search is skipped.
		var sitesFolder = Connection?.Children.Values.OfType<paXDContainer>().FirstOrDefault(x => 
			x.FolderType == XDFolderTypes.SiteFolder);
		if (sitesFolder != null)
		{
			AccessSubFolders(sitesFolder, ids, folderPaths);
		}
		// With no match, the result falls back to the single default path.
		if (!folderPaths.Any())
		{
			folderPaths.Add(sFolderPath);
		}
		return folderPaths;
	}

	private void AccessSubFolders(paXDContainer folder, string[] dgIds, List<string> folderPaths)
	{
		foreach (var child in folder.Children.Values)
		{
			// A match means the resource folder's object GUID equals one of the ids exactly.
			// Matched folders are added and not searched further.
			if (child is paXDResourceFolder resourceFolder && dgIds.Contains(resourceFolder.GetObjectGuid()))
			{
				folderPaths.Add(resourceFolder.Path);
			}
			else if (child is paXDContainer { FolderType: XDFolderTypes.ParentResourceFolder } childFolder)
			{
				// Recursion goes only into parent-resource-folder containers; other child types
				// are ignored.
				AccessSubFolders(childFolder, dgIds, folderPaths);
			}
		}
	}
}
