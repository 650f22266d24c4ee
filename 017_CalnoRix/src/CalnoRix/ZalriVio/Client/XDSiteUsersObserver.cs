using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The engine's observer of the XenDesktop site users table (XD_SiteUsers), subscribed with the
    /// engine's other DB observers. It holds the table's record observable while it is subscribed
    /// and releases it when disposed; nothing in the engine reads from it yet.
    /// </summary>
    public class XDSiteUsersObserver : DBObserver
    {
        private readonly IRecordsDB recordsDb;

        public XDSiteUsersObserver(IRecordsDB recordsDb)
        {
            this.recordsDb = recordsDb;
        }

        protected override void StartObserving()
        {
            var siteUsers = recordsDb.CreateRecordObservable(new ResourceDescriptor("XD_SiteUsers", RecordsDBQueryType.Records));
            components.Add(siteUsers);
            siteUsers.Activate();
        }
    }
}
