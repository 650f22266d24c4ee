/*
 * Forwards application-instance update events to the stats controller and a debug log, but only
 * when organization settings turn this on; any failure is logged and swallowed, so reporting never
 * throws to the caller.
 */
using System;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;

namespace FolderTreeSync
{
    internal class OrganizationSettingsSource : CalnoRix.ZalriVio.Client.IAppInstancesUpdatesReporter
    {
        private readonly IOrganizationSettingsComponent organizationSettingsComponent;

        public OrganizationSettingsSource(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            this.organizationSettingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
        }

        private static readonly ILog Log = LogManager.GetLogger("AppInstancesUpdatesReporter");

        public void ReportEvent(string eventName, Func<Tuple<string, object>[]> eventDataProvider)
        {
            try
            {
                // Null settings and a null or false flag all skip; the data provider runs only
                // after this check, so event data is not built while reporting is off.
                if (organizationSettingsComponent.OrganizationSettings?.LogAppInstanceUpdates != true)
                {
                    return;
                }

                Tuple<string, object>[] eventData = eventDataProvider();
                if (eventData == null)
                {
                    return;
                }

                StatsController.GetController()?
                    .ReportEvent(eventName, "AppInstanceUpdates", null, eventData);
                // Each pair becomes name='value', joined by spaces: ("id", 5) and ("ok", true)
                // give id='5' ok='True'.
                string formattedData = String.Join(" ", eventData.Select(item => String.Format("{0}='{1}'", item.Item1, item.Item2)));
                Log.Debug("event=" + eventName + " " + formattedData);
            }
            catch (Exception e)
            {
                Log.Error("Failed to report Application Instance update", e);
            }
        }
    }
}
