/*
 * Keeps an in-memory cache of one model type, keyed by each model's key, and turns incoming
 * configuration into add, update and remove changesets for subclasses. Module data arrives through
 * ApplyModuleData as JSON, either as a full replacement or as a diff. Legacy common configuration
 * arrives through the two legacy handlers, which act only while the public revision is below
 * MinSupportedRevision. Both paths diff against CachedObjects, updating it in place, then hand the
 * changeset to ApplyChangeset; GetCacheData serializes the cache back out.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.ConfigurationModels.Abstractions;

namespace FolderTreeSync
{
    internal abstract class KeyedConfigurationComponentBase<TModel> : ICommonConfigurationComponentWithLegacyModeSupport where TModel : class, ICoreKeyedModel
	{
        /// <summary>
        /// Holds the current model per key; ApplyDiff reads and rewrites it, so after each diff it
        /// reflects the last applied state.
        /// </summary>
        protected readonly IDictionary<string, TModel> CachedObjects = new ConcurrentDictionary<string, TModel>();
		private readonly IJsonSerializer _serializer;
		private long _moduleVersion;
        private readonly IPublicConfiguration _publicConfiguration;
        private readonly IConfigurationAdapter<CommonConfiguration> _commonAdapter;
        private readonly ICommonConfiguration _commonConfiguration;

        protected abstract void ApplyChangeset(Changeset<TModel> changeset);

        /// <summary>
        /// Only checks and stores the serializer; the protected constructor chains here, and it
        /// stores the common configuration without a null check.
        /// </summary>
        private KeyedConfigurationComponentBase(IJsonSerializer serializer)
        {
			_serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
        }

        protected KeyedConfigurationComponentBase(
			IPublicConfiguration publicConfiguration,
			IConfigurationAdapter<CommonConfiguration> commonAdapter,
			IJsonSerializer serializer,
			ICommonConfiguration commonConfiguration
			) : this(serializer)
        {
            _publicConfiguration = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
			_commonAdapter = commonAdapter ?? throw new ArgumentNullException(nameof(commonAdapter));
            _commonConfiguration = commonConfiguration;
        }

        public long ModuleVersion
		{
			get
			{
                return _moduleVersion;
            }
			private set
			{
				_moduleVersion = value;
			} 
		}

		public abstract int ConfigurationVersion { get; }
		public abstract ModelDescriptor ModelDescriptor { get; }

		///////////////////////////////////////////////////////////////////////////////////////
		/// IBaseConfigurationComponent implementation

		public void Activate(ConfigurationInstanceDescriptor descriptor)
        {

		}

		public void Deactivate()
		{
			CachedObjects.Clear();
			ModuleVersion = 0;
		}

		public Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
		{
			return Task.FromResult(0);
		}

        /// <summary>
        /// ICommonConfigurationComponent implementation
        /// </summary>

        public void ApplyModuleData(LocalModuleData module, bool isReplacement)
		{
            // ToList forces every object to deserialize before the cache is touched, so a failing
            // object leaves cache and version unchanged; a null Objects list yields no models,
            // which under replacement removes everything cached.
            var wrappedModels = (module.Objects?
                .Select(p => _serializer.DeserializeFromJson<TModel>(p.ObjectJson).Wrap(p.IsDeleted)) ?? Enumerable.Empty<ModelWrapper<TModel>>()).ToList();

			var changeset = isReplacement ? 
                ReplaceCurrentWith(wrappedModels) : 
                ApplyDiff(wrappedModels);

            // Set before ApplyChangeset runs, so the subclass already sees the new version.
            ModuleVersion = module.Version;

            ApplyChangeset(changeset);
		}

        /// <summary>
        /// Objects is a lazy projection, so each model is serialized only when the caller
        /// enumerates it.
        /// </summary>
        public CacheModuleData GetCacheData()
        {
            return new CacheModuleData
            {
                ModuleName = ModelDescriptor.ModelName,
                Objects = CachedObjects.Values.Select(model => new CacheObjectData
                {
                    ObjectJson = _serializer.SerializeToJson(model)
                }),
                Version = ModuleVersion,
                ConfigurationVersion = ConfigurationVersion
            };
		}

		/// <summary>
		/// Each cached key missing from the received set is added as a deletion before diffing.
		/// Example: cache {A, B}, received {A changed, C} gives added C, updated A, removed B.
		/// </summary>
		private Changeset<TModel> ReplaceCurrentWith(IReadOnlyCollection<ModelWrapper<TModel>> wrappedModels)
		{
			var receivedModelKeys = wrappedModels
				.Select(_ => _.Model.GetKey())
				.ToHashSet();

            var changeset = ApplyDiff(wrappedModels.Concat(CachedObjects
                .Where(_ => !receivedModelKeys.Contains(_.Key))
                .Select(_ => _.Value.Wrap(isDeleted: true))
                )
                .ToList());

			return changeset;
		}

		/// <summary>
		/// Updates the cache while classifying, so a later wrapper with the same key is compared
		/// with the earlier one.
		/// </summary>
		private Changeset<TModel> ApplyDiff(IReadOnlyCollection<ModelWrapper<TModel>> wrappedModels)
		{
			var addedModels = new List<TModel>();
			var updatedModels = new List<UpdatedItem<TModel>>();
			var removedModels = new List<TModel>();

			foreach (var wrapper in wrappedModels)
            {
				if (wrapper.IsDeleted)
				{
                    // A deletion for an unknown key is ignored; the removed list gets the cached
                    // instance.
                    if (CachedObjects.ContainsKey(wrapper.Model.GetKey()))
                    {
                        removedModels.Add(CachedObjects[wrapper.Model.GetKey()]);
                        CachedObjects.Remove(wrapper.Model.GetKey());
                    }
                    continue;
                }

				if (CachedObjects.TryGetValue(wrapper.Model.GetKey(), out var currentModel))
                {
                    // A model equal to the cached one produces no change.
                    if (!wrapper.Model.Equals(currentModel))
                    {
                        updatedModels.Add(new UpdatedItem<TModel>(wrapper.Model, currentModel));
                        CachedObjects[wrapper.Model.GetKey()] = wrapper.Model;
                    }
				} else
                {   
                    addedModels.Add(wrapper.Model);
                    CachedObjects.Add(wrapper.Model.GetKey(), wrapper.Model);
                }
			}

            return Changeset<TModel>.Create(addedModels, updatedModels, removedModels);
		}

		///////////////////////////////////////////////////////////////////////////////////////
		///ICommonConfigurationComponentWithLegacyModeSupport implementation

		public long MinSupportedRevision => 5;

		private int Revision => _publicConfiguration.Revision;
		private CommonConfiguration CommonConfig => _commonConfiguration.CommonConfig;

        protected abstract string CategoryName { get; }

		public void OnLegacyConfigurationLoaded(ConfigurationEventArgs<CommonConfiguration> args)
		{
			// Legacy data applies only below revision 5.
			if (Revision < MinSupportedRevision)
            {
				ReplaceCurrentWith(CommonConfig);
			}
		}
		public void OnLegacyConfigurationUpdated(ConfigurationUpdateEventsArgs args)
		{
			if (Revision < MinSupportedRevision)
            {
				// Updates to other categories are ignored.
				if (args.HasCategotyUpdates(CategoryName))
				{
					ReplaceCurrentWith(CommonConfig);
				}
			}
		}

		private void ReplaceCurrentWith(CommonConfiguration commonConfiguration)
        {
			// A null from ExtractModels becomes an empty list, so every cached model is removed;
			// ModuleVersion is left unchanged.
			var legacyConfigurationData = ExtractModels(commonConfiguration)?.Wrap<TModel>(false)
					?? new List<ModelWrapper<TModel>>();

			var changeset = ReplaceCurrentWith(wrappedModels: legacyConfigurationData);

			ApplyChangeset(changeset);
		}

		protected abstract IReadOnlyCollection<TModel> ExtractModels(CommonConfiguration commonConfiguration);

	}
}
