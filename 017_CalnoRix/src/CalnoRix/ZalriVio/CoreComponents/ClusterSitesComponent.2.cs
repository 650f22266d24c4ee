/*
 * Manages the cluster site records kept in the public configuration's keyed collection and exposes
 * them as core models. Add, update, remove and set-global requests become changesets, and
 * ApplyChangeset sends each one either into the legacy configuration or to the config service,
 * depending on the base class's IsLegacyMode. Updates from the config service are merged back into
 * the collection, raising added and removed events per item and at most one global-changed event
 * per batch. Legacy updates in the "MonitorCluster" category raise only added and removed events.
 * Whenever a site becomes global, the write methods demote every other site that is currently
 * global.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;


namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Core component for cluster sites.
    /// Implements IClusterSitesComponent contract and uses the new core components infrastructure.
    /// </summary>
    public class ClusterSitesComponent : CoreComponentsBaseWithLegacyModeSupport<ClusterSiteModel>, IClusterSitesComponent
    {
        /// <summary>
        /// Created once in the constructor; the ModelDescriptor override returns this same instance
        /// on every call.
        /// </summary>
        private ModelDescriptor _modelDescriptor;

        #region constructor

        public ClusterSitesComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            this._modelDescriptor = new ModelDescriptor
            {
                ModelName = "cluster-sites",
                Priority = ConfigurationPriority.Medium
            };
        }

        #endregion

        #region CoreComponentsBase<T>

        public override ModelDescriptor ModelDescriptor => this._modelDescriptor;

        /// <summary>
        /// Forwards the version declared statically on ClusterSiteModel.
        /// </summary>
        public override int ConfigurationVersion => ClusterSiteModel.ConfigurationVersion;

        /// <summary>
        /// Resolved again from the current PublicConfiguration on each access. When the
        /// configuration or its ClusterSites section is null, each access yields a fresh empty
        /// collection that is not stored anywhere.
        /// </summary>
        private KeyedConfigurationCollection<ClusterSiteConfigElement> ClusterSitesConfig => this.GetClusterSitesConfig(this.PublicConfiguration);


        #endregion

        #region Public interface implementation

        #region Events

        public event EventHandler<ClusterSiteAddedEventArgs> ClusterSiteAdded;

        public event EventHandler<ClusterSiteRemovedEventArgs> ClusterSiteRemoved;

        public event EventHandler<GlobalSiteChangedEventArgs> GlobalSiteChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Built from the config elements on each read, so it follows whatever the collection holds
        /// at that moment.
        /// </summary>
        public IReadOnlyCollection<ClusterSiteModel> ClusterSites => this.ClusterSitesConfig.Values.ToCoreModels();

        #endregion

        

        #region Methods

        /// <summary>
        /// The new site is added. If it is global, each site that is already global is also
        /// included as an update pairing a demoted copy with the original. For example, with A
        /// (global) and B present, adding a global C gives added {C} and updated {(A non-global,
        /// A)}.
        /// </summary>
        public async Task AddSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            var changeset = Changeset<ClusterSiteModel>.Create(
                added: new List<ClusterSiteModel> { site },
                updated: site.IsGlobal
                    ? this.ClusterSites.Where(s => s.IsGlobal).Select(s => new UpdatedItem<ClusterSiteModel>(s.WithIsGlobal(false), s))
                    : Enumerable.Empty<UpdatedItem<ClusterSiteModel>>(),
                deleted: Enumerable.Empty<ClusterSiteModel>());

            await this.ApplyChangeset(changeset, isBackgroundOperation, isSyncMode).ConfigureAwait(false);
        }

        public async Task UpdateSite(ClusterSiteModel site, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // The two lists are kept in step, so updatedItems[i] is the new value of oldItems[i]
            // when both are passed to CreateUpdated.
            var updatedItems = new List<ClusterSiteModel>();
            var oldItems = new List<ClusterSiteModel>();
            foreach (var clusterSiteModel in this.ClusterSites)
            {
                // Site IDs match case-insensitively, so "Site1" replaces an existing "SITE1". If
                // no ID matches and the site is not global, the changeset is empty but is still
                // applied.
                if (string.Equals(clusterSiteModel.SiteId, site.SiteId, StringComparison.OrdinalIgnoreCase))
                {
                    oldItems.Add(clusterSiteModel);
                    updatedItems.Add(site);
                }
                else if (site.IsGlobal && clusterSiteModel.IsGlobal)
                {
                    oldItems.Add(clusterSiteModel);
                    updatedItems.Add(clusterSiteModel.WithIsGlobal(false));
                }
            }
            var changeset = Changeset<ClusterSiteModel>.CreateUpdated(updatedItems, oldItems);

            await this.ApplyChangeset(changeset, isBackgroundOperation, isSyncMode).ConfigureAwait(false);
        }

        public async Task RemoveSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false)
        {
            // The site must already exist; its current element is converted to a core model so the
            // changeset removes exactly what is stored.
            if (this.ClusterSitesConfig.TryGetValue(siteId, out var value))
            {
                var changeset = Changeset<ClusterSiteModel>.CreateRemoved(value.ToCoreModel());
                await this.ApplyChangeset(changeset, isBackgroundOperation, isSyncMode).ConfigureAwait(false);
                return;
            }

            // Reached only when the ID is not found, and nothing has been submitted at that point.
            throw new ArgumentException(nameof(siteId));
        }

        public async Task SetGlobalSite(string siteId, bool isBackgroundOperation = false, bool isSyncMode = false, AsyncCallback callback = null)
        {
            // As in UpdateSite, changedSites[i] is the new value and unchangedSites[i] is its
            // original.
            var changedSites = new List<ClusterSiteModel>();
            var unchangedSites = new List<ClusterSiteModel>();

            foreach (var clusterSiteModel in this.ClusterSites)
            {
                // A global site with another ID is demoted, and the target is promoted if it is
                // not already global. Sites already in the desired state are skipped. For example,
                // with A global, setting B yields {A→non-global, B→global}.
                if (clusterSiteModel.IsGlobal && !string.Equals(clusterSiteModel.SiteId, siteId, StringComparison.OrdinalIgnoreCase))
                {
                    unchangedSites.Add(clusterSiteModel);
                    changedSites.Add(clusterSiteModel.WithIsGlobal(false));
                }
                else if (!clusterSiteModel.IsGlobal && string.Equals(clusterSiteModel.SiteId, siteId, StringComparison.OrdinalIgnoreCase))
                {
                    unchangedSites.Add(clusterSiteModel);
                    changedSites.Add(clusterSiteModel.WithIsGlobal(true));
                }
            }

            // Setting the site that is already global leaves both lists empty. Then nothing is
            // applied and the callback is never passed on.
            if (changedSites.Any())
            {
                var changeset = Changeset<ClusterSiteModel>.CreateUpdated(changedSites, unchangedSites);
                await this.ApplyChangeset(changeset, isBackgroundOperation, isSyncMode, callback);
            }
        }

        /// <summary>
        /// The flags and callback travel together in an OperationDescriptor, and the mode check
        /// picks one of the two submission paths.
        /// </summary>
        private async Task ApplyChangeset(Changeset<ClusterSiteModel> changeset, bool isBackgroundOperation = false, bool isSyncMode = false, AsyncCallback callback = null)
        {
            var operationDescriptor = new OperationDescriptor(isBackgroundOperation, isSyncMode, callback);
            if (this.IsLegacyMode)
            {
                await this.ApplyChangesetToLegacyConfiguration(changeset, operationDescriptor).ConfigureAwait(false);
            }
            else
            {
                await this.SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
            }
        }

        #endregion

        #endregion

        #region CoreComponentsBase<ClusterSiteModel> implementation

        /// <summary>
        /// Deleted items are removed by key, and ClusterSiteRemoved fires only if the key was
        /// actually present. Existing elements are refilled in place. Unknown keys become new
        /// elements and raise ClusterSiteAdded.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<ClusterSiteModel>> updatedObjects)
        {
            // Holds only the last site in the batch that became global. It is raised after the
            // loop, so listeners see the collection already fully merged.
            GlobalSiteChangedEventArgs globalSiteChangedEventArg = null;

            foreach (var updatedObject in updatedObjects)
            {
                var clusterSite = updatedObject.Model;
                var siteId = clusterSite.GetKey();
                if (updatedObject.IsDeleted)
                {
                    if (this.ClusterSitesConfig.Remove(siteId))
                    {
                        ClusterSiteRemoved?.Invoke(this, new ClusterSiteRemovedEventArgs(clusterSite));
                    }
                }
                else
                {
                    if (this.ClusterSitesConfig.TryGetValue(siteId, out var updatedConfigElement))
                    {
                        // Only a change from non-global to global counts. A site that stays global
                        // or is demoted raises no global event.
                        if (!updatedConfigElement.IsGlobal && clusterSite.IsGlobal)
                        {
                            globalSiteChangedEventArg = new GlobalSiteChangedEventArgs(clusterSite);
                        }
                        updatedConfigElement.FillFromCoreModel(clusterSite);
                    }
                    else
                    {
                        var sitesConfigElement = new ClusterSiteConfigElement();
                        sitesConfigElement.FillFromCoreModel(clusterSite);
                        this.ClusterSitesConfig.Add(sitesConfigElement);
                        if (clusterSite.IsGlobal)
                        {
                            globalSiteChangedEventArg = new GlobalSiteChangedEventArgs(clusterSite);
                        }
                        ClusterSiteAdded?.Invoke(this, new ClusterSiteAddedEventArgs(clusterSite));
                    }
                    
                }
            }

            if (globalSiteChangedEventArg != null)
            {
                GlobalSiteChanged?.Invoke(this, globalSiteChangedEventArg);
            }
        }

        /// <summary>
        /// Reports the same model set that the ClusterSites property exposes.
        /// </summary>
        protected override IEnumerable<ClusterSiteModel> GetCurrentStateModels()
        {
            return this.ClusterSites;
        }


        /// <summary>
        /// Reads from the configuration passed in rather than from PublicConfiguration, so the
        /// legacy path can convert any configuration instance it is given.
        /// </summary>
        private KeyedConfigurationCollection<ClusterSiteConfigElement> GetClusterSitesConfig(PublicConfiguration publicConfig)
        {
            return publicConfig?.ClusterSites?.ClusterSites
                   ?? new KeyedConfigurationCollection<ClusterSiteConfigElement>();
        }

        /// <summary>
        /// An empty site collection is filled with the default site. That add runs as a background
        /// operation through AddSite and ApplyChangeset like any other add.
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            if (this.PublicConfiguration.ClusterSites.ClusterSites.Count == 0)
            {
                await this.AddSite(CalnoRix.ZalriVio.Client.ClusterSitesConfig.DefaultSite().ToCoreModel(), true);
            }
        }
        #endregion


        #region ConfigurationComponentBaseWithLegacyModeSupport<ClusterSiteModel> implementation

        public override long MinSupportedRevision => 3;

        protected override IEnumerable<ClusterSiteModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return GetClusterSitesConfig(publicConfig).Values.ToCoreModels();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
        }

        /// <summary>
        /// Only updates in the "MonitorCluster" category are considered, and elements that are not
        /// ClusterSiteConfigElement are skipped by the as-cast. Only delete and add requests raise
        /// events; other update types fall through the switch.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            var updates = e.GetCategoryUpdates("MonitorCluster");
            foreach (var configurationElementUpdateEventArgs in updates)
            {
                var configElement = configurationElementUpdateEventArgs.ElementObject as ClusterSiteConfigElement;
                if (configElement != null)
                {
                    var coreModel = configElement.ToCoreModel();
                    switch (configurationElementUpdateEventArgs.UpdateType)
                    {
                        case UpdateRequestType.DeleteObject:
                            ClusterSiteRemoved?.Invoke(this, new ClusterSiteRemovedEventArgs(coreModel));
                            break;
                        case UpdateRequestType.AddObject:
                            ClusterSiteAdded?.Invoke(this, new ClusterSiteAddedEventArgs(coreModel));
                            break;
                    }
                }
                    
            }
        }

        /// <summary>
        /// Added models become new config elements appended to the collection, and deleted models
        /// are removed by key. The ClusterSites section is then submitted through the legacy
        /// adapter with the caller's operation settings.
        /// </summary>
        private async Task ApplyChangesetToLegacyConfiguration(Changeset<ClusterSiteModel> changeset, OperationDescriptor operationDescriptor)
        {
            foreach (var addedItem in changeset.Added)
            {
                var sitesConfigElement = new ClusterSiteConfigElement();
                sitesConfigElement.FillFromCoreModel(addedItem);
                this.ClusterSitesConfig.Add(sitesConfigElement);
            }

            foreach (var deletedItem in changeset.Deleted)
            {
                this.ClusterSitesConfig.Remove(deletedItem.GetKey());
            }
            await SubmitChangesViaLegacyConfigurationAdapter(this.PublicConfiguration.ClusterSites, operationDescriptor).ConfigureAwait(false);
        }

        #endregion
    }
}
