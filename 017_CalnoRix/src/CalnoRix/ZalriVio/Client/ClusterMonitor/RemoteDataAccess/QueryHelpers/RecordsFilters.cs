/*
 * Serves record listings from a records database and narrows them to what a user may see. Flat
 * databases are queried directly. Hierarchical ones go through a partition cache, and callers
 * start and stop its retention timer. Each user's drive list comes from the authorization manager
 * through a role-based cache that keeps it for five minutes. Records are kept only when their
 * nearest non-volatile folder's path is one of those drives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.Auth;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.DB.Serialization;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryHelpers
{
  public class RecordsFilters : IDisposable
  {
    private const double cDriveListRetentionTimeInMinutes = 5;
    private const int cStaleCacheRetentionTimeInSeconds = 10;
    private const int cSchemaCacheRetentionTimeInSeconds = 10;
    private PartitionResultCache mPartitionCache;
    private ICacheWithExpiration<PrincipleContext, Dictionary<string, TreeItemInfo>> mUserDriversCache;
    private IUserAuthorizationManager mAuthorizationManager;

    public RecordsFilters()
    {
      mAuthorizationManager = ServiceDirector.GetService<IUserAuthorizationManager>();
      mUserDriversCache =
        new RoleBasedPrincipleContextCache<Dictionary<string, TreeItemInfo>>(
          TimeSpan.FromMinutes(cDriveListRetentionTimeInMinutes), GetUsersDrives);

      // Both windows are 10 seconds, taken from the stale and schema retention constants.
      mPartitionCache = new PartitionResultCache(TimeSpan.FromSeconds(cStaleCacheRetentionTimeInSeconds), TimeSpan.FromSeconds(cSchemaCacheRetentionTimeInSeconds));
    }

    public void StartCacheRetentionTimer()
    {
      mPartitionCache?.StartRetentionTimer();
    }

    public void StopRetentionTimer()
    {
      mPartitionCache?.StopRetentionTimer();
    }

    public void TryRefreshCache(PrincipleContext user)
    {
      // Goes through the drive cache, which calls GetUsersDrives when it must load this user's
      // tree.
      var userDrives = mUserDriversCache.GetItem(user);
    }

    public IEnumerable<paRecord> GetCachedRecords(IRecordsDB db, ResourceDescriptor resource, string schema, out int itemsCount)
    {
      // Flat databases skip the partition cache, and the count is the query result's Count.
      if (!db.HasHierarchicalStructure)
      {
        var records = db.Query(resource);
        itemsCount = records.Count;
        return records.Cast<paRecord>();
      }

      var tableRecords = mPartitionCache.Get(schema, db, resource);
      var isStaleCache = false;

      var recordsList = tableRecords.Get(out isStaleCache, false);
      // The count comes from the cached table's Size rather than from counting the returned
      // sequence.
      itemsCount = tableRecords.Size;

      return recordsList;

    }

    public IEnumerable<paRecord> GetFilteredRecordsByUser(IEnumerable<paRecord> records,
      PrincipleContext  userContext)
    {
      var filteredRecords = new List<paRecord>();
      // Users for whom IsCUReadOnly holds get every record unfiltered.
      if (userContext.IsCUReadOnly())
      {
        filteredRecords.AddRange(records);
      }
      else
      {
        // Drives with a non-empty ErrorCode are dropped, and only the remaining paths can admit
        // folders below.
        var drives = mUserDriversCache.GetItem(userContext).Where(item =>
            String.IsNullOrEmpty(item.Value.ErrorCode)).Select(kvp => kvp.Value.Path)
          .Distinct(StringComparer.OrdinalIgnoreCase).ToHashSet();

        foreach (var grp in records.Select(item =>
          {
            var securableRecord = item.SecurableRecord as paRepositoryRecord;
            if (securableRecord != null)
            {
              var folder = securableRecord as paFolderRecord;
              // Climbs Parent past non-folder and IVolatileFolder records, so a record inside a
              // volatile folder counts under the nearest ordinary folder above it.
              while (folder == null || folder is IVolatileFolder)
              {
                securableRecord = securableRecord.Parent;
                folder = securableRecord as paFolderRecord;
              }

              return new Tuple<paFolderRecord, paRecord>(folder, item);
            }

            return new Tuple<paFolderRecord, paRecord>(null, item);
          })
          .Where(item => item.Item1 != null)
          .GroupBy(item => item.Item1))
        {
          var folder = grp.Key;

          // All records under one folder are kept or dropped together, depending on whether that
          // folder's path is a user drive.
          if (drives.Contains(folder.Path))
          {
            filteredRecords.AddRange(grp.Select(item1 => item1.Item2));
          }
        }
      }

      return filteredRecords;
    }

    private Dictionary<string, TreeItemInfo> GetUsersDrives(PrincipleContext user)
    {
      // Loader for the drive cache, which asks for the user's tree with EntityTypes.None.
      return mAuthorizationManager.GetTreeByUser(user, EntityTypes.None);
    }

    public void Dispose()
    {
      // Clears the cached drive trees before disposing the cache, and the partition cache is left
      // as it is.
      mUserDriversCache?.ResetCache();
      mUserDriversCache?.Dispose();
    }
  }
}
