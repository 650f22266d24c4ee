/*
 * Reports application instance update events to the stats controller and the debug log, but only
 * when the organization setting LogAppInstanceUpdates is true.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Linq;

namespace A
{
    class UTP : IAppInstancesUpdatesReporter
    {
        static readonly ILog Log =
            LogManager.GetLogger("AppInstancesUpdatesReporter");

        private readonly IOrganizationSettingsComponent settingsComponent;

        public UTP(IOrganizationSettingsComponent organizationSettingsComponent)
        {
            settingsComponent = organizationSettingsComponent ?? throw new ArgumentNullException(nameof(organizationSettingsComponent));
        }

        public void ReportEvent(string eventName, Func<Tuple<string, object>[]> eventDataProvider)
        {
            try
            {
                // A missing settings object counts as disabled, because null is not equal to true.
                if (settingsComponent.OrganizationSettings?.LogAppInstanceUpdates != true)
                {
                    return;
                }

                // The event data is built only after the setting check passes, so nothing is
                // computed while reporting is off.
                var eventData = eventDataProvider();
                if (eventData == null)
                {
                    return;
                }

                StatsController.GetController()
                    ?.ReportEvent(
                        eventName,
                        "AppInstanceUpdates",
                        message: null,
                        eventData);

                // Formats each pair as name='value'. For example, ("Name","x") and ("Count",3)
                // give "Name='x' Count='3'".
                var descriptions = string.Join(" ", eventData.Select(x => $"{x.Item1}='{x.Item2}'"));

                Log.Debug($"event={eventName} {descriptions}");
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the data provider, is logged and swallowed,
                // so reporting never throws to the caller.
                Log.Error("Failed to report Application Instance update", ex);
            }
        }
    }
}
