/*
 * Checks that a query limited to a repository path still points at a record in the repository
 * tree, and throws a scope-not-found error if it does not. ValidateQueryScope reads the "Path"
 * scope value through NodeQueryProvider.IsScopeQuery and passes it to PathExists, which looks the
 * path up in the tree.
 */
using System;

using ZalriVio.DataAccessLayer.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class PathValidator
    {
        public static void ValidateQueryScope(QueryParams q, IRepositoryTree tree)
        {
            object pathObj;
            if (NodeQueryProvider.IsScopeQuery(q, "Path", out pathObj))
            {
                var path = pathObj as string;

                // A scope value that is null or not a string is let through without any check.
                if (path != null)
                {
                    if (!PathExists(path, tree))
                        throw new ScopeIsNotFoundException("The path \"" + path + "\"," +
                                                    " doesn't exist. Probably it was renamed or removed.",
                            (int)SolveMonitorErrorCode.DataEmptyFolderNotFound);
                }
            }
        }

        public static bool PathExists(string path, IRepositoryTree tree)
        {
            // This test comes before the tree check, so an empty path with a null tree returns
            // false instead of throwing.
            if (String.IsNullOrEmpty(path))
                return false;

            if (tree == null)
            {
                throw new Exception("Repository tree was not provided..");
            }

            // The path exists only if the tree returns a record for it.
            paRepositoryRecord repoFolder = tree.FindRecordByPath(path);
            return (repoFolder != null);
        }
    }
}
