/*
 * Carries the data for one suggested drill-down: the record, the source cell (From), the target
 * cell (To), and the parent record and field it came from. It holds plain settable properties and
 * no logic, and every field stays null until a caller assigns it.
 */
using System.Web;

using log4net;

using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Validation;
using CalnoRix.ZalriVio.Client.Notifications;
using CalnoRix.ZalriVio.Client.DataItems;
using CalnoRix.ZalriVio.Client.Views;

using SC.Configuration.Client;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ConfigurationAuditing;
using CalnoRix.ZalriVio.Exceptions;
using System.Security;



namespace CalnoRix.ZalriVio.Client
{
    public class SuggestedDrillDownEventArgs
    {
        public SuggestedDrillDownEventArgs()
        {
        }



        paRecord _record;

        public paRecord Record
        {
            get { return _record; }
            set { _record = value; }
        }
        DrillDownCell _from;

        public DrillDownCell From
        {
            get { return _from; }
            set { _from = value; }
        }
        DrillDownToCell _to;

        public DrillDownToCell To
        {
            get { return _to; }
            set { _to = value; }
        }
        /// <summary>
        /// Nothing here links ParentRecord or ParentField to Record, so readers should expect
        /// either to be null when the drill-down has no parent.
        /// </summary>
        paRecord _parentRecord;

        public paRecord ParentRecord
        {
            get { return _parentRecord; }
            set { _parentRecord = value; }
        }
        ZalriVioFieldDescriptor _parentField;

        public ZalriVioFieldDescriptor ParentField
        {
            get { return _parentField; }
            set { _parentField = value; }
        }
    }


}
