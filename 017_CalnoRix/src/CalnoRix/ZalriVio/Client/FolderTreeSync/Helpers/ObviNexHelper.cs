/*
 * Looks up a connection ID by URL: among the configured sites whose URL matches
 * case-insensitively, the site whose sName sorts first supplies its ObjectGuid.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Helpers
{
    internal class ObviNexHelper : IObviNexHelper
    {
        private readonly IRepositoryTree _repositoryTree;

        public ObviNexHelper(IRepositoryTree repositoryTree)
        {
            _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));
        }

        public string GetPrimaryConnectionId(string url)
        {
            // If no site matches the URL, First() throws InvalidOperationException instead of
            // returning null. Sorting by sName means the same site is picked each time several
            // sites share one URL.
            return _repositoryTree.GetTreeConfiguration().XDSites.Values
                .Where(site => string.Equals(site.Url, url, StringComparison.OrdinalIgnoreCase))
                .OrderBy(site => site.sName)
                .First()
                .ObjectGuid;
        }
    }
}
