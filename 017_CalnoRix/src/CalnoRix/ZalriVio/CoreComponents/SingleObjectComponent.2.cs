/*
 * Keeps one model object for a configuration component, reached through Object and announced
 * through ObjectUpdated. Whether it is read from legacy configuration or pushed by the config
 * service, the data ends in UpdateObject, which replaces Object and raises the event.
 * SubmitChanges runs the validation hook, then writes either through the legacy adapter or as a
 * changeset against the current Object. Activation sets Object to the subclass default and
 * deactivation clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Castle.Core.Internal;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Component responsible for managing the configuration of a single model object
    /// </summary>
    public abstract class SingleObjectComponent<TModel> : CoreComponentsBaseWithLegacyModeSupport<TModel>
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        /// <summary>
        /// Starts as whatever GetDefaultCoreObject returns on activation, which may be null, and is
        /// set back to null on deactivation.
        /// </summary>
        public TModel Object { get; protected set; }

        public event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;


        protected SingleObjectComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(
            publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        /// <summary>
        /// A null object becomes an empty sequence, so UpdateObject returns early and leaves Object
        /// as it was.
        /// </summary>
        protected override IEnumerable<TModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var obj = GetCoreObjectFromLegacyConfiguration(publicConfig);
            return obj != null ? new[] {obj} : Enumerable.Empty<TModel>();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
            UpdateObject(models);
        }

        /// <summary>
        /// The object is reloaded only when at least one of the component's legacy categories
        /// reports an update; an empty category list never reloads.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates))
            {
                var models = GetModelsFromLegacyConfiguration(PublicConfiguration);
                UpdateObject(models);
            }
        }

        /// <summary>
        /// Implementation for legacy configuration mode
        /// Sets the new object
        /// </summary>
        protected virtual async Task SubmitLegacyChanges(TModel obj, OperationDescriptor operationDescriptor)
        {
            // The legacy configuration is filled from obj first so that the legacy object read on
            // the next line already carries the new values.
            FillLegacyConfigurationFromCoreObject(obj);

            var legacyConfigurationObject = GetLegacyConfigurationObject(PublicConfiguration);
            await SubmitChangesViaLegacyConfigurationAdapter(legacyConfigurationObject, operationDescriptor)
                .ConfigureAwait(false);
        }
        
        /// <summary>
        /// Sebmit changes of the component object
        /// </summary>
        /// <param name="syncMode">Run the submit changes in UI thread</param>
        public Task SubmitChanges(TModel obj, AsyncCallback callback = null, bool syncMode = false)
        {
            return SubmitChanges(obj, OperationDescriptor.ForForegroundOperation(syncMode, callback));
        }
        
        /// <summary>
        /// Submits the component object changes
        /// </summary>
        protected Task SubmitChanges(TModel obj, OperationDescriptor operationDescriptor)
        {
            // The hook runs before either write path, so an exception thrown here stops the
            // submit.
            ValidateBeforeSubmitChanges(obj);

            // In config service mode the changeset is built from obj and the current Object, which
            // may be null before the first update.
            if (IsLegacyMode)
            {
                // Legacy configuration adapter mode
                return SubmitLegacyChanges(obj, operationDescriptor);
            }

            // Config Service Mode
            var changeset = Changeset<TModel>.CreateUpdated(obj, Object);
            return SubmitChangesViaConfigService(changeset, operationDescriptor);
        }

        protected virtual void ValidateBeforeSubmitChanges(TModel obj)
        {
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // The default may be null, in which case GetCurrentStateModels returns an empty
            // sequence.
            Object = GetDefaultCoreObject();
        }

        protected override void DeactivateComponent()
        {
            Object = default(TModel);
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<TModel>> updatedObjects)
        {
            UpdateObject(updatedObjects.Select(w => w.Model));
        }

        /// <summary>
        /// Returns the current state model
        /// </summary>
        protected override IEnumerable<TModel> GetCurrentStateModels()
        {
            // Yields zero or one model, matching the single object this component holds.
            return Object != null ? new[] {Object} : Enumerable.Empty<TModel>();
        }
        
        protected virtual void UpdateObject(IEnumerable<TModel> objects)
        {
            // Castle's IsNullOrEmpty is true for both null and an empty sequence, so neither
            // changes Object nor raises ObjectUpdated.
            if (objects.IsNullOrEmpty())
            {
                return;
            }

            var oldObject = Object;
            // Single throws if more than one model is passed; the event is raised with the old and
            // new objects even when they are equal, since no comparison is made.
            var newObject = objects.Single();
            Object = newObject;
            ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<TModel>(oldObject, newObject));
        }
    }
}
