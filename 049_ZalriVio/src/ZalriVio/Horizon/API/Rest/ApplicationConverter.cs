/*
 * Builds an Application from an ApplicationPool. It copies identity, version, publisher and farm
 * fields, and it flattens the nested anti-affinity data and the connection-server restriction tags
 * into comma-separated strings. The enabled and pre-launch flags become text, and an application
 * counts as RDS when it has a farm id. A null pool is logged and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts an ApplicationPool to an Application object
    /// </summary>
    public class ApplicationConverter : IConverter<Application, ApplicationPool>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.ApplicationConverter");

        public Application Convert (ApplicationPool applicationPool)
        {
            if (applicationPool == null)
            {
                m_log.Warn("ApplicationPool is null, cannot convert to Application object.");
                return null;
            }

            Application application = new Application { Id = applicationPool.Id, InterId = applicationPool.Id, Name = applicationPool.Name, DisplayName = applicationPool.DisplayName };

            // Status is the text FALSE only when Enabled equals false; any other value gives TRUE.
            application.Status = (applicationPool.Enabled == false) ? "FALSE" : "TRUE";

            application.AntiAffinity = CreateAntiAffinity(applicationPool.AntiAffinityData);

            application.PreLaunchEnabled = applicationPool.EnablePreLaunch.ToString();

            application.ConnectionServerRestrictions = CreateCsRestrictions(applicationPool.CsRestrictionTags);

            application.Version = applicationPool.Version;

            application.Publisher = applicationPool.Publisher;

            application.FarmId = applicationPool.FarmId;
            application.FarmName = applicationPool.FarmName;
            application.PoolId = applicationPool.DesktopPoolId;
            // A null or empty FarmId marks a non-RDS application.
            application.IsRDS = !String.IsNullOrEmpty(applicationPool.FarmId);

            return application;
        }

        private static string CreateCsRestrictions(List<string> csRestrictionTags)
        {
            // A null list gives an empty string. Null or empty tags are dropped, so ["a", "", "b"]
            // becomes "a, b".
            return (csRestrictionTags == null) ? string.Empty : string.Join(", ", csRestrictionTags.Where(tag => string.IsNullOrEmpty(tag) == false));
        }

        /// <summary>
        /// Always returns a new AntiAffinity. Count, Patterns and Status stay unset when the data
        /// is null, and Patterns and Status stay unset when there are no patterns.
        /// </summary>
        private AntiAffinity CreateAntiAffinity(AntiAffinityData antiAffinityData)
        {
            AntiAffinity antiAffinity = new AntiAffinity();

            if (antiAffinityData != null)
            {
                antiAffinity.Count = antiAffinityData.AntiAffinityCount.ToString();

                if(antiAffinityData.AntiAffinityPatterns?.Any() == true)
                {
                    antiAffinity.Patterns = String.Join(", ", antiAffinityData.AntiAffinityPatterns);
                    // Status is TRUE unless the joined patterns are only whitespace; for example,
                    // patterns [" "] join to " " and give FALSE.
                    antiAffinity.Status = String.IsNullOrWhiteSpace(antiAffinity.Patterns) ? "FALSE" : "TRUE";
                }
            }

            return antiAffinity;
        }
    }
}
