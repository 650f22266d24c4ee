/*
 * Plain holder for a filter property's old and new string values, both settable after
 * construction.
 */
namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class TriggerFilterProperty
    {
        public TriggerFilterProperty()
        {

        }

        public string OldValue
        {
            get;
            set;
        }

        public string NewValue
        {
            get;
            set;
        }
    }
}
