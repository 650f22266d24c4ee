/*
 * Keeps the cluster-site list, stored as ClusterSiteConfigElement entries in the public
 * configuration, and changes it through core ClusterSiteModel changesets. AddSite, UpdateSite,
 * RemoveSite and SetGlobalSite each build a changeset and pass it to ApplyConfigurationUpdate.
 * That method sends it through the legacy adapter or the config service, depending on the base
 * class's IsLegacyMode. Changes coming back from the config service are written into the same
 * collection, and the added, removed and global-changed events are raised. Updates from the legacy
 * configuration raise only the add and remove events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ClusterSites;

namespace CalnoRix.ZalriVio.CoreComponents
{
    using Configuration = global::CalnoRix.Configuration;

    public class ClusterSitesComponent : CoreComponentsBaseWithLegacyModeSupport<ClusterSiteModel>, IClusterSitesComponent
    {
        /// <summary>
        /// Descriptor returned by ModelDescriptor: the model name "cluster-sites", with priority
        /// set to the lowest index of the folder sequence.
        /// </summary>
        private readonly Configuration.Communicaton.Models.ModelDescriptor _modelDescriptor = new Configuration.Communicaton.Models.ModelDescriptor
        {
            ModelName = "cluster-sites",
            Priority = FolderTreeSync.IndexSequence.MinIndex
        };

        public ClusterSitesComponent(Client.Interfaces.IPublicConfiguration publicConfiguration,
            Configuration.IConfigurationAdapter<Client.PublicConfiguration> legacyConfigurationAdapter,
            CoreAdapter.Interfaces.IWriteCoreConfigurationClient coreConfigurationClient,
            Configuration.IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override Configuration.Communicaton.Models.ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ClusterSiteModel.ConfigurationVersion;

        //The site configuration in the online configuration with a fallback to an empty collection
        private Configuration.KeyedConfigurationCollection<Client.ClusterSiteConfigElement> Sites =>
            GetSites(PublicConfiguration);

        /// <inheritdoc />
        public override long MinSupportedRevision => 3;

        #region IClusterSitesComponent

        /// <inheritdoc />
        public event EventHandler<ClusterSiteAddedEventArgs> ClusterSiteAdded;

        /// <inheritdoc />
        public event EventHandler<ClusterSiteRemovedEventArgs> ClusterSiteRemoved;

        /// <inheritdoc />
        public event EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChanged;

        /// <inheritdoc />
        public IReadOnlyCollection<ClusterSiteModel> ClusterSites =>
            Sites.Values.ToCoreModels();

        /// <inheritdoc />
        public async Task AddSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // A new global site demotes every site that is already global. Each demotion pairs the
            // new value (IsGlobal false) with the old one. For example, adding global C while A is
            // global gives Added [C] and Updated [A→A with IsGlobal false].
            var updatedItems = site.IsGlobal
                ? ClusterSites.Where(s => s.IsGlobal).Select(s => new UpdatedItem<ClusterSiteModel>(s.WithIsGlobal(false), s))
                : Enumerable.Empty<UpdatedItem<ClusterSiteModel>>();
            // The changeset holds one added site, the demotions as updates, and no deletions.
            var changeset = Changeset<ClusterSiteModel>.Create(new List<ClusterSiteModel> {site},
                updatedItems, Enumerable.Empty<ClusterSiteModel>());
            await ApplyConfigurationUpdate(changeset, isBackgroundOperation, isSyncMode)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task UpdateSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // The updated site, and the old global site with IsGlobal = false if the updated site is global
            var updatedCoreCollection = new List<ClusterSiteModel>();
            // Holds the existing values, index-aligned with updatedCoreCollection, which holds the
            // new ones; CreateUpdated receives them as the new and old lists.
            var updatedCollection = new List<ClusterSiteModel>();

            foreach (var existingSite in ClusterSites)
            {
                // Site ids match without regard to case, so "Site1" replaces "site1". If no
                // existing site matches, the changeset holds only demotions, or nothing, and it is
                // still submitted.
                if (String.Equals(existingSite.SiteId, site.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    updatedCollection.Add(existingSite);
                    updatedCoreCollection.Add(site);
                }
                else if (site.IsGlobal && existingSite.IsGlobal)
                {
                    updatedCollection.Add(existingSite);
                    updatedCoreCollection.Add(existingSite.WithIsGlobal(false));
                }
            }

            await ApplyConfigurationUpdate(Changeset<ClusterSiteModel>.CreateUpdated(updatedCoreCollection, updatedCollection), isBackgroundOperation, isSyncMode)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task RemoveSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // Lookup goes through the keyed legacy collection; an unknown id throws
            // ArgumentException instead of submitting anything.
            if (Sites.TryGetValue(siteId, out var siteToRemove))
            {
                await ApplyConfigurationUpdate(
                    Changeset<ClusterSiteModel>.CreateRemoved(siteToRemove.ToCoreModel()),
                    isBackgroundOperation, isSyncMode
                ).ConfigureAwait(false);
            }
            else
            {
                throw new ArgumentException(nameof(siteId));
            }
        }

        /// <inheritdoc />
        public async Task SetGlobalSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false, AsyncCallback callback = null)
        {
            // We have two updates: The new global site with IsGlobal = true, and the old global site with IsGlobal = false
            var updatedCollection = new List<ClusterSiteModel>();
            var updatedCoreCollection = new List<ClusterSiteModel>();

            foreach (var site in ClusterSites)
            {
                // Every global site other than the target is demoted, and the target is promoted
                // only if it is not already global. With A global and B not, SetGlobalSite("b")
                // yields A→false and B→true. An id that matches no site still demotes all current
                // global sites.
                if (site.IsGlobal && !String.Equals(site.SiteId, siteId, StringComparison.OrdinalIgnoreCase))
                {
                    updatedCollection.Add(site);
                    updatedCoreCollection.Add(site.WithIsGlobal(false));
                }
                else if (!site.IsGlobal && String.Equals(site.SiteId, siteId, StringComparison.OrdinalIgnoreCase))
                {
                    updatedCollection.Add(site);
                    updatedCoreCollection.Add(site.WithIsGlobal(true));
                }
            }

            // Nothing is submitted when the target is already the only global site, or when there
            // are no sites.
            if (updatedCoreCollection.Any())
            {
                await ApplyConfigurationUpdate(
                        Changeset<ClusterSiteModel>.CreateUpdated(updatedCoreCollection, updatedCollection),
                        isBackgroundOperation, isSyncMode, callback
                    );
            }
        }

        #endregion

        private async Task ApplyConfigurationUpdate(Changeset<ClusterSiteModel> changeset,
            bool isBackgroundOperation = false, bool isSyncMode = false, AsyncCallback callback = null)
        {
            // Bundles the background, sync-mode and callback arguments; only SetGlobalSite passes
            // a callback.
            var operationDescriptor = new OperationDescriptor(isBackgroundOperation, isSyncMode, callback);

            // IsLegacyMode comes from the base class and picks one of the two paths for each
            // changeset; the paths are never combined.
            if (IsLegacyMode)
            {
                await ApplyChangesViaLegacyConfigurationAdapter(changeset, operationDescriptor)
                    .ConfigureAwait(false);
            }
            else
            {
                await SubmitChangesViaConfigService(changeset, operationDescriptor)
                    .ConfigureAwait(false);
            }
        }

        #region CoreComponentsBaseWithLegacyModeSupport<ClusterSiteModel>

        /// <summary>
        /// Writes only the Added and Deleted entries into the in-memory collection. It then submits
        /// the whole PublicConfiguration.ClusterSites section through the base adapter call.
        /// </summary>
        private async Task ApplyChangesViaLegacyConfigurationAdapter(Changeset<ClusterSiteModel> changeset,
            OperationDescriptor operationDescriptor)
        {
            // Apply changes to the legacy configuration
            foreach (var added in changeset.Added)
            {
                // Each added core model is turned into a new legacy element before it is stored.
                var legacyModel = new Client.ClusterSiteConfigElement();
                legacyModel.FillFromCoreModel(added);
                Sites.Add(legacyModel);
            }

            foreach (var deleted in changeset.Deleted)
            {
                // Deleted entries are removed by their model key, the same key the keyed
                // collection is indexed by.
                Sites.Remove(deleted.GetKey());
            }

            // Request update
            await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.ClusterSites, operationDescriptor)
                .ConfigureAwait(false);
        }
        #endregion

        /// <inheritdoc />
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ClusterSiteModel>> updatedObjects)
        {
            // Only one global-change event is kept. If several sites become global in one batch,
            // the last one processed wins. It is raised once, after the loop.
            GlobalSiteChangedEventArgs eventToRaise = null;

            // Each wrapper is either a deletion or an add/update, told apart by IsDeleted. A
            // deletion of a key that is not present raises no event.
            foreach (var updatedModelWrapper in updatedObjects)
            {
                var updatedModel = updatedModelWrapper.Model;
                // The key from the incoming model is used for both the removal and the lookup of
                // an existing entry.
                var key = updatedModel.GetKey();

                // Check if it's a deletion
                if (updatedModelWrapper.IsDeleted)
                {
                    // Update the legacy configuration
                    if (Sites.Remove(key))
                    {
                        // Raise event
                        ClusterSiteRemoved?.Invoke(this, new ClusterSiteRemovedEventArgs(updatedModel));
                    }
                }
                // Needs to be an update / add operation
                else
                {
                    // Check whether we have an existing model with that key
                    if (Sites.TryGetValue(key, out var site))
                    {
                        // Site changed to be global
                        if (!site.IsGlobal && updatedModel.IsGlobal)
                        {
                            // Only a change from non-global to global counts. A site that was
                            // already global, or that loses its global flag, leaves eventToRaise
                            // unchanged.
                            eventToRaise = new GlobalSiteChangedEventArgs(updatedModel);
                        }

                        // Update the existing entry
                        site.FillFromCoreModel(updatedModel);
                    }
                    else
                    {
                        // A key not yet in the collection becomes a new legacy element.
                        // ClusterSiteAdded is raised for it after it is stored, so handlers can
                        // find it in ClusterSites.
                        var legacyModel = new Client.ClusterSiteConfigElement();
                        legacyModel.FillFromCoreModel(updatedModel);

                        // Add the new entry
                        Sites.Add(legacyModel);

                        // Site changed to be global
                        if (updatedModel.IsGlobal)
                        {
                            // A newly added site that arrives already global is also reported as a
                            // global-site change.
                            eventToRaise = new GlobalSiteChangedEventArgs(updatedModel);
                        }

                        // Raise event
                        ClusterSiteAdded?.Invoke(this, new ClusterSiteAddedEventArgs(updatedModel));
                    }
                }
            }

            // Raise site changed event
            if (eventToRaise != null)
            {
                // Raised after every add, update and removal in the batch has been applied, so
                // handlers see the complete new state.
                GlobalSiteChanged?.Invoke(this, eventToRaise);
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<ClusterSiteModel> GetCurrentStateModels() => ClusterSites;

        /// <summary>
        /// Falls back to a new empty collection on each call when the configuration or its
        /// ClusterSites section is null. Sites, ClusterSites and GetModelsFromLegacyConfiguration
        /// all read through this.
        /// </summary>
        private Configuration.KeyedConfigurationCollection<Client.ClusterSiteConfigElement> GetSites(Client.PublicConfiguration publicConfig) =>
            publicConfig?.ClusterSites?.ClusterSites ??
            new Configuration.KeyedConfigurationCollection<Client.ClusterSiteConfigElement>();

        /// <inheritdoc />
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // If sites haven't been configured by master service -
            // add the default site
            if (PublicConfiguration.ClusterSites.ClusterSites.Count == 0)
            {
                // When no sites are configured, the default site from ClusterSitesConfig is added
                // as a background operation. It goes through the normal AddSite changeset path.
                await AddSite(Client.ClusterSitesConfig.DefaultSite().ToCoreModel(), isBackgroundOperation: true);
            }
        }

        #region ClusterSiteComponentBase implementation

        /// <inheritdoc />
        protected override IEnumerable<ClusterSiteModel> GetModelsFromLegacyConfiguration(Client.PublicConfiguration publicConfig) =>
            GetSites(publicConfig).Values.ToCoreModels();

        /// <inheritdoc />
        protected override void InitializeLegacyConfiguration(Configuration.ConfigurationEventArgs<Client.PublicConfiguration> e)
        {
            // No special handling required for this component
        }

        /// <inheritdoc />
        protected override void ApplyLegacyConfiguration(Configuration.ConfigurationUpdateEventsArgs e)
        {
            // Only updates in the "MonitorCluster" category are examined. Elements that are not
            // ClusterSiteConfigElement are skipped.
            var updates = e.GetCategoryUpdates("MonitorCluster");

            foreach (var update in updates)
            {
                if (update.ElementObject is Client.ClusterSiteConfigElement element)
                {
                    var coreModel = element.ToCoreModel();
                    // Add and Remove update types raise the matching event with the converted core
                    // model; other update types raise nothing. This path raises events only and
                    // does not change Sites itself.
                    switch (update.UpdateType)
                    {
                        case Configuration.UpdateRequestType.Add:
                            ClusterSiteAdded?.Invoke(this, new ClusterSiteAddedEventArgs(coreModel));
                            break;
                        case Configuration.UpdateRequestType.Remove:
                            ClusterSiteRemoved?.Invoke(this, new ClusterSiteRemovedEventArgs(coreModel));
                            break;
                    }
                }
            }
        }

        #endregion
    }
}
