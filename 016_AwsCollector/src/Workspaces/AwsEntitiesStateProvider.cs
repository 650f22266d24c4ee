/*
 * Keeps the latest known copy of several kinds of entities (workspaces, bundles, connection
 * statuses, tags, workspace directories, directory descriptions, connection aliases and subnets),
 * each in its own dictionary keyed by an id string. Every Set method treats its input as the
 * complete current list for that kind: it removes stored keys that are absent from the input, then
 * adds or overwrites the rest, so afterwards the dictionary mirrors that input. Readers either
 * take a shallow copy of a whole dictionary or look up a single id. Each kind has its own lock
 * object, which its Set method holds while it reconciles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Amazon.DirectoryService.Model;
using Amazon.WorkSpaces.Model;
using Amazon.EC2.Model;
using log4net;
using A;
using Tag = Amazon.WorkSpaces.Model.Tag;
using Newtonsoft.Json;

namespace AwsCollector.Workspaces
{
    public class AwsEntitiesStateProvider
    {
        /// <summary>
        /// Keyed by WorkspaceId; each value is the object last passed to SetWorkspacesState for
        /// that id.
        /// </summary>
        private readonly Dictionary<string, Workspace> _workspacesState;
        private readonly Dictionary<string, WorkspaceBundle> _bundlesState;
        private readonly Dictionary<string, WorkspaceConnectionStatus> _connectionStatusesState;
        /// <summary>
        /// Keyed by resource id, with the whole tag collection stored as given;
        /// GetWorkspaceTagsState reads it with a workspace id.
        /// </summary>
        private readonly Dictionary<string, ICollection<Tag>> _tagsState;
        private readonly Dictionary<string, WorkspaceDirectory> _workspaceDirectoriesState;
        private readonly Dictionary<string, DirectoryDescription> _directoryDescriptionsState;
        /// <summary>
        /// Keyed by directory id, as the single-id getter reads it; values are the alias
        /// collections handed to SetCollectionAliasesState, stored by reference.
        /// </summary>
        private readonly Dictionary<string, ICollection<ConnectionAlias>> _collectionAliasesState;
        private readonly Dictionary<string, Subnet> _subnetsState;

        /// <summary>
        /// There is one lock per dictionary, so reconciling one kind never waits on a Set call for
        /// another kind.
        /// </summary>
        private readonly object _workspacesStateLock = new object();
        private readonly object _connectionStatusesStateLock = new object();
        private readonly object _bundlesStateLock = new object();
        private readonly object _tagsStateLock = new object();
        private readonly object _workspaceDirectoriesStateLock = new object();
        private readonly object _directoryDescriptionsStateLock = new object();
        private readonly object _connectionAliasesStateLock = new object();
        private readonly object _subnetsStateLock = new object();

        public AwsEntitiesStateProvider()
        {
            _workspacesState = new Dictionary<string, Workspace>();
            _bundlesState = new Dictionary<string, WorkspaceBundle>();
            _connectionStatusesState = new Dictionary<string, WorkspaceConnectionStatus>();
            _tagsState = new Dictionary<string, ICollection<Tag>>();
            _workspaceDirectoriesState = new Dictionary<string, WorkspaceDirectory>();
            _directoryDescriptionsState = new Dictionary<string, DirectoryDescription>();
            _collectionAliasesState = new Dictionary<string, ICollection<ConnectionAlias>>();
            _subnetsState = new Dictionary<string, Subnet>();
        }

        /// <summary>
        /// Static logger named after this class, resolved through reflection on the method running
        /// the initializer.
        /// </summary>
        private static readonly ILog Logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region Workspaces region

        /// <summary>
        /// The copy is shallow: later Set calls don't change the returned map, but the Workspace
        /// objects in it are the same instances held here.
        /// </summary>
        public IReadOnlyDictionary<string, Workspace> GetWorkspacesState()
        {
            return new Dictionary<string, Workspace>(_workspacesState);
        }

        /// <summary>
        /// The input is enumerated twice, once for the ids and once to store the items, so it must
        /// yield the same items each time. A null input makes Select throw before anything is
        /// changed.
        /// </summary>
        public void SetWorkspacesState(IEnumerable<Workspace> workspaces)
        {
            lock (_workspacesStateLock)
            {
                // Materialized so that the log message and the Except below read one fixed id
                // list.
                var modifiedWorkspaces = workspaces.Select(item => item.WorkspaceId).ToList();
                Logger.Debug(() => "Workspaces to update: " + JsonConvert.SerializeObject(modifiedWorkspaces) +
                                   ". Method: SetWorkspacesState");

                // Example: stored keys {a, b} and input ids {b, c} give missing {a}, and after
                // both loops the keys are {b, c}. ToList is needed because the loop below removes
                // from the dictionary whose Keys this query reads, and enumerating Keys while the
                // dictionary changes throws. An empty input marks every stored key as missing,
                // which clears the dictionary.
                var missingWorkspaces = _workspacesState.Keys.Except(modifiedWorkspaces).ToList();
                Logger.Debug(() => "Missing workspaces: " + JsonConvert.SerializeObject(missingWorkspaces) +
                                   ". Method: SetWorkspacesState");

                foreach (var missingWorkspace in missingWorkspaces)
                {
                    _workspacesState.Remove(missingWorkspace);
                }

                // The indexer adds or overwrites. If two input items share an id, the later one is
                // kept.
                foreach (var workspace in workspaces)
                {
                    _workspacesState[workspace.WorkspaceId] = workspace;
                }
            }
        }

        #endregion

        #region Tags region

        /// <summary>
        /// The copy is shallow, so the tag collections in it are the stored instances.
        /// </summary>
        public IReadOnlyDictionary<string, ICollection<Tag>> GetTagsState()
        {
            return new Dictionary<string, ICollection<Tag>>(_tagsState);
        }

        public ICollection<Tag> GetWorkspaceTagsState(string workspaceId)
        {
            // Unlike the other single-id getters, a miss yields a new empty list rather than null.
            // That list is not stored, so adding to it leaves the state unchanged.
            return _tagsState.TryGetValue(workspaceId, out var entry) ? entry : new List<Tag>();
        }

        /// <summary>
        /// Reconciles by the dictionary's own keys, so the input cannot hold duplicate ids. A
        /// resource mapped to an empty collection stays present, while one left out of the input is
        /// removed.
        /// </summary>
        public void SetTagsState(Dictionary<string, ICollection<Tag>> newTags)
        {
            lock (_tagsStateLock)
            {
                Logger.Debug(() => "Resources to update: " + JsonConvert.SerializeObject(newTags.Keys) +
                                   ". Method: SetTagsState");

                var missingResources = _tagsState.Keys.Except(newTags.Keys).ToList();
                Logger.Debug(() => "Missing resources: " + JsonConvert.SerializeObject(missingResources) +
                                   ". Method: SetTagsState");

                foreach (var missingResource in missingResources)
                {
                    _tagsState.Remove(missingResource);
                }

                foreach (var tag in newTags)
                {
                    // The value reference is stored as given, so later edits the caller makes to
                    // that collection show through here.
                    _tagsState[tag.Key] = tag.Value;
                }
            }
        }

        #endregion

        #region Bundles region

        public IReadOnlyDictionary<string, WorkspaceBundle> GetBundlesState()
        {
            return new Dictionary<string, WorkspaceBundle>(_bundlesState);
        }

        public WorkspaceBundle GetBundleState(string bundleId)
        {
            // Returns null when the id is unknown.
            return _bundlesState.TryGetValue(bundleId, out var bundle) ? bundle : null;
        }

        public void SetBundlesState(ICollection<WorkspaceBundle> bundles)
        {
            lock (_bundlesStateLock)
            {
                // Left lazy, so the id projection runs again each time it is enumerated.
                var modifiedBundles = bundles.Select(item => item.BundleId);
                Logger.Debug(() => "Bundles to update: " + JsonConvert.SerializeObject(modifiedBundles) +
                                   ". Method: SetBundlesState");

                // Projects the ids again instead of reusing modifiedBundles, which gives the same
                // set. ToList fixes the result before the removal loop changes the dictionary.
                var missingBundles = _bundlesState.Keys.Except(bundles.Select(item => item.BundleId)).ToList();
                Logger.Debug(() => "Missing bundles: " + JsonConvert.SerializeObject(missingBundles) +
                                   ". Method: SetBundlesState");

                foreach (var missingBundle in missingBundles)
                {
                    _bundlesState.Remove(missingBundle);
                }

                foreach (var bundle in bundles)
                {
                    // If two bundles share a BundleId, the later one is kept.
                    _bundlesState[bundle.BundleId] = bundle;
                }
            }
        }

        #endregion

        #region Connection statuses region

        public IReadOnlyDictionary<string, WorkspaceConnectionStatus> GetConnectionStatusesState()
        {
            return new Dictionary<string, WorkspaceConnectionStatus>(_connectionStatusesState);
        }

        public WorkspaceConnectionStatus GetWorkspaceConnectionStatusState(string workspaceId)
        {
            // Returns null for an unknown id, for example a workspace that is in the workspace
            // state but was absent from the last status list.
            return _connectionStatusesState.TryGetValue(workspaceId, out var status) ? status : null;
        }

        /// <summary>
        /// Reconciles by WorkspaceId in a dictionary separate from the workspace state, so the two
        /// can hold different id sets between their updates.
        /// </summary>
        public void SetConnectionStatusesState(ICollection<WorkspaceConnectionStatus> connectionStatuses)
        {
            lock (_connectionStatusesStateLock)
            {
                var modifiedWorkspaces = connectionStatuses.Select(item => item.WorkspaceId);
                Logger.Debug(() => "Workspaces to update: " + JsonConvert.SerializeObject(modifiedWorkspaces) +
                                   ". Method: SetConnectionStatusesState");

                // The lazy modifiedWorkspaces is enumerated here by Except, and ToList fixes the
                // result before removals begin.
                var missingWorkspaces = _connectionStatusesState.Keys.Except(modifiedWorkspaces).ToList();
                Logger.Debug(() => "Missing workspaces: " + JsonConvert.SerializeObject(missingWorkspaces) +
                                   ". Method: SetConnectionStatusesState");

                foreach (var missingWorkspace in missingWorkspaces)
                {
                    _connectionStatusesState.Remove(missingWorkspace);
                }

                foreach (var instance in connectionStatuses)
                {
                    _connectionStatusesState[instance.WorkspaceId] = instance;
                }
            }
        }

        #endregion

        #region Workspace directories region

        public IReadOnlyDictionary<string, WorkspaceDirectory> GetWorkspaceDirectoriesState()
        {
            // Shallow copy, in the same way as the other whole-map getters.
            return new Dictionary<string, WorkspaceDirectory>(_workspaceDirectoriesState);
        }

        public WorkspaceDirectory GetWorkspaceDirectoryState(string directoryId)
        {
            // Returns null when no directory with that id is stored.
            return _workspaceDirectoriesState.TryGetValue(directoryId, out var directory) ? directory : null;
        }

        /// <summary>
        /// Reconciles by DirectoryId: ids absent from the input are dropped, and the rest are added
        /// or replaced.
        /// </summary>
        public void SetWorkspaceDirectoriesState(ICollection<WorkspaceDirectory> workspaceDirectories)
        {
            lock (_workspaceDirectoriesStateLock)
            {
                var modifiedWorkspaceDirectories = workspaceDirectories.Select(item => item.DirectoryId);
                Logger.Debug(() => "Workspace Directories to update: " +
                                   JsonConvert.SerializeObject(modifiedWorkspaceDirectories) +
                                   ". Method: SetWorkspaceDirectoriesState");

                // For example, stored {d1, d2} with input {d2} removes d1 only, and d2 is then
                // overwritten with the new object.
                var missingWorkspaceDirectories = _workspaceDirectoriesState.Keys.Except(modifiedWorkspaceDirectories).ToList();
                Logger.Debug(() => "Missing workspace directories: " +
                                   JsonConvert.SerializeObject(missingWorkspaceDirectories) +
                                   ". Method: SetWorkspaceDirectoriesState");

                foreach (var missingWorkspaceDirectory in missingWorkspaceDirectories)
                {
                    _workspaceDirectoriesState.Remove(missingWorkspaceDirectory);
                }

                foreach (var workspaceDirectory in workspaceDirectories)
                {
                    _workspaceDirectoriesState[workspaceDirectory.DirectoryId] = workspaceDirectory;
                }
            }
        }

        #endregion

        #region Directory descriptions

        public IReadOnlyDictionary<string, DirectoryDescription> GetDirectoryDescriptionsState()
        {
            return new Dictionary<string, DirectoryDescription>(_directoryDescriptionsState);
        }

        public DirectoryDescription GetDirectoryDescriptionState(string directoryId)
        {
            return _directoryDescriptionsState.TryGetValue(directoryId, out var directory) ? directory : null;
        }

        /// <summary>
        /// Also keyed by DirectoryId, but kept in a separate dictionary with its own lock, so it
        /// can differ from the workspace directory state.
        /// </summary>
        public void SetDirectoryDescriptionsState(ICollection<DirectoryDescription> directoryDescriptions)
        {
            lock (_directoryDescriptionsStateLock)
            {
                var modifiedDirectoryDescriptions = directoryDescriptions.Select(item => item.DirectoryId);
                Logger.Debug(() => "Directory Descriptions to update: " +
                                   JsonConvert.SerializeObject(modifiedDirectoryDescriptions) +
                                   ". Method: SetDirectoryDescriptionsState");

                // Materialized before the removal loop, because that loop changes the dictionary
                // whose keys are read here.
                var missingDirectoryDescriptions =
                    _directoryDescriptionsState.Keys.Except(modifiedDirectoryDescriptions).ToList();
                Logger.Debug(() => "Missing directory descriptions: " +
                                   JsonConvert.SerializeObject(missingDirectoryDescriptions) +
                                   ". Method: SetDirectoryDescriptionsState");

                foreach (var missingDirectoryDescription in missingDirectoryDescriptions)
                {
                    _directoryDescriptionsState.Remove(missingDirectoryDescription);
                }

                foreach (var directoryDescription in directoryDescriptions)
                {
                    _directoryDescriptionsState[directoryDescription.DirectoryId] = directoryDescription;
                }
            }
        }

        #endregion

        #region Connection aliases

        /// <summary>
        /// This overload takes no argument and copies the whole map. The overload below looks up
        /// one directory id.
        /// </summary>
        public IReadOnlyDictionary<string, ICollection<ConnectionAlias>> GetCollectionAliasesState()
        {
            return new Dictionary<string, ICollection<ConnectionAlias>>(_collectionAliasesState);
        }

        public ICollection<ConnectionAlias> GetCollectionAliasesState(string directoryId)
        {
            // Returns null on a miss, unlike the tag lookup, which returns an empty list.
            return _collectionAliasesState.TryGetValue(directoryId, out var aliases) ? aliases : null;
        }

        public void SetCollectionAliasesState(Dictionary<string, ICollection<ConnectionAlias>> newConnectionAliases)
        {
            // This lock guards only _collectionAliasesState.
            lock (_connectionAliasesStateLock)
            {
                Logger.Debug(
                    () => "Resources to update: " + JsonConvert.SerializeObject(newConnectionAliases.Keys) +
                          ". Method: SetCollectionAliasesState");

                // Stored directory ids that are not keys of the new map are removed. A key mapped
                // to an empty collection is kept.
                var missingResources = _collectionAliasesState.Keys.Except(newConnectionAliases.Keys).ToList();
                Logger.Debug(() => "Missing resources: " + JsonConvert.SerializeObject(missingResources) +
                                   ". Method: SetCollectionAliasesState");

                foreach (var missingResource in missingResources)
                {
                    _collectionAliasesState.Remove(missingResource);
                }

                foreach (var alias in newConnectionAliases)
                {
                    _collectionAliasesState[alias.Key] = alias.Value;
                }
            }
        }

        #endregion

        #region Subnets

        /// <summary>
        /// Works like the other whole-map getters and returns a shallow copy.
        /// </summary>
        public IReadOnlyDictionary<string, Subnet> GetSubnets()
        {
            return new Dictionary<string, Subnet>(_subnetsState);
        }

        public Subnet GetSubnet(string subnetId)
        {
            // Returns null when the subnet id is unknown.
            return _subnetsState.TryGetValue(subnetId, out var subnet) ? subnet : null;
        }

        /// <summary>
        /// Reconciles by SubnetId. An item whose SubnetId is null makes the indexer throw
        /// ArgumentNullException, and by then the removals have already been applied.
        /// </summary>
        public void SetSubnetsState(ICollection<Subnet> subnets)
        {
            lock (_subnetsStateLock)
            {
                var modifiedSubnets = subnets.Select(item => item.SubnetId);
                Logger.Debug(() => "Subnets to update: " + JsonConvert.SerializeObject(modifiedSubnets) +
                                   ". Method: SetSubnetsState");

                var missingSubnets = _subnetsState.Keys.Except(modifiedSubnets).ToList();
                Logger.Debug(() => "Missing subnets: " + JsonConvert.SerializeObject(missingSubnets) +
                                   ". Method: SetSubnetsState");

                foreach (var missingSubnet in missingSubnets)
                {
                    _subnetsState.Remove(missingSubnet);
                }

                foreach (var subnet in subnets)
                {
                    // If two subnets share an id, the later one is kept.
                    _subnetsState[subnet.SubnetId] = subnet;
                }
            }
        }

        #endregion
    }
}
