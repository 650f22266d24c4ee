/*
 * Keyed configuration collection of RecordAlertEvent entries, each keyed by its AlertId.
 */
namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class RecordAlertEventCollection : CalnoRix.Configuration.KeyedConfigurationCollection<RecordAlertEvent>
    {
        public RecordAlertEventCollection()
            : base()
        { }
    }
}
