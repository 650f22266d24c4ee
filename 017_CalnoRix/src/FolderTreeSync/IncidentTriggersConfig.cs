/*
 * Supplies incident trigger models to a keyed configuration base class: it pulls the triggers out
 * of the IncidentsCommonConfiguration section, exposes the base class's cached triggers by key as
 * a read-only dictionary, and forwards each changeset handed to ApplyChangeset to
 * CommonTriggersUpdated subscribers instead of applying it itself.
 */
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.ZalriVio.CoreComponents.CommonConfig;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.DataContracts;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal class IncidentTriggersConfig : KeyedConfigurationComponentBase<IncidentTriggerModel>, ICommonIncidentTriggersComponent
    {
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor() { ModelName = "common-incident-triggers", Priority = IndexSequence.MinIndex };
        public IncidentTriggersConfig(IPublicConfiguration publicConfiguration, IConfigurationAdapter<CommonConfiguration> configurationAdapter, IJsonSerializer jsonSerializer, ICommonConfiguration commonConfiguration) : base(publicConfiguration, configurationAdapter, jsonSerializer, commonConfiguration)
        {
        }

        public override int ConfigurationVersion => IncidentTriggerModel.ConfigurationVersion;
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;
        /// <summary>
        /// ReadOnlyDictionary wraps rather than copies, so each call returns a fresh read-only view
        /// that reflects later changes to the cache.
        /// </summary>
        public IReadOnlyDictionary<string, IncidentTriggerModel> CommonTriggers => new ReadOnlyDictionary<string, IncidentTriggerModel>(CachedObjects);

        public event EventHandler<CommonTriggersUpdatedEventArgs> CommonTriggersUpdated;

        protected override void ApplyChangeset(Changeset<IncidentTriggerModel> changeset)
        {
            // With no subscribers the changeset is dropped; handlers run synchronously on the
            // calling thread.
            CommonTriggersUpdated?.Invoke(this, new CommonTriggersUpdatedEventArgs(changeset));
        }

        protected override string CategoryName => "IncidentsCommonConfiguration";

        protected override IReadOnlyCollection<IncidentTriggerModel> ExtractModels(CommonConfiguration configuration)
        {
            // Returns null when the configuration, its section or its Triggers map is missing.
            return configuration?.IncidentsCommonConfiguration?.Triggers?.Values.ToCoreModels();
        }
    }
}
