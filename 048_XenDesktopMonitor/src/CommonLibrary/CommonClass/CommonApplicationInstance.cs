using System;
using System.Collections.Generic;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// One running application in a session, in the one form both the monitor data and the admin
    /// snap-ins are converted to. instances is how many launches the record stands for.
    /// </summary>
    public class CommonApplicationInstance
    {
        public long Id { get; set; }

        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string ApplicationPath { get; set; }

        public Guid SessionKey { get; set; }

        public int? SessionType { get; set; }

        public int? ConnectionState { get; set; }

        public int? LogOnDuration { get; set; }

        public string MachineId { get; set; }

        public string MachineName { get; set; }

        public long? UserId { get; set; }

        public string SID { get; set; }

        public string UPN { get; set; }

        public string DesktopGroup { get; set; }

        public string DeliveryGroupName { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? CreatedDate { get; set; }

        public DateTime? ModifiedDate { get; set; }

        public List<CommonMachine> MachinesFromDG { get; set; }

        public int instances { get; set; }
    }
}
