/*
 * Models a load-balanced service record keyed by the NetScaler name, record name, LB name and
 * service group name. UpdateRecord refreshes its state, service type, traffic counters and
 * management IP from another LBService.
 */
namespace NetScaler
{
    public class LBService : NetScalerRecord
    {
        public LBService()
        {
        }
        public string ServiceGroupName { get; set; }
        public string ServiceGroupGuid { get; set; }
        public string LBName { get; set; }
        public string State { get; set; }
        /// <summary>
        /// The counters are nullable, so a missing statistic can be told apart from zero.
        /// </summary>
        public long? BytesIn { get; set; }
        public long? BytesOut { get; set; }
        public string ServiceType { get; set; }
        public long? RequestsRate { get; set; }
        public long? ServerConnections { get; set; }
        public long? ResponseRate { get; set; }
        public long? ClientConnections { get; set; }
        public string ManagementIP { get; set; }

        public override NetScalerType NetScalerType
        {
            get { return NetScalerType.LBService; }
        }
        public override string Identity
        {
            get
            {
                // For example, this gives "@ns1@svc@lb1@grp1". A null LBName or ServiceGroupName
                // adds empty text between the separators.
                return base.Identity + "@" + LBName + "@" + ServiceGroupName;
            }
        }
        public override void UpdateRecord(NetScalerRecord record)
        {
            var lbs = record as LBService;
            // Input of any other record type leaves this service unchanged.
            if (lbs == null)
                return;
            // LBName, ServiceGroupName and ServiceGroupGuid are not copied, so an update keeps
            // this record's identity.
            this.State = lbs.State;
            this.ServiceType = lbs.ServiceType;
            this.BytesIn = lbs.BytesIn;
            this.BytesOut = lbs.BytesOut;
            this.RequestsRate = lbs.RequestsRate;
            this.ServerConnections = lbs.ServerConnections;
            this.ResponseRate = lbs.ResponseRate;
            this.ClientConnections = lbs.ClientConnections;
            this.ManagementIP = lbs.ManagementIP;
        }
    }
}
