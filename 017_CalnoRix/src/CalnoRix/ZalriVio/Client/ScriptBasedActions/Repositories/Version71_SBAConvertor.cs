/*
 * Upgrades a store that has no recorded app version. Convert stamps the current version, then
 * copies each descriptor's AllowedEntities and AtomicEntity into the long-typed Ex fields. Because
 * the version is stamped, ShouldConvert returns false on that store afterwards.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Repositories;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public class Version71_SBAConvertor : ISBAConvertor
    {
        public Version71_SBAConvertor()
        {
        }

        public void Convert(Dictionary<string, SBADescriptor> scriptCollection, StoreDescriptor store)
        {
            store.AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString();

            foreach (KeyValuePair<string, SBADescriptor> pair in scriptCollection)
            {
                // Descriptors without an execution descriptor are left unchanged.
                if (pair.Value.ExecutionDescriptor != null)
                {
                    pair.Value.ExecutionDescriptor.AllowedEntitiesEx = (long)pair.Value.ExecutionDescriptor.AllowedEntities;
                    pair.Value.ExecutionDescriptor.AtomicEntityEx = (long)pair.Value.ExecutionDescriptor.AtomicEntity;
                }
            }
        }

        public bool ShouldConvert(StoreDescriptor store)
        {
            // A null or empty version both mean that the store still needs converting.
            return (String.IsNullOrEmpty(store.AppVersion));
        }
    }
}
