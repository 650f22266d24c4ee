using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.DrilldownConfigurationRules;
using ZalriVio.Common.Enums;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;

namespace FolderTreeSync
{
    /// <summary>
    /// A component that manages the common contextual navigation rules configuration.
    /// </summary>
    internal class CommonDrilldownRulesComponent : KeyedConfigurationComponentBase<DrilldownConfigurationRuleModel>, ICommonContextualNavigationRulesComponent, ICommonDrilldownRulesComponent
    {
        private readonly IDrilldownConfigurationRulesManager _drilldownConfigurationRulesManager;

        /// <summary>
        /// The model name and priority identify this component's model to the base class. The
        /// priority is the lowest index in the sequence.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "common-contextual-navigation-rules",
            Priority = IndexSequence.MinIndex
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonDrilldownRulesComponent"/> class.
        /// </summary>
        /// <param name="publicConfiguration">The public configuration.</param>
        /// <param name="configurationAdapter">The configuration adapter.</param>
        /// <param name="jsonSerializer">The JSON serializer.</param>
        /// <param name="drilldownConfigurationRulesManager">The drilldown manager.</param>
        /// <param name="commonConfiguration">The common configuration.</param>
        public CommonDrilldownRulesComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<CommonConfiguration> configurationAdapter,
            IJsonSerializer jsonSerializer,
            IDrilldownConfigurationRulesManager drilldownConfigurationRulesManager,
            ICommonConfiguration commonConfiguration)
            : base(publicConfiguration, configurationAdapter, jsonSerializer, commonConfiguration)
        {
            // The manager is not null-checked here. A null manager only fails later, on the first
            // lookup.
            _drilldownConfigurationRulesManager = drilldownConfigurationRulesManager;
        }

        /// <summary>
        /// Gets the configuration version.
        /// </summary>
        public override int ConfigurationVersion => DrilldownConfigurationRuleModel.ConfigurationVersion;

        /// <summary>
        /// Gets the model descriptor.
        /// </summary>
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Gets the common contextual navigation rules configurations per table.
        /// </summary>
        public IReadOnlyDictionary<string, DrilldownConfigurationRuleModel> CommonRules
            => new ReadOnlyDictionary<string, DrilldownConfigurationRuleModel>(CachedObjects);

        /// <summary>
        /// Event that is raised when a new common contextual navigation rule is added.
        /// </summary>
        public event EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>> ObjectAdded;

        /// <summary>
        /// Event that is raised when a common contextual navigation rule is updated.
        /// </summary>
        public event EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>> ObjectUpdated;

        /// <summary>
        /// Event that is raised when a common contextual navigation rule is removed.
        /// </summary>
        public event EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>> ObjectRemoved;

        /// <summary>
        /// Tries to get the configuration rule for a table and item.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="itemId">The ID of the item.</param>
        /// <param name="drilldownConfig">When this method returns, contains the configuration if found; otherwise, null.</param>
        /// <returns>True if a configuration was found; otherwise, false.</returns>
        public bool TryGetRule(string tableName, string itemId, out DrilldownRuleConfigModel drilldownConfig)
        {
            // Each lookup builds a fresh read-only wrapper over the base cache and always asks for
            // the Common type. Rules of other types are not matched here even if the
            // manager supports them.
            return _drilldownConfigurationRulesManager.TryGetRule(CommonRules, DrilldownConfigurationType.Common, tableName, itemId, out drilldownConfig);
        }

        /// <summary>
        /// Tries to get the configuration for a table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="drilldownConfigurationRuleModel">When this method returns, contains the configuration if found; otherwise, null.</param>
        /// <returns>True if a configuration was found; otherwise, false.</returns>
        public bool TryGetConfig(string tableName, out DrilldownConfigurationRuleModel drilldownConfigurationRuleModel)
        {
            return _drilldownConfigurationRulesManager.TryGetConfig(CommonRules, DrilldownConfigurationType.Common, tableName, out drilldownConfigurationRuleModel);
        }

        /// <summary>
        /// Checks if a table exists in the configuration.
        /// </summary>
        /// <returns>True if the table exists; otherwise, false.</returns>
        public bool ContainsTable(string tableName)
        {
            return _drilldownConfigurationRulesManager.ContainsTable(CommonRules, DrilldownConfigurationType.Common, tableName);
        }

        /// <summary>
        /// Applies the changeset to the cache.
        /// </summary>
        /// <param name="changeset">The changeset to apply.</param>
        protected override void ApplyChangeset(Changeset<DrilldownConfigurationRuleModel> changeset)
        {
            // Every notification is queued first and raised only once the changeset has been
            // walked. A handler that throws therefore cannot leave a changeset half-enumerated. An
            // empty changeset raises nothing.
            var pendingActions = new List<Action>();
            
            // Removals are queued first, then updates, then additions. Listeners always see the
            // events in that order within one changeset. For example, two deletes and one add give
            // Removed, Removed, Added.
            changeset.Deleted.ForEach(d =>
            {
                pendingActions.Add(() => 
                {
                    // The delegate is read into a local when the action runs, not when it is
                    // queued. Handlers subscribed between queuing and running are therefore
                    // included. The null check skips the event when nobody is listening.
                    EventHandler<ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>> objectRemovedHandler = this.ObjectRemoved;
                    objectRemovedHandler?.Invoke(this, new ObjectRemovedEventArgs<DrilldownConfigurationRuleModel>(d));
                });
            });
            
            changeset.Updated.ForEach(u =>
            {
                pendingActions.Add(() => 
                {
                    EventHandler<ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>> objectUpdatedHandler = this.ObjectUpdated;
                    // Updated entries carry both the previous and the new model, so listeners can
                    // compare them without keeping their own copy.
                    objectUpdatedHandler?.Invoke(this, new ObjectUpdatedEventArgs<DrilldownConfigurationRuleModel>(u.Original, u.Modified));
                });
            });
            
            changeset.Added.ForEach(a =>
            {
                pendingActions.Add(() => 
                {
                    EventHandler<ObjectAddedEventArgs<DrilldownConfigurationRuleModel>> objectAddedHandler = this.ObjectAdded;
                    objectAddedHandler?.Invoke(this, new ObjectAddedEventArgs<DrilldownConfigurationRuleModel>(a));
                });
            });

            // Actions run synchronously on the caller's thread in queue order. An exception from
            // one handler stops the remaining notifications for this changeset.
            pendingActions.ForEach(action => action());
        }

        /// <summary>
        /// Gets the configuration category name.
        /// </summary>
        protected override string CategoryName => "DrillDownSettings";

        /// <summary>
        /// Extracts the configuration list from the common configuration.
        /// </summary>
        /// <param name="commonConfiguration">The common configuration.</param>
        /// <returns>The list of configurations, or null if not available.</returns>
        protected override IReadOnlyCollection<DrilldownConfigurationRuleModel> ExtractModels(CommonConfiguration commonConfiguration)
        {
            // A null result, rather than an empty list, signals that no configuration is
            // available. This path is kept distinct from "configured with zero rules".
            if (commonConfiguration == null)
            {
                return null;
            }
            DrillDownConfiguration drillDownSettings = commonConfiguration.DrillDownCommonConfiguration;
            if (drillDownSettings == null)
            {
                return null;
            }
            
            // Use the extension method to convert DrilldownViewConfig to DrilldownConfigurationRuleModel with Common type
            return drillDownSettings.RulesByTable.Values.Select(x => x.ToModel(DrilldownConfigurationType.Common)).ToList();
        }
    }
}
