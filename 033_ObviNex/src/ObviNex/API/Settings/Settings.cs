/*
 * Holds breakdown filter settings. BreakdownFilterSettings tests a value against either
 * comma-separated wildcard patterns or one regular expression. BreakdownSettings keeps one
 * breakdown per connection and selects the one whose id equals CurrentConnectionId. Both are plain
 * mutable property bags, so callers must set their properties before matching or selecting.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

namespace ObviNex.API.Settings
{
    public class BreakdownFilterSettings
    {
        private BreakdownFilterType filterType;
        private string filter;

        public BreakdownFilterType FilterType
        {
            get
            {
                return filterType;
            }
            set
            {
                filterType = value;
            }
        }

        public string Filter
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        /// <summary>
        /// Returns true as soon as any pattern matches, ignoring case. A wildcard filter such as
        /// "web*, db?" splits on commas into the trimmed patterns "web*" and "db?" and drops empty
        /// entries, so a filter of "," yields no patterns and returns false. A regex filter is used
        /// whole, commas included.
        /// </summary>
        public bool Matches(string value)
        {
            var list2 = (FilterType != BreakdownFilterType.Wildcard) ? new List<string>
            {
                Filter
            } : Filter.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries).Select((entry) => (entry.Trim())).ToList();
            foreach (var film in list2)
            {
                var expression = new Regex(BuildPattern(film), RegexOptions.IgnoreCase);
                if (expression.IsMatch(value))
                {
                    return true;
                }
            }
            return false;
        }

        private string BuildPattern(string pattern)
        {
            switch (FilterType)
            {
                case BreakdownFilterType.Wildcard:
                {
                    // Escaping first makes every character literal. The escaped \? and \* are then
                    // turned back into . and .*, and the anchors force a whole-value match, so
                    // "db?" becomes "^db.$" and matches "db1" but not "db12".
                    var text = string.Format("^{0}$", Regex.Escape(pattern));
                    return text.Replace("\\?", ".").Replace("\\*", ".*");
                }
                case BreakdownFilterType.Regex:
                {
                    // Regex patterns are not anchored, so they can match anywhere in the value.
                    var result = pattern;
                    return result;
                }
                default:
                {
                    // This throws from inside Matches, because the pattern is built per entry
                    // there.
                    throw new NotSupportedException(string.Format("Breakdown filter type is not supported: {0}", FilterType));
                }
            }
        }
    }

    public class BreakdownSettings
    {
        private BreakdownFilterSubject filterSubject;
        private IReadOnlyCollection<ConnectionBreakdownSettings> connectionBreakdowns;
        private string currentConnectionId;

        public BreakdownFilterSubject FilterSubject
        {
            get
            {
                return filterSubject;
            }
            set
            {
                filterSubject = value;
            }
        }

        public IReadOnlyCollection<ConnectionBreakdownSettings> ConnectionBreakdowns
        {
            get
            {
                return connectionBreakdowns;
            }
            set
            {
                connectionBreakdowns = value;
            }
        }

        public string CurrentConnectionId
        {
            get
            {
                return currentConnectionId;
            }
            set
            {
                currentConnectionId = value;
            }
        }

        /// <summary>
        /// Single throws when no breakdown, or more than one, has CurrentConnectionId.
        /// </summary>
        public ConnectionBreakdownSettings CurrentConnectionBreakdown => ConnectionBreakdowns.Single((breakdown) => (breakdown.ConnectionId == CurrentConnectionId));
    }
}
