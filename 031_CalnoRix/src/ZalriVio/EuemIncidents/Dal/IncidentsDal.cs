/*
 * A data-access entry point that passes the incident-creation entitlement check straight to
 * IncidentCreatorHelper, adding no logic of its own.
 */
#region References

using ZalriVio.EuemIncidents.BusinessEntities;
using ZalriVio.EUEMIncidents;
using static CalnoRix.Common.LorlevoGlobals.ContentTypes;
using ZalriVio.Common.Enums;
using Incident = ZalriVio.EuemIncidents.BusinessEntities.Incident;
using ZalriVio.EUEMIncidents.BusinessEntities;
using System.Xml.XPath;

#endregion


namespace ZalriVio.EuemIncidents.Dal
{
    public class IncidentsDal
    {
        /// <summary>
        /// An instance wrapper over the static helper, so null or empty entitlements return false.
        /// </summary>
        public bool CreateIncidentIsEnabled(string entitlement)
        {
            return IncidentCreatorHelper.CreateIncidentIsEnabled(entitlement);
        }

    }
}
