/*
 * Finds a connection id for a URL by scanning the tree configuration's sites for a
 * case-insensitive URL match and taking the ObjectGuid of the match whose name sorts first.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services;

internal class ObviNexHelper(IRepositoryTree repositoryTree) : IObviNexHelper
{
    private readonly IRepositoryTree _repositoryTree = repositoryTree ?? throw new ArgumentNullException(nameof(repositoryTree));

    public string GetPrimaryConnectionId(string url)
    {
        // First throws when no site has a matching URL.
        return _repositoryTree
            .GetTreeConfiguration()
            .XDSites.Values
            .Where(item => string.Equals(item.Url, url, StringComparison.OrdinalIgnoreCase))
            .OrderBy(item => item.sName)
            .First().ObjectGuid;
    }
}
