/*
 * Groups map entries by each restriction ID they report through GetRestrictions, with each group a
 * ConfigurationDictionaryUCI keyed by element ID. ConfigurationMap calls add_element and
 * remove_element as entries enter and leave, and groups that become empty are dropped, so
 * GetRestrictions lists only IDs that still have elements. ScanForConflicts gathers every unique
 * key the group's elements produce for one restriction. Keys seen more than once are reported
 * either per parent path or as one conflict, depending on the restriction's scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration
{
    class count_restrictions
    {

        private Dictionary<string, ConfigurationDictionaryUCI> _map_restrictions = new Dictionary<string, ConfigurationDictionaryUCI>();

        public count_restrictions()
        {
        }

        /// <summary>
        /// An element without restrictions adds nothing; the same element under the same
        /// restriction is stored only once.
        /// </summary>
        public void add_element(ConfigurationElementInfo noi)
        {
            foreach (RestrictionInfo ri in noi.GetRestrictions())
            {
                ConfigurationDictionaryUCI old_restriction_elements;
                if (!this._map_restrictions.TryGetValue(ri.RestrictionId, out old_restriction_elements))
                {
                    old_restriction_elements = new ConfigurationDictionaryUCI();
                    this._map_restrictions[ri.RestrictionId] = old_restriction_elements;
                }
                old_restriction_elements.add(noi);
            }
        }

        public void remove_element(ConfigurationElementInfo noi)
        {
            // Removal follows the restrictions noi reports now, which should match those it
            // reported when added.
            foreach (RestrictionInfo ri in noi.GetRestrictions())
            {
                ConfigurationDictionaryUCI old_restriction_elements;
                if (this._map_restrictions.TryGetValue(ri.RestrictionId, out old_restriction_elements))
                {
                    old_restriction_elements.remove(noi);

                    // Dropping empty groups keeps GetRestrictions limited to restrictions that
                    // still have members.
                    if (old_restriction_elements.Count == 0)
                    {
                        this._map_restrictions.Remove(ri.RestrictionId);
                    }
                }
            }
        }

        public bool contains_restriction(string id)
        {
            return this._map_restrictions.ContainsKey(id);
        }

        /// <summary>
        /// Returns a copy, so callers may add or remove elements while iterating it.
        /// </summary>
        public List<string> GetRestrictions()
        {
            List<string> ret = new List<string>();
            ret.AddRange(this._map_restrictions.Keys);
            return ret;
        }

        /// <summary>
        /// Maps each unique key to its entries and marks a key as conflicted when it appears a
        /// second time. For example, keys "x", "y" and "x" give x with two entries and y with one,
        /// so only x is resolved. An unknown resId returns an empty collection.
        /// </summary>
        public ConfigurationConflictsCollection ScanForConflicts(string resId)
        {
            ConfigurationConflictsCollection ret = new ConfigurationConflictsCollection();

            ConfigurationDictionaryUCI restriction_elements;

            Dictionary<string, List<UniqueElementEntry>> map_inner_ukeys = new Dictionary<string, List<UniqueElementEntry>>();
            Dictionary<string, RestrictionInfo> map_conflicted_restrictions = new Dictionary<string, RestrictionInfo>();
            if (this._map_restrictions.TryGetValue(resId, out restriction_elements))
            {
                foreach (ConfigurationElementInfo info in restriction_elements.Values)
                {
                    foreach (UniqueElementEntry uee in info.GetUniqueKeys(resId))
                    {
                        List<UniqueElementEntry> keys;
                        if (map_inner_ukeys.TryGetValue(uee.Key, out keys))
                        {
                            // The RestrictionInfo kept is the one from the latest duplicate entry.
                            map_conflicted_restrictions[uee.Key] = uee.Restriction;
                        }
                        else
                        {
                            keys = new List<UniqueElementEntry>();
                            map_inner_ukeys[uee.Key] = keys;
                        }
                        keys.Add(uee);
                    }
                }
                foreach (string key in map_conflicted_restrictions.Keys)
                {
                    this.resolved_conflict_per_restriction(ret, map_inner_ukeys[key], map_conflicted_restrictions[key]);
                }
            }

            return ret;
        }

        private void resolved_conflict_per_restriction(ConfigurationConflictsCollection ret, List<UniqueElementEntry> uq_element_entries, RestrictionInfo ri)
        {
            // Fewer than two entries cannot clash.
            if (uq_element_entries.Count < 2)
                return;
            // For a scope whose numeric value is 0, entries are grouped by parent path, so entries
            // whose parents are A, A and B give one conflict of two entries.
            if ((int)ri.Scope == 0)
            {
                Dictionary<string, ElementsUniqueConfict> conflictItems = new Dictionary<string, ElementsUniqueConfict>();
                foreach (UniqueElementEntry uee in uq_element_entries)
                {
                    string scope_path = ConfigurationPath.GetParentPath(uee.Path).ToLower();
                    ElementsUniqueConfict conflict;
                    if (!conflictItems.TryGetValue(scope_path, out conflict))
                    {
                        conflict = new ElementsUniqueConfict();
                        conflict.RestrictionId = ri.RestrictionId;
                        conflictItems[scope_path] = conflict;
                    }
                    conflict.Add(uee.ElementInfo);
                }
                foreach (ElementsUniqueConfict ci in conflictItems.Values)
                {
                    ElementsUniqueConfict conflict = ci;
                    if (conflict.Count > 1)
                    {
                        ret.Add(conflict);
                    }
                }
            }
            else
            {
                // For any other scope, every entry that shares the key forms a single conflict.
                ElementsUniqueConfict uniqueConflict = new ElementsUniqueConfict();
                uniqueConflict.RestrictionId = ri.RestrictionId;
                foreach (UniqueElementEntry uee in uq_element_entries)
                {
                    uniqueConflict.Add(uee.ElementInfo);
                }
                ret.Add(uniqueConflict);
            }
        }

        public void clear()
        {
            this._map_restrictions.Clear();
        }
    }
}
