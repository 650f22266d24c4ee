/*
 * Resolves a connection id by URL from the repository tree configuration. Among the XDSites whose
 * Url matches case-insensitively, it takes the one whose sName sorts first and returns its
 * ObjectGuid.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.Solutions.GoogleServicesDirectory.Controllers.Infra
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
            // Ordering by sName makes the choice repeatable when several sites share a URL. First
            // throws InvalidOperationException when no site matches.
            return _repositoryTree.GetTreeConfiguration().XDSites
                .Values
                .Where(s => string.Equals(s.Url, url, StringComparison.OrdinalIgnoreCase))
                .OrderBy(sc => sc.sName)
                .First()
                .ObjectGuid;
        }
    }
}
