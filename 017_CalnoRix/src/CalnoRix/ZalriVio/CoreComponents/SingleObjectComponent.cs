namespace CalnoRix.ZalriVio.CoreComponents
{
    using global::ZalriVio.ConfigurationModels.Abstractions;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Castle.Core.Internal;

    /// <summary>
    /// Base class for the components that support a single instance of the model
    /// </summary>
    /// <typeparam name="TModel">Specific model type</typeparam>
    public abstract class SingleObjectComponent<TModel> : CoreComponentsBaseWithLegacyModeSupport<TModel>, ISingleObjectComponent<TModel> where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <inheritdoc />
        public TModel Object { get; protected set; }

        /// <inheritdoc />
        public event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;

        /// <summary>
        /// Protected base contstuctor. It is being used by the derived classes.
        /// </summary>
        /// <param name="publicConfiguration">PublicConfiguration instance</param>
        /// <param name="legacyConfigurationAdapter">Legacy configuration service client</param>
        /// <param name="coreConfigurationClient">Core configuration service client</param>
        /// <param name="jsonSerializer">Generic (for the framework ConfigurationApplicationClientBase) object responsible for serialization and deserialization from and to JSON</param>
        protected SingleObjectComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        { }

        /// <inheritdoc />
        protected override IEnumerable<TModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // A null model yields an empty sequence rather than a one-element sequence holding
            // null, so the legacy path never hands UpdateObject a null entry.
            var model = GetCoreObjectFromLegacyConfiguration(publicConfig);
            return model != null ? new[] { model } : Enumerable.Empty<TModel>();
        }

        /// <inheritdoc />
        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // Reads the component's own PublicConfiguration property; the event arguments are not
            // used to build the model.
            var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
            UpdateObject(models);
        }

        /// <inheritdoc />
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Rebuilds only when an update touches one of this component's categories; with an
            // empty category list this branch never runs.
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates))
            {
                var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
                UpdateObject(models);
            }
        }

        /// <inheritdoc />
        protected virtual async Task SubmitLegacyChanges(TModel obj, OperationDescriptor operationDescriptor)
        {
            // The legacy object must be filled first, because the object fetched next is read from
            // that same PublicConfiguration.
            FillLegacyConfigurationFromCoreObject(obj);
            var coreConfigObject = GetLegacyConfigurationObject(PublicConfiguration);
            await SubmitChangesViaLegacyConfigurationAdapter(coreConfigObject, operationDescriptor).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public Task SubmitChanges(TModel obj, AsyncCallback callback = null, bool syncMode = false)
        {
            // Public submissions are always foreground operations, so they use
            // AsyncOptions.Configuration rather than fire-and-forget.
            return SubmitChanges(obj, OperationDescriptor.ForForegroundOperation(syncMode, callback));
        }

        /// <summary>
        /// Method to submit object changes to the Configuration service
        /// </summary>
        /// <param name="obj">Configuration object from the view</param>
        /// <param name="operationDescriptor">Operation descriptor</param>
        /// <returns>Task to await for the submit completition</returns>
        protected Task SubmitChanges(TModel obj, OperationDescriptor operationDescriptor)
        {
            // Validation runs before the mode check, so it applies to both the core and the legacy
            // path.
            ValidateBeforeSubmitChanges(obj);

            if (!IsLegacyMode)
            {
                // The changeset pairs the edited object with the current Object, which may be null
                // when nothing has been received yet.
                var changesetToSubmit = Changeset<TModel>.CreateUpdated(obj, Object);
                return SubmitChangesViaConfigService(changesetToSubmit, operationDescriptor);

            }

            // In legacy mode no changeset is built; the whole legacy configuration object is
            // submitted instead.
            return SubmitLegacyChanges(obj, operationDescriptor);
        }

        /// <summary>
        /// Validates object before submitting it to the Core configuration service.
        /// </summary>
        /// <param name="obj">Configuration object from the view</param>
        protected virtual void ValidateBeforeSubmitChanges(TModel obj)
        {
        }

        /// <inheritdoc />
        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            //Create empty object so the view can edit and create new instance
            Object = GetDefaultCoreObject();
        }

        /// <inheritdoc />
        protected override void DeactivateComponent()
        {
            //Drop our in-memory instance
            Object = null;
        }

        /// <inheritdoc />
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<TModel>> updatedObjects)
        {
            // Only the models are kept; the wrappers are dropped before the single-object rule is
            // applied.
            UpdateObject(updatedObjects.Select(c => c.Model));
        }

        /// <inheritdoc />
        protected override IEnumerable<TModel> GetCurrentStateModels()
        {
            // Gives an empty sequence while Object is null, for example after deactivation.
            return Object != null ? new[] { Object } : Enumerable.Empty<TModel>();
        }

        /// <summary>
        /// Updates <see cref="Object"/> field, and raises <see cref="ObjectUpdated"/> event.
        /// </summary>
        /// <param name="objects">Received enumeration of objects</param>
        protected virtual void UpdateObject(IEnumerable<TModel> objects)
        {
            // An empty or null update leaves Object unchanged and raises no event, so an empty
            // update never clears the current value.
            if (objects.IsNullOrEmpty()) return;

            var oldValue = Object;
            // Single() throws when more than one model arrives, which enforces the one-instance
            // rule for this component; the null branch cannot be reached after the check above.
            var newValue = objects != null ? objects.Single() : null;
            Object = newValue;

            // Subscribers receive both values, so they can compare the previous and the new object
            // themselves.
            ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<TModel>(oldValue, newValue));
        }

        /// <summary>
        /// Create default model
        /// </summary>
        /// <returns>Default model instance</returns>
        protected abstract TModel GetDefaultCoreObject();

        /// <summary>
        /// Builds the model from the legacy configuration
        /// </summary>
        /// <param name="publicConfig">Legacy configuration</param>
        /// <returns>Model instance or null</returns>
        protected abstract TModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig);

        /// <summary>
        /// Writes the model into the legacy configuration
        /// </summary>
        /// <param name="obj">Model instance</param>
        protected abstract void FillLegacyConfigurationFromCoreObject(TModel obj);

        /// <summary>
        /// Gets the legacy configuration object to submit
        /// </summary>
        /// <param name="publicConfig">Legacy configuration</param>
        /// <returns>Legacy configuration object</returns>
        protected abstract object GetLegacyConfigurationObject(PublicConfiguration publicConfig);

        /// <summary>
        /// Gets the legacy configuration categories handled by the component
        /// </summary>
        /// <returns>Category names</returns>
        protected abstract IEnumerable<string> GetLegacyConfigurationCategories();
    }
}
