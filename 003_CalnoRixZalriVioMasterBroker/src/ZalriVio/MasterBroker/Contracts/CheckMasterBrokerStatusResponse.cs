using System;
using ProtoBuf;

namespace ZalriVio.MasterBroker.Contracts
{
    /// <summary>
    /// The master broker's answer: whether the call succeeded, whether the caller is the master,
    /// who holds the master role now, and the error when it failed.
    /// </summary>
    [ProtoContract]
    public class CheckMasterBrokerStatusResponse
    {
        [ProtoMember(1)]
        public bool IsSuccess { get; set; }

        [ProtoMember(2)]
        public bool IsMaster { get; set; }

        [ProtoMember(3)]
        public MasterBrokerNotifier Notifier { get; set; }

        [ProtoMember(4)]
        public MasterBrokerError Error { get; set; }

        public override string ToString()
        {
            return string.Format("IsSuccess={0} IsMaster={1} Notifier={2}", IsSuccess, IsMaster, Notifier);
        }
    }

    /// <summary>
    /// The client that holds the master role, since when (ticks, UTC), and its site's mode.
    /// </summary>
    [ProtoContract]
    public class MasterBrokerNotifier
    {
        [ProtoMember(1)]
        public string ClientId { get; set; }

        [ProtoMember(2)]
        public bool IsMonitor { get; set; }

        [ProtoMember(3)]
        public Guid MonitorId { get; set; }

        [ProtoMember(4)]
        public string NotifierDescription { get; set; }

        [ProtoMember(5)]
        public Guid SiteId { get; set; }

        [ProtoMember(6)]
        public long StartTime { get; set; }

        [ProtoMember(7)]
        public bool IsOfflineNotation { get; set; }

        [ProtoMember(8)]
        public bool IsIndependentSitesMode { get; set; }

        [ProtoMember(9)]
        public long IsIndependentSitesModeSqn { get; set; }

        public override string ToString()
        {
            return string.Format("Client={0} Monitor={1} IsMonitor={2} Site={3}", ClientId, MonitorId, IsMonitor, SiteId);
        }
    }

    /// <summary>
    /// The error of a failed broker call.
    /// </summary>
    [ProtoContract]
    public class MasterBrokerError
    {
        [ProtoMember(1)]
        public int ErrorCode { get; set; }

        [ProtoMember(2)]
        public string ErrorData { get; set; }

        [ProtoMember(3)]
        public string Message { get; set; }

        [ProtoMember(4)]
        public string StackTrace { get; set; }
    }
}
