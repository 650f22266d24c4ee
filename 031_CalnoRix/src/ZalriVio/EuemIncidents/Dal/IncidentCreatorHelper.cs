/*
 * Decides whether incident creation is allowed for an entitlement: a null or empty value is
 * rejected at once, otherwise the value must appear in the configured list.
 */
using CalnoRix.Common;
using Lorlevo2.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.EuemIncidents.Dal
{
    public class IncidentCreatorHelper
    {
        public static bool CreateIncidentIsEnabled(string entitlement)
        {
            return (!string.IsNullOrEmpty(entitlement) && ValidateEntitlement(entitlement));
        }

        protected static bool ValidateEntitlement(string entitlement)
        {
            IDictionary<string, string[]> allEntitlements = null;

            ConfigurationManager.GetConfiguration(
                ConfigurationManager.ConfigurationScope.GlobalCategory,
                "CreateIncident",
                "Entitlement",
                out allEntitlements);
            // Each check short-circuits, so missing configuration or a missing Entitlement key
            // gives false rather than throwing; the match is an exact, case-sensitive lookup in
            // the array.
            return allEntitlements != null && allEntitlements.ContainsKey("Entitlement") && allEntitlements["Entitlement"].Contains(entitlement);
        }
    }
}
