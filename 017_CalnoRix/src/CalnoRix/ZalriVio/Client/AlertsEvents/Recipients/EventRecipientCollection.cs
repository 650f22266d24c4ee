/*
 * Runtime recipient set keyed by RecipientId, built on
 * CalnoRix.Collections.SynchronizedDictionary, that converts back to
 * EventRecipientConfigCollection.
 */
namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients
{
    public class EventRecipientCollection : CalnoRix.Collections.SynchronizedDictionary<string, EventRecipient>
    {
        public EventRecipientCollection()
        { }

        public EventRecipientConfigCollection ToEventRecipientConfigCollection()
        {
            CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.EventRecipientConfigCollection o = new Recipients.EventRecipientConfigCollection();
            foreach (EventRecipient r in this.Values) {
                EventRecipientConfig conf = new EventRecipientConfig(r.ZalriVioUser, r.Medium, r.Schedule);
                // insert recipient id manually, even though we don't have use to this right now
                conf.RecipientId = r.RecipientId;
                // Entries are keyed by the copied RecipientId, so two recipients sharing an id
                // collapse into one, with the later replacing the earlier.
                o[conf.RecipientId] = conf;
            }
            return o;
        }
    }
}
