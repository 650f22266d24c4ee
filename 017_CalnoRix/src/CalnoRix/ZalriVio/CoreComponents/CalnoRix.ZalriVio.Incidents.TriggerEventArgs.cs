/*
 * Carries incident trigger data to event handlers in two immutable forms: one pairs a trigger with
 * its filter text before and after a change, the other holds only the trigger. Each value is set
 * once by the constructor and then exposed through getters.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public class IncidentTriggerFilterEventArgs : System.EventArgs
    {
        private readonly global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel _incidentTrigger;
        private readonly string _oldFilter;
        private readonly string _newFilter;
        /// <summary>
        /// The new filter comes before the old one, so swapped arguments would invert OldFilter and
        /// NewFilter. The trigger is stored without a null check, so IncidentTrigger may be null.
        /// </summary>
        public IncidentTriggerFilterEventArgs(global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel trigger, string newFilter, string oldFilter)
        {
            _incidentTrigger = trigger;
            _oldFilter = oldFilter;
            _newFilter = newFilter;
        }

        public global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel IncidentTrigger
        {
            get
            {
                return _incidentTrigger;
            }
        }

        public string OldFilter
        {
            get
            {
                return _oldFilter;
            }
        }

        public string NewFilter
        {
            get
            {
                return _newFilter;
            }
        }
    }

    public class IncidentTriggerEventArgs : System.EventArgs
    {
        private readonly global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel _incidentTrigger;

        public IncidentTriggerEventArgs(global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel trigger)
        {
            // A null trigger throws ArgumentNullException, so IncidentTrigger is never null for
            // this type.
            _incidentTrigger = trigger ?? throw new System.ArgumentNullException(nameof(trigger));
        }

        public global::ZalriVio.ConfigurationModels.Models.Triggers.IncidentTriggerModel IncidentTrigger
        {
            get
            {
                return _incidentTrigger;
            }
        }
    }
}
