using System;

namespace CommonLibrary.ConvertedCommonClasses
{
    /// <summary>
    /// A running application as the admin snap-ins report it; the session fields are copied in
    /// from the monitor's sessions.
    /// </summary>
    public class PSApplicationInstance
    {
        public long InstanceId { get; set; }

        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string ApplicationPath { get; set; }

        public int Instances { get; set; }

        public Guid SessionKey { get; set; }

        public int? SessionType { get; set; }

        public int? ConnectionState { get; set; }

        public int? LogOnDuration { get; set; }

        public string MachineId { get; set; }

        public string MachineName { get; set; }

        public long? UserId { get; set; }

        public string Sid { get; set; }

        public string Upn { get; set; }
    }
}
