/*
 * Keeps alert configurations keyed by AlertId and turns them into a runtime AlertEventCollection.
 * It also merges another collection into this one, so that this one ends up with exactly the
 * other's set of alerts.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class AlertEventConfigCollection : CalnoRix.Configuration.KeyedConfigurationCollection<AlertEventConfig>
    {
        public AlertEventConfigCollection()
        { }

        public AlertEventCollection ToAlertEventCollection()
        {
            AlertEventCollection o = new AlertEventCollection();
            // Each runtime alert is stored under the same AlertId it had as config, so lookups by
            // id work the same in both forms.
            foreach (AlertEventConfig ac in this.Values) {
                AlertEvent ae = ac.ToAlertEvent();
                o[ac.AlertId] = ae;
            }
            return o;
        }

        public AlertEventConfigCollection Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        public void SyncElement(AlertEventConfigCollection other)
        {
            // insert
            foreach (AlertEventConfig ac in other.Values) {
                AlertEventConfig ourAlert;
                // Alerts present on both sides are updated in place, so existing instances keep
                // their identity. New ones are cloned, so this collection never shares an object
                // with other.
                if (this.TryGetValue(ac.GetKey(), out ourAlert)) {
                    ourAlert.SyncElement(ac);
                }
                else {
                    this[ac.AlertId] = ac.Clone();
                }
            }

            // delete
            List<AlertEventConfig> elementsToDelete = new List<AlertEventConfig>();
            // Removals are gathered first and applied in a separate loop, so the collection is not
            // changed while its Values are being enumerated. Example: this {A, B} against other
            // {B, C} ends as {B synced, C cloned}, with A removed.
            foreach (AlertEventConfig ac in this.Values) {
                if (!other.ContainsKey(ac.GetKey())) {
                    elementsToDelete.Add(ac);
                }
            }
            foreach (AlertEventConfig ac in elementsToDelete) {
                this.Remove(ac.GetKey());
            }
        }
    }
}
