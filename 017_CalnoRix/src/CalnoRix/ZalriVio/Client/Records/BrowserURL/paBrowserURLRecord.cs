/*
 * Turns a browser URL seen on a machine into a machine-resource record with its own entity type,
 * typed data view, identifier and display identity. The constructor attaches a
 * paBrowserURLRecordData bound to this record, and the identifier is built lazily on first
 * request.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Views.GridView.Table;
using CalnoRix.ZalriVio.Client.Views.GridView.Traverser.Viewer;
using CalnoRix.ZalriVio.Schema;
using System;

namespace CalnoRix.ZalriVio.Client.Records.BrowserURL
{
    public class paBrowserURLRecord : paMachineResourceRecord
    {
        public paBrowserURLRecord(BrowserURLRecordCreationParams param)
            : base(param)
        {
            oData = new paBrowserURLRecordData(this);
        }

        paBrowserURLRecordData _paBrowserURLRecordData;

        /// <summary>
        /// Hides the base oData so callers get the browser-specific accessors set in the
        /// constructor.
        /// </summary>
        public new paBrowserURLRecordData oData
        {
            get { return _paBrowserURLRecordData; }
            set { _paBrowserURLRecordData = value; }
        }

        public override RecordIdentifier GetRecordIdentifier()
        {
            // Double-checked locking: the unlocked test skips _idLocker once the identifier
            // exists, and the second test keeps two racing threads from building two identifiers.
            if (this._recordIdentifier == null)
            {
                lock (_idLocker)
                {
                    if (this._recordIdentifier == null)
                    {
                        this._recordIdentifier = new BrowserURLRecordIdentifier(this);
                    }
                }
            }
            return this._recordIdentifier;
        }

        public override eEntityType EntityType => eEntityType.BrowserURL;

        /// <summary>
        /// Example: URL x, ProcessID 42 and TabId 7 give "URL: x on Process id: 42 on Tab id: 7 on
        /// Computer: " plus the machine identity and a period.
        /// </summary>
        public override string Identity => "URL: " + Convert.ToString(GetPropertyValue("URL"))
        + " on Process id: " + Convert.ToString(GetPropertyValue("ProcessID"))
        + " on Tab id: " + Convert.ToString(GetPropertyValue("TabId"))
        + " on Computer: " + base.oMachine.Identity + ".";

        public override int GetResourceId()
        {
            return ObjectId;
        }
    }
}
