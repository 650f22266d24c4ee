using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{

    /// <summary>
    /// Encapsulate MetaData
    /// </summary>
    class RestrictionMetaData
    {

        /// <summary>
        /// Map from unigue restriction to set of elements holding it
        /// </summary>
        private Dictionary<string, SWI> restrictions =new Dictionary<string,SWI>();

        #region CTORS
        public RestrictionMetaData()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Add  element  to  data structure
        /// </summary>
        /// <param name="element"></param>
        public void Add(ConfigurationElementInfo element)
        {
            // An element carrying several restrictions is passed to G once for each of their ids.
            foreach (RestrictionInfo restriction in element.AI())
            {
                SWI elements;
                if (!restrictions.TryGetValue(restriction.RestrictionId, out elements))
                {
                    elements = new SWI();
                    restrictions[restriction.RestrictionId] = elements;
                }
                elements.G(element);
            }
        }
        /// <summary>
        /// Remove  element to  data structure
        /// </summary>
        /// <param name="element"></param>
        public void Remove(ConfigurationElementInfo element)
        {
            // Ids with no SWI are skipped. Removing an id once its Count reaches zero keeps
            // Contains and GetRestrictions limited to ids still held by some element.
            foreach (RestrictionInfo restriction in element.AI())
            {
                SWI elements;
                if (restrictions.TryGetValue(restriction.RestrictionId, out elements))
                {
                    elements.I(element);
                    if (elements.Count == 0)
                    {
                        restrictions.Remove(restriction.RestrictionId);
                    }
                }
            }
        }
        /// <summary>
        /// Checks if restriction is available in map
        /// </summary>
        /// <param name="restrictionId"></param>
        /// <returns></returns>
        public bool Contains(string restrictionId)
        {
            return restrictions.ContainsKey(restrictionId);
        }
        /// <summary>
        /// Gets the list of restrictions
        /// </summary>
        /// <returns></returns>
        public List<string> GetRestrictions()
        {
            // Returns a new list, so changes to it do not alter the map.
            List<string> result = new List<string>();
            result.AddRange(restrictions.Keys);
            return result;
        }
        /// <summary>
        /// Validates data and builds conflict report
        /// </summary>
        /// <returns></returns>
        public CalnoRix.Configuration.Communicaton.ConfigurationConflictsCollection Validate(string restrictionId) //O(n) where no of elements with restriction
        {
            ConfigurationConflictsCollection conflicts = new ConfigurationConflictsCollection();
            SWI elements;
            #region Map a restriction to entries with a value
            // entriesByKey groups every entry for this id by Key, and duplicates keeps keys seen
            // more than once, with the restriction of the latest such entry. Example: keys a, b, a
            // give a with two entries and b with one, so only a is checked. An unknown id returns
            // an empty collection.
            Dictionary<string, List<UniqueElementEntry>> entriesByKey = new Dictionary<string, List<UniqueElementEntry>>();
            Dictionary<string, RestrictionInfo> duplicates = new Dictionary<string, RestrictionInfo>();
            if (restrictions.TryGetValue(restrictionId, out elements))
            {
                foreach (ConfigurationElementInfo elementInfo in elements.Values)
                {
                    foreach (UniqueElementEntry entry in elementInfo.SI(restrictionId))
                    {
                        List<UniqueElementEntry> entries;
                        if (entriesByKey.TryGetValue(entry.Key, out entries))
                        {
                            duplicates[entry.Key] = entry.Restriction;
                        }
                        else
                        {
                            entries = new List<UniqueElementEntry>();
                            entriesByKey[entry.Key] = entries;
                        }
                        entries.Add(entry);
                    }
                }
                foreach (string key in duplicates.Keys)
                {
                    AddConflicts(conflicts, entriesByKey[key], duplicates[key]);
                }
            }
            #endregion
            return conflicts;
        }

        private void AddConflicts(ConfigurationConflictsCollection conflicts, List<UniqueElementEntry> entries, RestrictionInfo restriction)
        {
            // With SameParent scope, entries are grouped by the lower-cased result of
            // ConfigurationPath.GetParentPath, so paths differing only in case share a group, and
            // only groups with more than one element become conflicts. Any other scope reports all
            // entries as a single conflict.
            if (entries.Count < 2)
                return;
            if (restriction.Scope == ElementUniquenessScope.SameParent)
            {
                Dictionary<string, ElementsUniqueConfict> byParent = new Dictionary<string, ElementsUniqueConfict>();
                foreach (UniqueElementEntry entry in entries)
                {
                    string parentPath = ConfigurationPath.GetParentPath(entry.Path).ToLower();
                    ElementsUniqueConfict conflict;
                    if (!byParent.TryGetValue(parentPath, out conflict))
                    {
                        conflict = new ElementsUniqueConfict();
                        conflict.RestrictionId = restriction.RestrictionId;
                        byParent[parentPath] = conflict;
                    }
                    conflict.Add(entry.ElementInfo);
                }
                foreach (var conflict in byParent.Values)
                {
                    if (conflict.Count > 1)
                    {
                        conflicts.Add(conflict);
                    }
                }
            }
            else
            {
                ElementsUniqueConfict conflict = new ElementsUniqueConfict();
                conflict.RestrictionId = restriction.RestrictionId;
                foreach (UniqueElementEntry entry in entries)
                {
                    conflict.Add(entry.ElementInfo);
                }
                conflicts.Add(conflict);
            }
        }

       
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Clears the restriction map
        /// </summary>
        internal void Reset()
        {
            restrictions.Clear();
        }
        #endregion Private Methods
    }
}
