/*
 * Works out which repository tree items a user may see and derives folder paths or object GUIDs
 * from them. The constructor sets up a five-minute cache keyed by the user's context. On a miss,
 * the cache loads the user's tree and keeps only items with no error code. GetAllowedFolderPaths
 * and GetAllowedTreeItems read that cache. GetAllowedFoldersUnderFocus builds on
 * GetAllowedTreeItems and can narrow the result to a focus folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Caching;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class AllowedFolderPathProvider : IAllowedFolderPathProvider
    {
        private static readonly log4net.ILog LOGGER = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private readonly ICacheWithExpiration<PrincipleContext, IEnumerable<CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.TreeItemInfo>> m_userToPathsCache;
        private readonly IRepositoryTree m_repositoryTree;
        private const double CacheExpirationMinutes = 5d;
        public AllowedFolderPathProvider() { }

        public AllowedFolderPathProvider(IRepositoryTree repositoryTree)
        {
            this.m_repositoryTree = repositoryTree;
            // The loader runs only when the cache has no live entry for the user. Items whose
            // ErrorCode is null or empty are kept, and the HashSet drops duplicate TreeItemInfo
            // values.
            m_userToPathsCache = new RoleBasedPrincipleContextCache<IEnumerable<CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.TreeItemInfo>>(TimeSpan.FromMinutes(CacheExpirationMinutes), (user) =>
            {
                var userTree = this.m_repositoryTree.GetTreeByUser(user, CalnoRix.ZalriVio.EntityTypes.None);
                var relevantTreeItems = userTree.Where(item => string.IsNullOrEmpty(item.Value.ErrorCode)).Select(item => item.Value).ToHashSet();
                
                return relevantTreeItems;
            });
        }

        public HashSet<string> GetAllowedFolderPaths(PrincipleContext user)
        {
            var treeItems = m_userToPathsCache.GetItem(user);

            // Paths differing only by case collapse into one entry, so "C:\Data" and "c:\data"
            // yield a single path.
            var folderPaths = treeItems.Select(item => item.Path).ToHashSet(StringComparer.OrdinalIgnoreCase);
            return folderPaths;
        }
        public virtual IReadOnlyCollection<CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.TreeItemInfo> GetAllowedTreeItems(PrincipleContext user)
        {
            // Copies the cached sequence into a new list on every call.
            var treeItems = m_userToPathsCache.GetItem(user).ToList();
            return treeItems;
        }

        /// <summary>
        /// Returns true when path equals focusPath or continues below it with a backslash. For
        /// example, with focus "C:\Data", "C:\Data\Sub" matches but "C:\Database" does not, because
        /// its remainder "base" does not start with "\". A null path is false.
        /// </summary>
        bool IsPathUnderFocusPath(string path, string focusPath)
        {
            if (path != null)
            {

                if (path.StartsWith(focusPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    string subPathCheck = path.Remove(0, focusPath.Length);
                    if (string.IsNullOrWhiteSpace(subPathCheck))
                    {
                        return true;
                    }
                    else if (subPathCheck.IndexOf("\\") == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public virtual string RootFolderPath => this.m_repositoryTree.GetRootFolder().Path;

        public IReadOnlyCollection<string> GetAllowedFoldersUnderFocus(PrincipleContext user, string focus)
        {
            var treeItems = GetAllowedTreeItems(user);
            if (!treeItems.Any())
            {
                LOGGER.Debug($"No allowed folders found for user= {user.GetUPN()}");
                return Array.Empty<string>();
            }

            // An empty focus, or one equal to the root folder path in any case, returns the
            // ObjectGuid of every allowed item. Any other focus returns only the items under that
            // folder. The result holds GUIDs, not paths.
            var paths = string.IsNullOrEmpty(focus) || focus.Equals(this.RootFolderPath, StringComparison.InvariantCultureIgnoreCase) ? treeItems.Select(item => item.ObjectGuid).ToList() : treeItems.Where(item => IsPathUnderFocusPath(item.Path, focus)).Select(item => item.ObjectGuid).ToList();
            if (!paths.Any())
            {
                LOGGER.Debug($"No allowed folders found under path in focus = {focus}");
                return Array.Empty<string>();
            }

            return paths;
        }

    }
}
