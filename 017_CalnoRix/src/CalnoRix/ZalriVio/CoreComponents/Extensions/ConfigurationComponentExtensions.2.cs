/*
 * Extension helpers for configuration components: a checked cast to the models-component interface
 * for one model type, wrapping of models with a deletion flag, and two operations. AddOrUpdate
 * rejects a key that does not match the model's own key, and Remove is expressed as a deleted
 * wrapper passed through ValidateAndCreateDelta and ApplyDelta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents.Extensions
{
    public static partial class ConfigurationComponentExtensions
    {
        #region Extensions

        public static IConfigurationModelsComponent<T1> AsCoreModelsComponent<T1>(this IBaseConfigurationComponent basicComponent,
            Version upgradableVersion = null) where T1 : class, ICoreKeyedModel
        {
            // A failed cast throws a plain Exception naming the component's runtime type and the
            // model type.
            if (!(basicComponent is IConfigurationModelsComponent<T1> coreComponent))
            {
                throw new Exception($"{basicComponent.GetType().Name} isn't supporting core configuration model {typeof(T1).Name}");
            }

            return coreComponent;
        }

        public static IReadOnlyCollection<ModelWrapper<T>> Wrap<T>(this IEnumerable<T> models, bool isDeletedModel)
            where T : class, ICoreKeyedModel
        {
            // A null sequence yields null rather than an empty list; callers such as the legacy
            // rebuild replace that null themselves.
            return models?.Select(model => Wrap(model, isDeletedModel)).ToList();
        }

        public static ModelWrapper<T> Wrap<T>(this T model, bool isDeletedModel) where T : ICoreKeyedModel
        {
            return new ModelWrapper<T>(model, isDeletedModel);
        }

        #endregion

        #region Operations

        public static void AddOrUpdate<T>(this IConfigurationModelsComponent<T> component, string key, T value)
            where T : ICoreKeyedModel
        {
            // The comparison ignores case, so key "Foo" with a model keyed "foo" passes.
            if (!key.Equals(value.GetKey(), StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Inconsistent key");
            }

            component.AddOrUpdate(value);
        }

        public static void Remove<T>(this IConfigurationModelsComponent<T> component, string key)
            where T : ICoreKeyedModel
        {
            // The current value for the key is wrapped as deleted, so the resulting delta removes
            // it.
            var models = new ModelWrapper<T>[] {component.GetValue(key).Wrap(isDeletedModel: true)};
            var delta = component.ValidateAndCreateDelta(models);
            component.ApplyDelta(delta);
        }

        #endregion
    }
}
