/*
 * Checks whether a store needs converting, then converts its scripts into the given string-keyed
 * dictionary.
 */
using CalnoRix.ZalriVio.Store.Domain;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public interface ISBAConvertor
    {
        bool ShouldConvert(StoreDescriptor store);
        void Convert(Dictionary<string, SBADescriptor> scriptCollection, StoreDescriptor store);
    }
}
