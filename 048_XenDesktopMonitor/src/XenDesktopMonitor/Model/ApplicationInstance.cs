using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// One launch of an application in a session. Application and Session are filled in from their
    /// own queries.
    /// </summary>
    public class ApplicationInstance
    {
        public ApplicationInstance()
        {
        }

        public long Id { get; set; }

        public Guid? ApplicationId { get; set; }

        public Guid SessionKey { get; set; }

        public DateTimeOffset StartDate { get; set; }

        public DateTimeOffset? EndDate { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Application Application { get; set; }

        public Session Session { get; set; }
    }
}
