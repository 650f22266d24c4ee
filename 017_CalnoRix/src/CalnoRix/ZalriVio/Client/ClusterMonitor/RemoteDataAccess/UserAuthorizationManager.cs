/*
 * Answers permission questions for a principal by evaluating a right or custom permission on the
 * root folder of the repository tree, and fetches a per-user tree from the cluster node that holds
 * the folder aggregation role. The three permission checks differ in their entry ID and in how
 * they treat non-user principals and failures. CheckUseSolvePermissions lets non-users pass and
 * lets errors propagate, while the two Has* methods return false in both cases. GetTreeByUser
 * finds the aggregation node by role, gets a repository tree handler proxy from it and asks that
 * proxy for the tree. Timings go to the QueryTimingLog logger.
 */
using log4net;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class UserAuthorizationManager : IUserAuthorizationManager
    {
        /// <summary>
        /// Folder tree taken from the engine at construction; if it is null,
        /// CheckPermissionsOnRootFolder turns that into an EvaluationFailedException.
        /// </summary>
        private readonly IRepositoryTree _repositoryTree;

        private readonly IClusterController _clusterController;

        private readonly ILog logger;

        public UserAuthorizationManager(paConsoleEngine engine, IClusterController clusterController)
        {
            this.logger = LogManager.GetLogger("QueryTimingLog");
            this._repositoryTree = engine.FolderTree;
            this._clusterController = clusterController;
        }

        public bool CheckUseSolvePermissions(PrincipleContext user)
        {
            // Principals that are not of user type are allowed without any root-folder check.
            if (!user.IsPrincipleTypeUser())
            {
                return true;
            }
            return this.CheckPermissionsOnRootFolder(user, "1B5974A1-3487-4054-8DF9-941318F7E2B6");
        }

        public bool HasManageSettingsPermission(PrincipleContext user)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            // Any exception, including the EvaluationFailedException raised while the tree is not
            // loaded, becomes false, so callers cannot tell a denial from a failure.
            try
            {
                if (!user.IsPrincipleTypeUser())
                {
                    return false;
                }
                return this.CheckPermissionsOnRootFolder(user, "5AD549BF-A0AA-4241-A5F6-B11FFBD21F3A");
            }
            catch
            {
                return false;
            }
            finally
            {
                stopwatch.Stop();
                // Runs on every exit path, including the early return and caught exceptions, so
                // each call logs its duration.
                this.logger.Debug(string.Format("HasManageSettingsPermission took {0}", stopwatch.ElapsedMilliseconds));
            }
        }

        public bool HasMonitorManagePermission(PrincipleContext user)
        {
            try
            {
                if (!user.IsPrincipleTypeUser())
                {
                    return false;
                }
                return this.CheckPermissionsOnRootFolder(user, "a20ab551-2386-4299-9a8e-c50454c3100f");
            }
            catch
            {
                return false;
            }
        }

        public bool CheckPermissionsOnRootFolder(PrincipleContext user, string entryId)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            bool flag;
            try
            {
                // A null tree or a null root folder makes the next line throw
                // NullReferenceException. Any NullReferenceException raised inside the evaluation
                // lands in the same catch and is reported as EvaluationFailedException.
                paFolderRecord paFolderRecord = this._repositoryTree?.GetRootFolder();
                flag = SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(paFolderRecord.SecurableRecord, entryId, user, null);
            }
            catch (NullReferenceException)
            {
                this.logger.Warn("RootFolder is invalid or empty. The tree configuration hasn not loaded yet.");
                throw new EvaluationFailedException("RootFolder is empty. Tree Configuration hast been loaded yet.");
            }
            finally
            {
                // Logs the duration even when the check throws.
                stopwatch.Stop();
                this.logger.Debug(string.Format("CheckPermissionsOnRootFolder took {0}", stopwatch.ElapsedMilliseconds));
            }
            return flag;
        }

        public Dictionary<string, TreeItemInfo> GetTreeByUser(PrincipleContext user, EntityTypeSet treeNodesToSkip)
        {
            // Starts empty, so when no handler is found the caller gets an empty dictionary rather
            // than null.
            Dictionary<string, TreeItemInfo> strs = new Dictionary<string, TreeItemInfo>();
            try
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                IRepositoryTreeHandler repositoryTreeHandler = this.GetRepositoryTreeHandler();
                stopwatch.Stop();
                this.logger.Info(string.Format("UserAuthorizationManager GetRepositoryTreeHandler ({0})", stopwatch.ElapsedMilliseconds));
                stopwatch.Restart();
                if (repositoryTreeHandler != null)
                {
                    // The set of entity types to skip is converted to an array for the proxy call.
                    // A null treeNodesToSkip makes ToArray throw, and that error is reported and
                    // rethrown below.
                    strs = repositoryTreeHandler.GetTree(user, treeNodesToSkip.ToArray<eEntityType>());
                }
                this.logger.Info(string.Format("UserAuthorizationManager GetFullTree ({0})", stopwatch.ElapsedMilliseconds));
                stopwatch.Restart();
            }
            catch (Exception exception)
            {
                // Failures are reported with their message and stack trace, then rethrown
                // unchanged.
                QueryAPIPerformanceLogger.ReportError("Error", null, null, new Tuple<string, object>("errorMsg", exception.Message), new Tuple<string, object>("stackTrace", exception.StackTrace));
                throw;
            }
            return strs;
        }

        private IRepositoryTreeHandler GetRepositoryTreeHandler()
        {
            // Resolves the aggregation node by ID. The method returns null if GetNode yields no
            // node or if the client it gets or creates is null.
            string nodeByRole = this.getNode_folder_aggregationNode_byRole();
            ClusterNode node = this._clusterController.Cluster.Nodes.GetNode(nodeByRole);
            if (node == null)
            {
                return null;
            }
            return node.GetOrCreateClient<IRepositoryTreeHandler>("RepositoryTreeHandler", true)?.Proxy;
        }

        private string getNode_folder_aggregationNode_byRole()
        {
            string id;
            try
            {
                // Takes a snapshot of the node list with ToArray and picks the first node whose
                // Role flags include FolderAggregation. With several such nodes the first in that
                // order wins; with none the ID is null.
                id = ((IEnumerable<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode>)this._clusterController.Cluster.Nodes.ToArray()).FirstOrDefault<global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode>((global::ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode clusterNode) => clusterNode.Role.HasFlag(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.FolderAggregation))?.ID;
            }
            catch (Exception exception)
            {
                // Lookup errors are logged and turned into a null ID rather than thrown.
                this.logger.Error("Failed to retrieve folder aggregation node", exception);
                return null;
            }
            return id;
        }
    }
}
