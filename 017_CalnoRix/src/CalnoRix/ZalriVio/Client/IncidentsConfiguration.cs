/*
 * Holds incident-trigger settings as a keyed collection plus two flags, and exposes fixed identity
 * strings used when the settings are audited. Triggers are removed by ID, either directly or
 * through a trigger object's ID. Empty and Default each build a fresh instance on every access, so
 * callers may change the result without affecting anyone else.
 */
using CalnoRix.Audit;
using System;
using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Incidents configuration
    /// </summary>
    public class IncidentsConfiguration : IConfigurationAuditElement
    {
        #region Ctor

        /// <summary>
        /// New instances start with an empty trigger collection, the agreement value set to 1 and
        /// reporting enabled; Empty differs only in turning reporting off.
        /// </summary>
        public IncidentsConfiguration()
        {
            Triggers = new KeyedConfigurationCollection<IncidentTriggerConfig>();
            UserApprovedCommonConfig = 1;
            DisableIncidentsReport = false;
        }

        /// <summary>
        /// Empty incidents configuration
        /// </summary>
        public static IncidentsConfiguration Empty { get { return new IncidentsConfiguration() { DisableIncidentsReport = true }; } }

        /// <summary>
        /// Default incidents configuration
        /// </summary>
        public static IncidentsConfiguration Default { get { return new IncidentsConfiguration(); } }

        #endregion

        #region Properties

        /// <summary>
        /// Triggers are described to auditing as a collection element named Trigger, but
        /// IsShouldAudit is false.
        /// </summary>
        [ConfigElement(AuditName = "Trigger", IsShouldAudit = false, IsCollection = true)]
        public KeyedConfigurationCollection<IncidentTriggerConfig> Triggers { get; set; }

        [ConfigAttribute(Category = "CustomIncidentsAgreement", IsShouldAudit = false)]
        public short UserApprovedCommonConfig { get; set; }

        [ConfigAttribute(Category = "DisableIncidentsReport")]
        public Boolean DisableIncidentsReport { get; set; }

        #endregion Properties

        /// <summary>
        /// Delegates to the ID overload, so a trigger whose ID is not in the collection is simply
        /// ignored.
        /// </summary>
        public void Remove(IncidentTriggerConfig triggerConfig)
        {
            Remove(triggerConfig.TriggerID);
        }

        public void Remove(String itemID)
        {
            IncidentTriggerConfig containedItem;
            // An ID that is not present is a no-op rather than an error.
            if (Triggers.TryGetValue(itemID, out containedItem))
            {
                Boolean removeResult = Triggers.Remove(itemID);
            }
        }

        /// <summary>
        /// The audit identity members below return constant values, the same for every instance.
        /// </summary>
        public string ObjectGuid
        {
            get { return "969BCEFB-505F-43CB-82BC-CC3CD40F8BBA"; }
        }

        public string Type
        {
            get { return "Data Upload Settings"; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }

        public string ObjectPath
        {
            get { return ""; }
        }

        public string sName
        {
            get { return ""; }
        }
    }
}
