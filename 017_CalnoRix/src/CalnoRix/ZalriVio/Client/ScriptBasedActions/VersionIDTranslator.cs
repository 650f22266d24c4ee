/*
 * Turns a script-based-action id into a version value for auditing. The id is looked up first
 * among the known SBAs and then in the cloud repository. If neither has it, the version comes from
 * the descriptor of the audited instance.
 */
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions
{
    using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
    using CalnoRix.Core.Auditing;
    using CalnoRix.ZalriVio.Store;
    using System;

    public class VersionIDTranslator : AuditValTranslator
    {
        private readonly ZalriVioStore store;

        public VersionIDTranslator(ZalriVioStore cuStore) : base(null)
        {
            store = cuStore;
        }

        public override object GetVal(object val, object instance)
        {
            var sbaRule = instance as SBAConfigurationItem;
            var id = val?.ToString();
            if (id != null)
            {
                if (store.SBACollection.TryGetValue(id , out SBA retVal))
                {
                    return retVal.LatestVersion.SBADescriptor.Version;
                } 
                else if (store.CloudRepository.Contains(id))
                {
                    return store.CloudRepository[id].Version;
                }
            }

            // With no SBAConfigurationItem instance, an unknown or null id yields an empty string;
            // if the instance's descriptor is null, the result is null.
            if (sbaRule == null)
            {
                return string.Empty;
            }

            return sbaRule.SBADescriptor?.Version;
        }

        public override object GetVal(object val)
        {
            return GetVal(val, null);
        }
    }
}
