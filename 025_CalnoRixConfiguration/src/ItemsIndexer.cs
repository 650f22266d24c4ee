/*
 * Indexes configuration elements by the restriction ids they carry and scans one restriction for
 * elements that share a unique key. RestrictionIndex maps each restriction id to a
 * RestrictionMembers set, keyed by element id. Add and Remove keep that map in step with each
 * element's restrictions. ScanForConflicts groups the entries of one restriction by key and passes
 * every key seen at least twice to FillRequest, which turns them into ElementsUniqueConfict
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.Configuration.Communicaton;

namespace CalnoRix.Configuration
{
    /// <summary>
    /// Set of elements under one restriction, keyed by GetElementId(); adding an element whose id
    /// is already present replaces the earlier entry instead of throwing.
    /// </summary>
    class RestrictionMembers: Dictionary<int, ConfigurationElementInfo>
    {
        internal void Add( ConfigurationElementInfo info )
        {
            this[ info.GetElementId() ] = info;
        }

        internal void Remove( ConfigurationElementInfo info )
        {
            this.Remove( info.GetElementId() );
        }
    }

    /// <summary>
    /// Maps a restriction id to the elements that declare it; the map holds only ids that have at
    /// least one member.
    /// </summary>
    class RestrictionIndex
    {
        public void Add( ConfigurationElementInfo info )
        {
            RestrictionMembers members;
            // An element listed under several restrictions is added to each of their member sets.
            foreach ( RestrictionInfo restriction in info.GetRestrictions() )
            {
                if ( !index.TryGetValue( restriction.RestrictionId, out members ) )
                {
                    members = new RestrictionMembers();
                    index[ restriction.RestrictionId ] = members;
                }
                members.Add( info );
            }
        }
        public void Remove( ConfigurationElementInfo info )
        {
            RestrictionMembers members;
            foreach ( RestrictionInfo restriction in info.GetRestrictions() )
            {
                if ( index.TryGetValue( restriction.RestrictionId, out members ) )
                {
                    members.Remove( info );
                    // Dropping emptied sets keeps Contains and GetRestrictions limited to
                    // restrictions that still have members.
                    if ( members.Count == 0 )
                    {
                        index.Remove( restriction.RestrictionId );
                    }
                }
            }
        }

        public bool Contains( string restrictionName )
        {
            return index.ContainsKey( restrictionName );
        }

        /// <summary>
        /// Returns a new list, so callers may change it without touching the index.
        /// </summary>
        public List<string> GetRestrictions()
        {
            List<string> restNames = new List<string>();
            restNames.AddRange( index.Keys );
            return restNames;
        }

        /// <summary>
        /// Returns an empty collection when the restriction is unknown or no key repeats.
        /// </summary>
        public ConfigurationConflictsCollection ScanForConflicts( string restrictionName )
        {
            ConfigurationConflictsCollection concflicts 
                = new ConfigurationConflictsCollection();

            RestrictionMembers members;
            Dictionary<string, List<UniqueElementEntry>> itemsDict
                = new Dictionary<string, List<UniqueElementEntry>>();
            Dictionary<string, RestrictionInfo> restrictions
                = new Dictionary<string, RestrictionInfo>();

            if ( index.TryGetValue( restrictionName, out members ) )
            {
                List<UniqueElementEntry> uniqueEntries, tryGetUniqueEntries;

                foreach ( ConfigurationElementInfo item in members.Values )
                {
                    uniqueEntries = item.GetUniqueEntries( restrictionName );

                    foreach ( UniqueElementEntry entry in uniqueEntries )
                    {
                        // A key is recorded in restrictions only on its second and later
                        // occurrences, so single-use keys never reach FillRequest; e.g. key "a"
                        // from three items creates the list once and records the restriction
                        // twice, and its list ends with 3 entries. The restriction stored is the
                        // one from the latest entry.
                        if ( itemsDict.TryGetValue( entry.Key, out tryGetUniqueEntries ) )
                            restrictions[ entry.Key ] = entry.Restriction; 
                        else
                        {
                            tryGetUniqueEntries = new List<UniqueElementEntry>();
                            itemsDict[ entry.Key ] = tryGetUniqueEntries;
                        }

                        tryGetUniqueEntries.Add( entry );
                    }

                
                }

                foreach ( string key in restrictions.Keys )
                {
                    FillRequest( concflicts, itemsDict[ key ], restrictions[ key ] );
                }
            }

            return concflicts;
        }

        /// <summary>
        /// Adds conflict groups to ret for one key's entries, using the restriction's scope to
        /// decide how they are grouped.
        /// </summary>
        private void FillRequest( ConfigurationConflictsCollection ret, List<UniqueElementEntry> list, RestrictionInfo oRest )
        {
            if ( list.Count < 2 )
                return; // no conflicts

            // In Child scope, entries conflict only when they share a parent path, compared
            // without case; e.g. entries under /a/x and /A/y fall into one group, while /b/z forms
            // its own group of one and is dropped.
            if ( oRest.Scope == RestrictionInfo.RestrictionScope.Child )
            {
                // we need to create sub collections
                Dictionary<string, ElementsUniqueConfict> subCollections = new Dictionary<string, ElementsUniqueConfict>();
                foreach ( UniqueElementEntry entry in list )
                {
                    string parentPath = ConfigurationPath.GetParentPath( entry.Path ).ToLower();
                    ElementsUniqueConfict conflictsEntry;

                    if ( !subCollections.TryGetValue( parentPath, out conflictsEntry ) )
                    { // create an entry
                        conflictsEntry = new ElementsUniqueConfict();
                        conflictsEntry.RestrictionId = oRest.RestrictionId;
                        subCollections[ parentPath ] = conflictsEntry;
                    }

                    conflictsEntry.Add( entry.ElementInfo );
                }

                foreach ( ElementsUniqueConfict conflictsEntry in subCollections.Values )
                {
                    if ( conflictsEntry.Count > 1 ) // check if conflicting
                        ret.Add( conflictsEntry );
                }
            }
            else
            {
                // Any other scope treats every entry with the key as one conflict.
                ElementsUniqueConfict conflictsEntry = new ElementsUniqueConfict();
                conflictsEntry.RestrictionId = oRest.RestrictionId;
                foreach ( UniqueElementEntry entry in list )
                {
                    conflictsEntry.Add( entry.ElementInfo );
                }

                ret.Add( conflictsEntry );
            }
        }

        Dictionary<string, RestrictionMembers> index = new Dictionary<string, RestrictionMembers>();

        internal void Clear()
        {
            index.Clear();
        }
    }
}
