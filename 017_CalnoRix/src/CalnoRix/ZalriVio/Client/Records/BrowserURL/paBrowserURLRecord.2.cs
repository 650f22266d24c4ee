/*
 * Represents a browser URL as a resource record that belongs to a machine. The constructor creates
 * its data object with a reference back to the record itself. The identifier is built lazily and
 * only once, even when several threads ask for it. Identity is a readable label made from the URL,
 * process id and tab id properties plus the owning machine's Identity.
 */
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Machine;

namespace CalnoRix.ZalriVio.Client.Records.BrowserURL
{
    public class paBrowserURLRecord : paMachineResourceRecord
    {
        public paBrowserURLRecord(BrowserURLRecordCreationParams param) : base(param)
        {
            this.oData = new paBrowserURLRecordData(this);
        }

        public paBrowserURLRecordData oData { get; set; }

        public override RecordIdentifier GetRecordIdentifier()
        {
            // Double-checked locking: the outer null test skips the lock once an identifier
            // exists, and the inner test stops two threads that both passed the outer test from
            // each creating an identifier.
            if (this._recordIdentifier == null)
            {
                lock (this._idLocker)
                {
                    if (this._recordIdentifier == null)
                        this._recordIdentifier = new BrowserURLRecordIdentifier(this);
                }
            }
            return this._recordIdentifier;
        }

        public override eEntityType EntityType
        {
            get
            {
                return eEntityType.BrowserURL;
            }
        }

        public override string Identity
        {
            get
            {
                // A null property value becomes empty text in the concatenation; oMachine must be
                // set or reading Identity throws.
                return "URL: " + (object) this.GetProperty("URL") + " on Process id: " + (object) this.GetProperty("ProcessID") + " on Tab id: " + (object) this.GetProperty("TabId") + " on Computer: " + this.oMachine.Identity + ".";
            }
        }

        public override int GetResourceId()
        {
            return ObjectId;
        }
    }
}
