using System;
using System.Collections.Generic;
using System.Linq;
using ObviNex.API.Settings;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API;
using ObviNex.API.MonitorData;
using ObviNex.API.Model;
using ObviNex.API.Session;

namespace Monitoring {
    /// <summary>
    /// Encapsulates the logic for checking whether an entity should be included
    /// based on a filter subject and a HashSet of allowed scope IDs.
    /// </summary>
    internal class BreakdownScopeFilter
    {
        /// <summary>
        /// Return instance that takes everything
        /// </summary>
        public static BreakdownScopeFilter TakeAll
        {
            get { return takeAll; }
        }

        /// <summary>
        /// Whether this filter will TakeAll
        /// </summary>
        public bool TakesAll
        {
            get
            {
                return takesAll;
            }
        }
        
        /// <summary>
        /// Whether this filter takes nothing
        /// </summary>
        public bool TakesNothing
        {
            get
            {
                // A filter with no scope ids that also excludes entities without a scope rejects
                // everything.
                return !TakesAll && ScopeIds.Count == 0 && !ContainsNullScopeId;
            }
        }

        /// <summary>
        /// FilterSubject
        /// </summary>
        public BreakdownFilterSubject FilterSubject
        {
            get
            {
                return filterSubject;
            }
        }

        public HashSet<string> ScopeIds
        {
            get
            {
                return scopeIds;
            }
        }

        public bool ContainsNullScopeId
        {
            get
            {
                return containsNullScopeId;
            }
        }

        /// <summary>
        /// Only used for the shared TakeAll instance; scopeIds stays null here, which is fine
        /// because TakesAll is checked before ScopeIds is read.
        /// </summary>
        private BreakdownScopeFilter()
        {
            takesAll = true;
        }

        /// <summary>
        /// Constructs a filter to filter entities based on the specified rules.
        /// </summary>
        /// <param name="filterSubject">The subject of the filter (e.g., which entity type).</param>
        /// <param name="allowedScopeIDs">An enumerable of allowed scope IDs for filtering.</param>
        /// <param name="containsNullScopeId">Indicates whether entities with no scope ID should be
        /// included or not</param>
        public BreakdownScopeFilter(
            BreakdownFilterSubject filterSubject,
            IEnumerable<string> allowedScopeIDs,
            bool containsNullScopeId)
        {
            this.filterSubject = filterSubject;
            // Scope ids are matched ignoring case, and duplicates collapse into one entry; a null
            // sequence throws here.
            this.scopeIds = allowedScopeIDs.ToHashSet(StringComparer.OrdinalIgnoreCase);
            this.containsNullScopeId = containsNullScopeId;
        }

        /// <summary>
        /// Determines if an entity with the specified scope ID can be taken (included).
        /// </summary>
        /// <param name="scopeId">The scope ID of the entity to check.</param>
        /// <returns>True if the entity can be taken (included), otherwise false.</returns>
        public bool IsScopeAllowed(string scopeId)
        {
            // The checks run in this order so the TakeAll instance returns before its null
            // ScopeIds is touched.
            if (TakesAll)
            {
                return true;
            }
            
            if (TakesNothing)
            {
                return false;
            }
            
            // An empty string counts the same as null, so both are allowed only when
            // ContainsNullScopeId is set.
            if (string.IsNullOrEmpty(scopeId))
            {
                return this.ContainsNullScopeId;
            }
            
            // For example, with ids {"Ab"}, "aB" is allowed and "Ac" is not.
            return this.ScopeIds.Contains(scopeId);
        }

        private readonly bool takesAll = false;
        private readonly BreakdownFilterSubject filterSubject;
        
        private readonly HashSet<string> scopeIds;
        private readonly bool containsNullScopeId = false;
        
        private static readonly BreakdownScopeFilter takeAll = new BreakdownScopeFilter();
    }
}
