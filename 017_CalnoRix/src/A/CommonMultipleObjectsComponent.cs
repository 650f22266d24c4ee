/*
 * Keeps an in-memory dictionary of keyed models for one configuration module and turns incoming
 * data into changesets of added, updated and removed items. ApplyModuleData deserializes module
 * objects from JSON and diffs them against the dictionary, either as a delta or as a full
 * replacement in which absent keys count as deleted. It then passes the result to ApplyChanges,
 * and GetCacheData serializes the dictionary back out with the module version. While the public
 * configuration's revision is below 5, legacy load and update events rebuild the models from the
 * common configuration as a replacement. CreateChangeset edits the dictionary while it builds each
 * changeset, and Deactivate clears it and resets the version.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;

namespace A
{
    internal abstract partial class CommonMultipleObjectsComponent<T> : ICommonConfigurationComponentWithLegacyModeSupport where T : class, ICoreKeyedModel
    {
        private readonly IDictionary<string, T> _models;
        private readonly IJsonSerializer _serializer;
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IConfigurationAdapter<CommonConfiguration> _commonAdapter;
        private readonly ICommonConfiguration _commonConfiguration;

        private CommonMultipleObjectsComponent(IJsonSerializer serializer)
        {
            _models = new ConcurrentDictionary<string, T>();
            _serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        protected CommonMultipleObjectsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<CommonConfiguration> commonAdapter, IJsonSerializer serializer, ICommonConfiguration commonConfig) : this(serializer)
        {
            _publicConfiguration = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
            _commonAdapter = commonAdapter ?? throw new ArgumentNullException(nameof(commonAdapter));
            // Stored as given; PublicCommonConfiguration reads CommonConfig from it when a legacy
            // event triggers a rebuild.
            _commonConfiguration = commonConfig;
        }

        /// <summary>
        /// Taken from each applied module and reset to 0 by Deactivate; GetCacheData reports it
        /// with the cached objects.
        /// </summary>
        public long ModuleVersion { get; private set; }

        public void Activate(ConfigurationInstanceDescriptor descriptor)
        {
        }

        public void Deactivate()
        {
            _models.Clear();
            ModuleVersion = 0;
        }

        public Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // A completed task; this component submits nothing during validation.
            return Task.FromResult(0);
        }

        public void ApplyModuleData(LocalModuleData module, bool isReplacement)
        {
            // A module with null Objects becomes an empty list, so as a replacement it marks every
            // stored model deleted.
            var models = module.Objects?.Select(DeserializeObjectData).ToList() ?? new List<ModelWrapper<T>>();

            var changeset = isReplacement
                ? CreateChangesetFromReplacement(models)
                : CreateChangeset(models);

            ModuleVersion = module.Version;

            ApplyChanges(changeset);
        }      

        public CacheModuleData GetCacheData()
        {
            var objects = _models.Values.Select(SerializeObjectData);

            return new CacheModuleData()
            {
                ModuleName = ModelDescriptor.ModelName,
                Objects = objects,
                Version = ModuleVersion,
                ConfigurationVersion = ConfigurationVersion
            };
        }

        private Changeset<T> CreateChangesetFromReplacement(IReadOnlyCollection<ModelWrapper<T>> models)
        {
            // Example: stored keys {a, b} and a replacement holding only a; b is not in this set,
            // so it is appended below as deleted and ends up in the removed list.
            var replacementKeys = models.Select(model => model.Model.GetKey()).ToHashSet();

            // Stored entries whose key is missing from the replacement are wrapped with isDeleted
            // true so the next step removes them.
            var itemsToCheck = models.Concat(_models.Where(it => !replacementKeys.Contains(it.Key)).Select(it => it.Value.Wrap(true))).ToList();

            return CreateChangeset(itemsToCheck);
        }

        private Changeset<T> CreateChangeset(IReadOnlyCollection<ModelWrapper<T>> models)
        {
            var added = new List<T>();
            var updated = new List<UpdatedItem<T>>();
            var removed = new List<T>();

            // The dictionary changes inside the loop, so a duplicate key in one list is compared
            // against the earlier copy: [a v1, a v2] with a unknown gives added v1 and then
            // updated v2 over v1.
            foreach (var model in models)
            {
                if (model.IsDeleted)
                {
                    // A deletion for a key that is not stored is ignored rather than reported.
                    if (_models.ContainsKey(model.Model.GetKey()))
                    {
                        // The removed list holds the stored instance, not the incoming wrapper's
                        // model.
                        removed.Add(_models[model.Model.GetKey()]);
                        _models.Remove(model.Model.GetKey());
                    }
                }
                else if (_models.TryGetValue(model.Model.GetKey(), out var existingModel))
                {
                    // Equality decides whether anything changed; a model equal to the stored one
                    // produces no update.
                    if (!model.Model.Equals(existingModel))
                    {
                        // UpdatedItem receives the new model first and the replaced one second.
                        updated.Add(new UpdatedItem<T>(model.Model, existingModel));
                        _models[model.Model.GetKey()] = model.Model;
                    }
                }
                else
                {
                    added.Add(model.Model);
                    _models.Add(model.Model.GetKey(), model.Model);
                }
            }

            return Changeset<T>.Create(added, updated, removed);
        }

        private int Revision => _publicConfiguration.Revision;

        private CommonConfiguration PublicCommonConfiguration => _commonConfiguration.CommonConfig;

        /// <summary>
        /// Legacy events are acted on only while the public configuration revision is below this
        /// value.
        /// </summary>
        public long MinSupportedRevision => 5L;

        public void OnLegacyConfigurationLoaded(ConfigurationEventArgs<CommonConfiguration> args)
        {
            if (Revision < MinSupportedRevision)
            {
                CreateChangesetFromReplacement(PublicCommonConfiguration);
            }
        }

        public void OnLegacyConfigurationUpdated(ConfigurationUpdateEventsArgs args)
        {
            // Update events are acted on only when they touch one of this component's categories.
            if (Revision < MinSupportedRevision && args.HasCategotyUpdates(Categories))
            {
                CreateChangesetFromReplacement(PublicCommonConfiguration);
            }
        }

        private void CreateChangesetFromReplacement(CommonConfiguration publicCommonConfiguration)
        {
            var coreModels = GetModelsFromLegacyConfiguration(publicCommonConfiguration);

            // A null result becomes an empty list, which as a replacement removes every stored
            // model.
            var models = coreModels?.Wrap(isDeletedModel: false) ?? new List<ModelWrapper<T>>();

            var changeset = CreateChangesetFromReplacement(models);

            ApplyChanges(changeset);
        }

        private ModelWrapper<T> DeserializeObjectData(LocalObjectData objectData)
        {
            // The local object's IsDeleted flag is carried into the wrapper so CreateChangeset can
            // treat it as a removal.
            return _serializer.DeserializeFromJson<T>(objectData.ObjectJson).Wrap(objectData.IsDeleted);
        }

        private CacheObjectData SerializeObjectData(T model)
        {
            // Only the JSON is set; the dictionary holds no deleted models, so nothing marks a
            // cached object as deleted.
            return new CacheObjectData() {ObjectJson = _serializer.SerializeToJson<T>(model)};
        }
    }
}
