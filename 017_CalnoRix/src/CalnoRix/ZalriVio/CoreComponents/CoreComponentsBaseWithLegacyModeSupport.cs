/*
 * Provides a base for configuration components that run either against the core configuration
 * service or, when the loaded public configuration's revision is not supported, against a legacy
 * configuration adapter. IsLegacyMode decides every path. Core submission throws in legacy mode,
 * and legacy submission throws outside it. Module data updates are ignored in legacy mode, while
 * legacy load and update events are acted on only in legacy mode. Derived classes supply how
 * models are read from legacy configuration and how legacy loads and updates are applied.
 * Migration export works in either mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Configuration.Contracts;
using ZalriVio.Configuration.Contracts.Results;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.Stats;
using Exception = System.Exception;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Base implementation of <see cref="IConfigurationComponentWithLegacyModeSupport"/>
    /// </summary>
    /// <typeparam name="TModel">Type of model</typeparam>
    public abstract class CoreComponentsBaseWithLegacyModeSupport<TModel> : CoreComponentsBase<TModel>, IConfigurationComponentWithLegacyModeSupport where TModel : class, ICoreKeyedModel
    {
        /// <summary>
        /// Source of the current legacy configuration and of the revision that decides
        /// IsLegacyMode.
        /// </summary>
        private readonly IPublicConfiguration _publicConfigurationInterface;
        /// <summary>
        /// Commits changes in legacy mode through a Begin-with-callback pattern.
        /// </summary>
        private readonly IConfigurationAdapter<Client.PublicConfiguration> _legacyConfigurationAdapter;

        protected CoreComponentsBaseWithLegacyModeSupport(IPublicConfiguration publicConfiguration,
                                                          IConfigurationAdapter<Client.PublicConfiguration> legacyConfigurationAdapter,
                                                          IWriteCoreConfigurationClient coreConfigurationClient,
                                                          IJsonSerializer jsonSerializer)
            : base(coreConfigurationClient, jsonSerializer)
        {
            _publicConfigurationInterface = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
            _legacyConfigurationAdapter = legacyConfigurationAdapter ?? throw new ArgumentNullException(nameof(legacyConfigurationAdapter));
        }

        /// <summary>
        /// Minimal revision where component is supported
        /// </summary>
        public abstract long MinSupportedRevision { get; }

        /// <summary>
        /// Returns collection of <see cref="TModel"/> from legacy configuration 
        /// </summary>
        /// <param name="publicConfig">Legacy <see cref="Client.PublicConfiguration"/> configuration</param>
        /// <returns>Requested collection</returns>
        protected abstract IEnumerable<TModel> GetModelsFromLegacyConfiguration(Client.PublicConfiguration publicConfig);
        /// <summary>
        /// Initializes legacy configuration data with downloaded from file or received from WebSocket
        /// </summary>
        protected abstract void InitializeLegacyConfiguration(ConfigurationEventArgs<Client.PublicConfiguration> e);
        /// <summary>
        /// Applies legacy configuration update
        /// </summary>
        protected abstract void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e);

        protected IPublicConfiguration PublicConfigurationInterface => _publicConfigurationInterface;
        protected IConfigurationAdapter<Client.PublicConfiguration> LegacyConfigurationAdapter => _legacyConfigurationAdapter;
        protected Client.PublicConfiguration PublicConfiguration => PublicConfigurationInterface.PublicConfig;
        protected bool PublicConfigurationIsLoaded => PublicConfigurationInterface.IsPublicConfigurationLoaded;
        /// <summary>
        /// Evaluated on every access rather than cached, so the mode follows whatever revision the
        /// public configuration reports at that moment.
        /// </summary>
        protected bool IsLegacyMode => !this.IsSupportedForRevision(PublicConfigurationInterface.Revision);
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger("CoreComponentsBaseWithLegacyModeSupport");

        protected override Task SubmitChangesViaConfigService(Changeset<TModel> changeset, OperationDescriptor operationDescriptor)
        {
            // Core-service submission is valid only once the loaded revision supports this
            // component.
            if (IsLegacyMode)
            {
                throw new InvalidOperationException($"Method {nameof(SubmitChangesViaConfigService)} must not be called in legacy mode");
            }

            return base.SubmitChangesViaConfigService(changeset, operationDescriptor);
        }

        protected async Task SubmitChangesViaLegacyConfigurationAdapter(object configObject, OperationDescriptor operationDescriptor)
        {
            if (!IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(SubmitChangesViaLegacyConfigurationAdapter)} method must not be called in non-legacy mode");
            }

            var asyncOptions = operationDescriptor.AsyncOptions;
            // In sync mode the call waits for the commit to finish. Otherwise BeginCommitChanges
            // starts with a null state and the method returns at once, so completion is seen only
            // through the callback.
            if (operationDescriptor.SyncMode)
            {
                await BeginCommitChangesThenEndCommitChangesWithExceptionOnTimeout(configObject, asyncOptions, operationDescriptor.Callback).ConfigureAwait(false);
                return;
            }

            // Async mode
            var ar = LegacyConfigurationAdapter.BeginCommitChanges(configObject, null, asyncOptions, operationDescriptor.Callback);
        }

        /// <summary>
        /// The TaskCompletionSource is passed to BeginCommitChanges as its state object, and
        /// AwaitForChangesWithTimeout waits on its task.
        /// </summary>
        private async Task BeginCommitChangesThenEndCommitChangesWithExceptionOnTimeout(object configObjectChange, AsyncOptions asyncOptions, AsyncCallback callback)
        {
            var tcs = new TaskCompletionSource<bool>();
            LegacyConfigurationAdapter.BeginCommitChanges(configObjectChange, tcs, asyncOptions, callback);
            await AwaitForChangesWithTimeout(tcs.Task).ConfigureAwait(false);
        }

        public override void ApplyModuleData(LocalModuleData moduleUpdate, bool fullModuleDataUpdate)
        {
            // In legacy mode, module data from the core service is dropped; legacy data arrives
            // through OnLegacyConfigurationLoaded and OnLegacyConfigurationUpdated instead.
            if (IsLegacyMode)
            {
                return;
            }

            base.ApplyModuleData(moduleUpdate, fullModuleDataUpdate);
        }

        /// <summary>
        /// Works in either mode. It reads models from the given legacy configuration, turns them
        /// into object data and converts each item with ToObjectData. The final Select is lazy, so
        /// that conversion runs only when the result is enumerated.
        /// </summary>
        public IEnumerable<ObjectData> GetModuleDataForMigration(Client.PublicConfiguration publicConfig)
        {
            var models = GetModelsFromLegacyConfiguration(publicConfig);
            var data = GetObjectsData(models);

            return data.Select(d => d.ToObjectData());
        }

        public void OnLegacyConfigurationLoaded(ConfigurationEventArgs<Client.PublicConfiguration> e)
        {
            // Outside legacy mode the loaded event is ignored.
            if (IsLegacyMode)
            {
                InitializeLegacyConfiguration(e);
            }
        }

        public void OnLegacyConfigurationUpdated(ConfigurationUpdateEventsArgs e)
        {
            if (IsLegacyMode)
            {
                try
                {
                    ApplyLegacyConfiguration(e);
                }
                catch (Exception ex)
                {
                    _logger.Error($"Failed to apply legacy configuration update", ex);
                    // If GetController returns null, the report is skipped, but the rethrow below
                    // still happens.
                    var statsController = StatsController.GetController();
                    statsController?.ReportError("ApplyLegacyConfigurationUpdateFailed",
                                                 "LegacyConfiguration",
                                                 $"Failed to process update from legacy configuration service",
                                                 ex, new Tuple<string, object>("ModelName", ModelDescriptor.ModelName));
                    // A bare throw keeps the original exception and stack trace, so the caller
                    // still sees the failure after it has been logged.
                    throw;
                }
            }
        }
    }
}
