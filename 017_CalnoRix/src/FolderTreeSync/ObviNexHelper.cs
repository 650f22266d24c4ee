/*
 * Looks up connection ids by site URL in the repository tree's configuration. The tree is required
 * at construction and is queried again on every lookup.
 */
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Records;

namespace FolderTreeSync
{
    internal class ObviNexHelper : CalnoRix.ZalriVio.Client.Folders.Interfaces.IObviNexHelper
    {
        private readonly CalnoRix.ZalriVio.Client.Records.IRepositoryTree _repositoryTree;

        public ObviNexHelper(CalnoRix.ZalriVio.Client.Records.IRepositoryTree repositoryTree)
        {
            if (repositoryTree == null)
            {
                throw new System.ArgumentNullException("repositoryTree");
            }

            _repositoryTree = repositoryTree;
        }

        /// <summary>
        /// Matches sites by URL ignoring case, orders the matches by sName and returns the first
        /// one's ObjectGuid. If no site matches, First throws InvalidOperationException.
        /// </summary>
        public string GetPrimaryConnectionId(string url)
        {
            string targetUrl = url;
            return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(_repositoryTree.GetTreeConfiguration().XDSites.Values, site => string.Equals(site.Url, targetUrl, System.StringComparison.OrdinalIgnoreCase)), item => item.sName)).ObjectGuid;
        }
    }

}
