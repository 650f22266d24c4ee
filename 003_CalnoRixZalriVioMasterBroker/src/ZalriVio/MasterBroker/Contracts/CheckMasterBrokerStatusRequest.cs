using System;
using ProtoBuf;

namespace ZalriVio.MasterBroker.Contracts
{
    /// <summary>
    /// Who asks the master broker (organization, caller, monitor, site), for which database, and
    /// whether the site runs in independent-sites mode.
    /// </summary>
    [ProtoContract]
    public class CheckMasterBrokerStatusRequest
    {
        [ProtoMember(1)]
        public Guid OrganizationId { get; set; }

        [ProtoMember(2)]
        public string OrganizationName { get; set; }

        [ProtoMember(3)]
        public Guid CallerId { get; set; }

        [ProtoMember(4)]
        public bool IsMonitor { get; set; }

        [ProtoMember(5)]
        public Guid MonitorId { get; set; }

        [ProtoMember(6)]
        public bool IsVMwareCustomer { get; set; }

        [ProtoMember(7)]
        public string NotifierDescription { get; set; }

        [ProtoMember(8)]
        public Guid SiteId { get; set; }

        [ProtoMember(9)]
        public string DBFriendlyName { get; set; }

        [ProtoMember(10)]
        public bool IsIndependentSiteMode { get; set; }

        [ProtoMember(11)]
        public long IsIndependentSiteModeSqn { get; set; }

        public override string ToString()
        {
            return string.Format("Org={0} Caller={1} Monitor={2} IsMonitor={3} Site={4} DB={5}", OrganizationId, CallerId, MonitorId, IsMonitor, SiteId, DBFriendlyName);
        }
    }
}
