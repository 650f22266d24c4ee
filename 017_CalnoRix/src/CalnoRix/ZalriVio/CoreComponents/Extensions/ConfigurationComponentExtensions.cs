/*
 * Extension helpers for configuration components: a revision gate for components that declare
 * legacy-mode support, wrapping of single models or whole collections in ModelWrapper with a
 * deleted flag, and key lookup over keyed models.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents.Extensions
{
    public static partial class ConfigurationComponentExtensions
    {
        /// <summary>
        /// Components without legacy-mode support pass for every revision; the others pass only
        /// from their MinSupportedRevision on, so with a minimum of 5, revision 4 gives false and
        /// revision 5 gives true.
        /// </summary>
        public static bool IsSupportedForRevision(this IBaseConfigurationComponent component, long revision)
        {
            return !(component is IBaseConfigurationComponentWithLegacyModeSupport componentWithLegacy)
                   || revision >= componentWithLegacy.MinSupportedRevision;
        }

        public static ModelWrapper<TModel> Wrap<TModel>(this TModel model, bool isDeleted = false) where TModel : class
        {
            return new ModelWrapper<TModel>(model, isDeleted);
        }

        /// <summary>
        /// Returns the first model whose GetKey() equals the key, ignoring case, so "Abc" finds
        /// "ABC"; with no match, result is left at its default and the method returns false.
        /// </summary>
        public static bool TryGetValue<TConfigurationComponentModel>(this IReadOnlyCollection<TConfigurationComponentModel> objects, string key, out TConfigurationComponentModel result) where TConfigurationComponentModel : ICoreKeyedModel
        {
            result = objects.FirstOrDefault(obj => obj.GetKey().Equals(key, System.StringComparison.OrdinalIgnoreCase));
            return result != null;
        }

        /// <summary>
        /// Builds a List eagerly, and every wrapper gets the same deleted flag.
        /// </summary>
        public static IReadOnlyCollection<ModelWrapper<TModel>> Wrap<TModel>(this IReadOnlyCollection<TModel> models, bool deleted) where TModel : class, ICoreKeyedModel
        {
            return models.Select(x => x.Wrap(deleted)).ToList();
        }
    }
}
