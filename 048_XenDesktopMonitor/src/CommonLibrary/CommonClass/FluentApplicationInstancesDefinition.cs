using System;

namespace CommonLibrary.CommonClass
{
    /// <summary>
    /// An application running in a session, keyed by the instance id. EndDate is set once the
    /// instance is seen to be gone.
    /// </summary>
    public class FluentApplicationInstancesDefinition : IKeyedDef
    {
        public string Key => Id.ToString();

        public long Id { get; set; }

        public Guid ApplicationId { get; set; }

        public string Name { get; set; }

        public string PublishedName { get; set; }

        public string ApplicationPath { get; set; }

        public Guid SessionKey { get; set; }

        public int? SessionType { get; set; }

        public string MachineId { get; set; }

        public string MachineName { get; set; }

        public string DesktopGroup { get; set; }

        public string DeliveryGroupName { get; set; }

        public long? UserId { get; set; }

        public string SID { get; set; }

        public string UPN { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int Instances { get; set; }

        public string FetchKey()
        {
            return Key;
        }
    }
}
