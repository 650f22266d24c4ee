/*
 * Carries one module's name, icon type and configuration version together with the changeset of
 * keyed models to apply to it.
 */
using CalnoRix.ZalriVio.Config.Interfaces;
using ZalriVio.ConfigurationModels.Abstractions;

namespace CalnoRix.ZalriVio.CoreAdapter.Data
{
    public class ApplyChangesData<TModel> where TModel : class, ICoreKeyedModel
    {
        public string ModuleName { get; set; }

        public ConfigurationItemIconType ModuleIconType { get; set; }

        public int ConfigurationVersion { get; set; }

        public Changeset<TModel> Changeset { get; set; }
    }
}
