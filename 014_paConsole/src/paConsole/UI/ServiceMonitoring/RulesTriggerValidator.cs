/*
 * Collects the service display names that incident triggers on the Services table filter on, with
 * "*" removed and in upper case, and reports whether a rule's text contains any of them. The
 * constructor builds the filter list and IncidentsFiltersContainValue searches it.
 */
using CalnoRix.ZalriVio.Client;
using System;
using System.Collections.Generic;
using System.Linq;

namespace paConsole.UI.ServiceMonitoring
{
    public class RulesTriggerValidator
    {
        private IEnumerable<string> _incidentsTriggersServicesFilters;

        private readonly string Wildcard = "*";

        public RulesTriggerValidator(IncidentsConfiguration incidentConfig)
        {
            try
            {
                if (incidentConfig?.Triggers == null)
                {
                    return;

                }

                // A deferred query, so its values are produced on each enumeration in
                // IncidentsFiltersContainValue, not here; a null or trigger-less configuration
                // leaves the field null.
                _incidentsTriggersServicesFilters = incidentConfig?.Triggers.Where(trigger => trigger.Value.TableName.Equals("Services")).SelectMany(trigger => trigger.Value.GetFilterPropertiesByAttribute("ServiceDisplayName"))?.Select(ToUpperTrimWildcard);
            }
            catch
            {
                // ignore
            }
        }

        public bool IncidentsFiltersContainValue(string ruleValue)
        {
            if (string.IsNullOrEmpty(ruleValue) || _incidentsTriggersServicesFilters == null ||_incidentsTriggersServicesFilters.Count() == 0)
            {
                return false;
            }

            var ruleExpress = ruleValue.ToUpper();

            // A filter stored as "Sql*" becomes "SQL", so the rule "mssqlserver" matches; a filter
            // that was only "*" becomes empty and matches any rule.
            return _incidentsTriggersServicesFilters.Any(filter => ruleExpress.Contains(filter));
        }

        private string ToUpperTrimWildcard(string rule)
        {
            if (!rule.Contains(Wildcard))
            {
                return rule.ToUpper();
            }

            return rule.Replace(Wildcard, string.Empty).ToUpper();
        }
    }
}
