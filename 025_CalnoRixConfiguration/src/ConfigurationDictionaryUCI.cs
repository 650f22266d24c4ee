/*
 * Keeps the elements that share one restriction, keyed by element ID, so that each ID is held only
 * once.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;
using System.Xml.Schema;

namespace CalnoRix.Configuration
{
    class ConfigurationDictionaryUCI : Dictionary<String, ConfigurationElementInfo>
    {
        internal void add(ConfigurationElementInfo noi)
        {
            // Assigning through the indexer replaces an entry that has the same ID instead of
            // throwing.
            base[noi.ElementID] = noi;
        }
        internal void remove(ConfigurationElementInfo noi)
        {
            base.Remove(noi.ElementID);
        }
    }
}
