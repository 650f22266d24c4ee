/*
 * Holds only an alert id and returns it as its IKeyedItem key, so RecordAlertEventCollection keys
 * its entries by AlertId.
 */
namespace CalnoRix.ZalriVio.Client.AlertsEvents
{
    public class RecordAlertEvent : CalnoRix.Configuration.IKeyedItem
    {
        private string _AlertId = null;

        public RecordAlertEvent()
        { }

        public string AlertId
        {
            get { return this._AlertId; }
            set { this._AlertId = value; }
        }

        #region IKeyedItem Members

        public string GetKey()
        {
            return this.AlertId;
        }

        #endregion
    }
}
