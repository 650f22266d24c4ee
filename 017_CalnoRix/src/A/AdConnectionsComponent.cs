/*
 * Maps AD connection models between the core configuration and the legacy MonitorSharedConfig,
 * which keeps non-primary connections in the keyed ADConnections collection and the primary one in
 * the separate PrimaryADConnection element. Reading from legacy merges both places into one list
 * and marks only the separate element as primary. Writing splits each changeset into a primary
 * part and a non-primary part, because a connection whose primary flag flips has to move between
 * the two legacy locations. Before changes are submitted, validation rejects any outcome that has
 * more than one primary connection.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    internal class AdConnectionsComponent : MultipleObjectsComponent<ADConnectionModel>
    {
        /// <summary>
        /// Built once in the constructor and returned unchanged by ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor;

        public AdConnectionsComponent(IPublicConfiguration refreshableConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writableConfiguration, IJsonSerializer jsonSerializer)
          : base(refreshableConfiguration, configurationAdapter, writableConfiguration, jsonSerializer)
        {
            _modelDescriptor = new ModelDescriptor()
            {
                ModelName = "monitor-config-ad-connections",
                Priority = IndexSequence.MinIndex
            };
        }

        public override long MinSupportedRevision
        {
            get
            {
                return 3L;
            }
        }

        public override ModelDescriptor ModelDescriptor
        {
            get
            {
                return this._modelDescriptor;
            }
        }

        public override int ConfigurationVersion
        {
            get
            {
                return ADConnectionModel.ConfigurationVersion;
            }
        }

        /// <summary>
        /// Yields null when no connection is flagged primary; validation keeps the count at one or
        /// fewer.
        /// </summary>
        public ADConnectionModel PrimaryAdConnection
        {
            get
            {
                return this.Objects.FirstOrDefault<ADConnectionModel>(connection => connection.IsPrimary);
            }
        }

        protected override void ValidateBeforeSubmitChanges(Changeset<ADConnectionModel> changeset)
        {
            // Counts primary connections among what CollectChanges returns for the current objects
            // and the incoming changeset, and throws if that count exceeds one.
            if (ChangesetMerger.CollectChanges<ADConnectionModel>(this.Objects, changeset).Count<ADConnectionModel>(connection => connection.IsPrimary) > 1)
                throw new ArgumentException("Primary AD connection should be single.");
        }

        private Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigSelector
        {
            get
            {
                return config => config.MonitorSharedConfig;
            }
        }

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ADConnectionModel> changeset)
        {
            MonitorSharedConfig monitorSharedConfig = this.MonitorSharedConfigSelector.Invoke(this.PublicConfiguration);
            // A flip from primary to non-primary counts as an add here, and the reverse flip as a
            // delete, so the keyed collection gains or loses that connection. For example, A
            // updated from IsPrimary true to false lands in Added, and B updated from false to
            // true lands in Deleted.
            Changeset<ADConnectionModel> nonPrimaryChangeset = Changeset<ADConnectionModel>.Create(
                changeset.Added.Where(connection => !connection.IsPrimary).Concat(changeset.Updated.Where(item => item.Original.IsPrimary && !item.Modified.IsPrimary).Select(item => item.Modified)),
                changeset.Updated.Where(item => item.Modified.IsPrimary == item.Original.IsPrimary && !item.Modified.IsPrimary),
                changeset.Deleted.Where(connection => !connection.IsPrimary).Concat(changeset.Updated.Where(item => !item.Original.IsPrimary && item.Modified.IsPrimary).Select(item => item.Modified)));
            // Mirrors the split above: the updates that leave the non-primary set count as added
            // here, and the updates that join it count as deleted.
            Changeset<ADConnectionModel> primaryChangeset = Changeset<ADConnectionModel>.Create(
                changeset.Added.Where(connection => connection.IsPrimary).Concat(changeset.Updated.Where(item => !item.Original.IsPrimary && item.Modified.IsPrimary).Select(item => item.Modified)),
                changeset.Updated.Where(item => item.Modified.IsPrimary == item.Original.IsPrimary && item.Modified.IsPrimary),
                changeset.Deleted.Where(connection => connection.IsPrimary).Concat(changeset.Updated.Where(item => item.Original.IsPrimary && !item.Modified.IsPrimary).Select(item => item.Modified)));
            // Only the non-primary part reaches the keyed collection; each element it touches is
            // filled from its model.
            monitorSharedConfig.ADConnections = ChangesetMerger.ApplyChangesetByKey<ADConnectionsConfig, ADConnectionConfigElement, ADConnectionModel>(monitorSharedConfig.ADConnections, nonPrimaryChangeset, (element, key, connection) => element.FillFromModel(connection), (Func<ADConnectionModel, string>) null);
            // The primary connection is looked up in the combined result, not in the changeset, so
            // an untouched existing primary is still found.
            ADConnectionModel connectionModel = ChangesetMerger.CollectChanges<ADConnectionModel>(this.Objects, changeset).FirstOrDefault<ADConnectionModel>(connection => connection.IsPrimary);
            // If no primary connection remains, the legacy primary element is cleared.
            if (connectionModel == null)
            {
                monitorSharedConfig.PrimaryADConnection = (ADConnectionConfigElement) null;
                return;
            }
            // The element is rewritten only when primary-related changes exist, and it is created
            // on first need.
            if (primaryChangeset.HasChanges)
            {
                if (monitorSharedConfig.PrimaryADConnection == null)
                    monitorSharedConfig.PrimaryADConnection = new ADConnectionConfigElement();
                monitorSharedConfig.PrimaryADConnection.FillFromModel(connectionModel);
            }
        }

        protected override IEnumerable<ADConnectionModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Every keyed element becomes a non-primary model.
            List<ADConnectionModel> connectionModelList = ((IEnumerable<ADConnectionConfigElement>) this.MonitorSharedConfigSelector.Invoke(publicConfig).ADConnections.Values).Select<ADConnectionConfigElement, ADConnectionModel>(element => element.ToModel(false)).ToList<ADConnectionModel>();
            ADConnectionConfigElement primaryElement = this.MonitorSharedConfigSelector.Invoke(publicConfig).PrimaryADConnection;
            ADConnectionModel adConnectionModel1;
            if (primaryElement == null)
            {
                adConnectionModel1 = (ADConnectionModel) null;
            }
            else
            {
                // The separate primary element becomes a model flagged primary and is appended
                // after the keyed ones.
                adConnectionModel1 = primaryElement.ToModel(true);
            }
            ADConnectionModel adConnectionModel3 = adConnectionModel1;
            if (adConnectionModel3 != null)
                connectionModelList.Add(adConnectionModel3);
            return (IEnumerable<ADConnectionModel>) connectionModelList;
        }

        /// <summary>
        /// These name the two legacy sections that this component reads and writes.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return (IEnumerable<string>) new List<string>()
            {
                "ADConnections",
                "PrimaryADConnection"
            };
        }

        /// <summary>
        /// The whole MonitorSharedConfig is returned as the single legacy object.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return (IEnumerable<object>) new List<object>()
            {
                (object) this.MonitorSharedConfigSelector.Invoke(publicConfig)
            };
        }
    }
}
