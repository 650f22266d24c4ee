namespace CalnoRix.ZalriVio.Client.Records.XenDesktop
{
    using System;

    /// <summary>The owner of a site's records: the site connection, whose data collector owns them.</summary>
    public class SiteOwner : paOwnerMachineID
    {
        private readonly paXDSiteConnection _connection;

        public SiteOwner(paXDSiteConnection connection)
        {
            _connection = connection;
        }

        public override bool Multiple { get { return false; } }

        public override Guid Guid
        {
            // Read from the connection each time, like HypervisorOwner; assignments are ignored.
            get
            {
                try { return _connection.GetDataCollectorId(); }
                catch { return Guid.Empty; }
            }
            set { }
        }
    }
}
