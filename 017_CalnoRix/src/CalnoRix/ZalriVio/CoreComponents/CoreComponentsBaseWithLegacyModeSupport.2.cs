/*
 * Base for components whose data comes either from the legacy public configuration or from the
 * config service, chosen by IsLegacyMode, which is recomputed from the public configuration's
 * revision on every access. In legacy mode, submitting through the config service throws, module
 * data updates are ignored, and legacy load and update events go to InitializeLegacyConfiguration
 * and ApplyLegacyConfiguration. Outside legacy mode the reverse holds. Legacy changes are
 * committed through the adapter's BeginCommitChanges, awaited only in sync mode.
 * GetModuleDataForMigration turns legacy configuration into object data for either mode.
 */
using log4net;
using CalnoRix.ZalriVio.BaseCore;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Configuration.Client.WebSocket.Client;
using CalnoRix.ZalriVio.CoreAdapter.GRpcCommunication;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.Infrastructure;
using CalnoRix.ZalriVio.Configuration.Client.WebSocket;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Base class for existing configuration types
    /// </summary>
    public abstract class CoreComponentsBaseWithLegacyModeSupport<TModel> : CoreComponentsBase<TModel>,
         IConfigurationComponentWithLegacyModeSupport
        where TModel : class, global::ZalriVio.ConfigurationModels.Abstractions.ICoreKeyedModel
    {
        private static readonly ILog Logger = LogManager.GetLogger("CoreComponentsBaseWithLegacyModeSupport");

        protected CoreComponentsBaseWithLegacyModeSupport(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(coreConfigurationClient, jsonSerializer)
        {
            // Null arguments fail here at construction rather than later on the first property
            // access.
            PublicConfigurationInterface = publicConfiguration ?? throw new ArgumentNullException(nameof(publicConfiguration));
            LegacyConfigurationAdapter = legacyConfigurationAdapter ?? throw new ArgumentNullException(nameof(legacyConfigurationAdapter));
        }

        protected IPublicConfiguration PublicConfigurationInterface { get; }

        protected IConfigurationAdapter<PublicConfiguration> LegacyConfigurationAdapter { get; }

        /// <summary>
        /// Read live from the interface on each use, so a replaced PublicConfig is seen at once.
        /// </summary>
        protected PublicConfiguration PublicConfiguration => PublicConfigurationInterface.PublicConfig;

        protected bool PublicConfigurationIsLoaded => PublicConfigurationInterface.IsPublicConfigurationLoaded;

        /// <summary>
        /// Not cached: if the revision changes between two checks, the mode can differ between
        /// them.
        /// </summary>
        protected bool IsLegacyMode => !this.IsSupportedForRevision(PublicConfigurationInterface.Revision);

        protected override Task SubmitChangesViaConfigService(global::ZalriVio.ConfigurationModels.Abstractions.Changeset<TModel> changeset, OperationDescriptor operationDescriptor)
        {
            // Guard so that config-service submission cannot run while the legacy adapter owns the
            // data.
            if (IsLegacyMode)
            {
                throw new InvalidOperationException($"Method {nameof(SubmitChangesViaConfigService)} must not be called in legacy mode");
            }

            return base.SubmitChangesViaConfigService(changeset, operationDescriptor);
        }

        /// <summary>
        /// Submits changes to Config
        /// </summary>
        /// <param name="configObject">Object to submit</param>
        /// <param name="operationDescriptor">descriptor of the commit operation</param>
        protected async Task SubmitChangesViaLegacyConfigurationAdapter(object configObject, 
            OperationDescriptor operationDescriptor)
        {
            // Opposite guard: the legacy adapter path is allowed only in legacy mode.
            if (!IsLegacyMode)
            {
                throw new InvalidOperationException($"{nameof(SubmitChangesViaLegacyConfigurationAdapter)} method must not be called in non-legacy mode");
            }

            var asyncOptions = operationDescriptor.AsyncOptions;

            // In sync mode the call waits for the commit; otherwise it starts the commit with a
            // null state object and returns at once, leaving the callback as the only completion
            // signal.
            if (operationDescriptor.SyncMode)
            {
                await SerializeChangesViaLegacyConfigurationAdapterAsync(configObject, asyncOptions,
                        operationDescriptor.Callback).ConfigureAwait(false);
            }
            else
            {
                LegacyConfigurationAdapter.BeginCommitChanges(configObject, null, asyncOptions, operationDescriptor.Callback);
            }
        }

        #region private irrelevant for new version methods

        private async Task SerializeChangesViaLegacyConfigurationAdapterAsync(object o, AsyncOptions asyncOptions, AsyncCallback callback)
        {
            // The TaskCompletionSource is passed to the adapter as its state object, and this
            // method returns only when AwaitForChangesWithTimeout returns for its task.
            var tcs = new TaskCompletionSource<bool>();
            LegacyConfigurationAdapter.BeginCommitChanges(o, tcs, asyncOptions, callback);
            await AwaitForChangesWithTimeout(tcs.Task).ConfigureAwait(false);
        }

        #endregion

        public override void ApplyModuleData(LocalModuleData moduleUpdate, bool fullModuleDataUpdate)
        {
            // In legacy mode, module updates from the service are dropped because the legacy
            // events drive this component's state.
            if (IsLegacyMode)
            {
                return;
            }

            base.ApplyModuleData(moduleUpdate, fullModuleDataUpdate);
        }

        public IEnumerable<ObjectData> GetModuleDataForMigration(PublicConfiguration publicConfig)
        {
            // Uses the publicConfig argument rather than the PublicConfiguration property and does
            // not check the mode, so migration can read any supplied configuration.
            var models = GetModelsFromLegacyConfiguration(publicConfig);

            return GetObjectsData(models).Select(x => x.ToObjectData());
        }

        public void OnLegacyConfigurationLoaded(ConfigurationEventArgs<PublicConfiguration> e)
        {
            if (!IsLegacyMode)
            {
                return;
            }

            // Load events are acted on only in legacy mode; otherwise the service's module data is
            // authoritative.
            InitializeLegacyConfiguration(e);
        }

        public void OnLegacyConfigurationUpdated(ConfigurationUpdateEventsArgs e)
        {
            if (!IsLegacyMode)
            {
                return;
            }

            // A failure is logged and reported with the model name, then rethrown so the caller
            // still sees the exception; GetController may return null, in which case no report is
            // sent.
            try
            {
                ApplyLegacyConfiguration(e);
            }
            catch (Exception ex)
            {
                Logger.Error("Failed to apply legacy configuration update", ex);
                Stats.StatsController.GetController()?.ReportError("ApplyLegacyConfigurationUpdateFailed", "LegacyConfiguration",
                    "Failed to process update from legacy configuration service",
                    ex, Tuple.Create("ModelName", (object)ModelDescriptor.ModelName));
                throw;
            }
        }
    }
}
