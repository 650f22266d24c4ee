/*
 * Keyed collection of recipient configurations that builds the runtime EventRecipientCollection.
 * It also merges another collection into itself, updating, adding and deleting recipients until
 * its keys match the other's.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients
{
    public class EventRecipientConfigCollection : CalnoRix.Configuration.KeyedConfigurationCollection<EventRecipientConfig>
    {
        public EventRecipientConfigCollection()
        { }

        public EventRecipientCollection ToEventRecipientCollection()
        {
            EventRecipientCollection o = new Recipients.EventRecipientCollection();
            foreach (EventRecipientConfig rc in this.Values) {
                // Builds the runtime recipient directly, as ToEventRecipient does, then replaces
                // its fresh GUID with the stored id so the runtime collection keeps the config
                // keys.
                EventRecipient r = new EventRecipient(rc.ZalriVioUser, (EventRecipientsMedium)rc.Medium, rc.Schedule.ToScheduler());
                r.RecipientId = rc.RecipientId;
                o[r.RecipientId] = r;
            }
            return o;
        }

        public EventRecipientConfigCollection Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        public void SyncElement(EventRecipientConfigCollection other)
        {
            // insert
            foreach (EventRecipientConfig rc in other.Values) {
                EventRecipientConfig ourRecipient;
                // Matching recipients are synced in place, and new ones are cloned, so the two
                // collections share no instances.
                if (this.TryGetValue(rc.GetKey(), out ourRecipient)) {
                    ourRecipient.SyncElement(rc);
                }
                else {
                    this[rc.RecipientId] = rc.Clone();
                }
            }

            // delete
            List<EventRecipientConfig> elementsToDelete = new List<EventRecipientConfig>();
            // Deletions are collected first and applied afterwards, so the collection is not
            // changed while its Values are being enumerated.
            foreach (EventRecipientConfig rc in this.Values) {
                if (!other.ContainsKey(rc.GetKey())) {
                    elementsToDelete.Add(rc);
                }
            }
            foreach (EventRecipientConfig rc in elementsToDelete) {
                this.Remove(rc.GetKey());
            }
        }
    }
}
