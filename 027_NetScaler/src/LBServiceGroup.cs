/*
 * Models one load-balancing service group as a record: its member services, the name of the load
 * balancer it belongs to, its type, traffic and connection counters, its up/total service counts,
 * its states and a management address. Identity extends the base record's identity with an "@" and
 * the load balancer name. UpdateRecord refreshes an existing instance in place from another
 * record. It copies values only when that record is also an LBServiceGroup.
 */
using System.Collections.Generic;
namespace NetScaler
{
    public class LBServiceGroup : NetScalerRecord
    {
        /// <summary>
        /// Member services of the group. The constructor sets this to an empty list, but the setter
        /// accepts any list, including null.
        /// </summary>
        private List<LBService> lbServices;
        private string lbName;
        private string serviceType;
        private long bytesIn;
        private long bytesOut;
        private long clientConnections;
        private long serverConnections;
        private int totalServices;
        private int servicesUpTotal;
        private string state;
        private string effectiveState;
        private string managementIP;
        public LBServiceGroup()
        {
            // Starting with an empty list lets callers add services without a null check.
            // UpdateRecord may later swap in another record's list.
            LBServices = new List<LBService>();
        }
        public List<LBService> LBServices
        {
            get
            {
                return lbServices;
            }
            set { lbServices = value; }
        }
        public string LBName
        {
            get { return lbName; }
            set { lbName = value; }
        }
        public string ServiceType
        {
            get { return serviceType; }
            set { serviceType = value; }
        }
        public long BytesIn
        {
            get { return bytesIn; }
            set { bytesIn = value; }
        }
        public long BytesOut
        {
            get { return bytesOut; }
            set { bytesOut = value; }
        }
        public long ClientConnections
        {
            get { return clientConnections; }
            set { clientConnections = value; }
        }
        public long ServerConnections
        {
            get { return serverConnections; }
            set { serverConnections = value; }
        }
        public int TotalServices
        {
            get { return totalServices; }
            set { totalServices = value; }
        }
        public int ServicesUpTotal
        {
            get { return servicesUpTotal; }
            set { servicesUpTotal = value; }
        }
        public string State
        {
            get { return state; }
            set { state = value; }
        }
        public string EffectiveState
        {
            get { return effectiveState; }
            set { effectiveState = value; }
        }
        public string ManagementIP
        {
            get { return managementIP; }
            set { managementIP = value; }
        }
        public override NetScalerType NetScalerType
        {
            get { return NetScalerType.LBServiceGroup; }
        }
        public override string Identity
        {
            get
            {
                // Builds on the base identity, so groups with the same base identity but different
                // load balancers still get distinct keys. For example, a base of "G1" and an
                // LBName of "web" gives "G1@web". A null LBName gives "G1@", because string
                // concatenation treats null as empty.
                var identity = base.Identity;
                identity += "@" + LBName;
                return identity;
            }
        }
        public override void UpdateRecord(NetScalerRecord @record)
        {
            // The "as" cast yields null for any other record type. A mismatched record therefore
            // leaves this instance untouched instead of throwing.
            var group = @record as LBServiceGroup;
            if (group == null)
                return;
            // This assigns the list reference rather than copying it. Afterwards both records
            // share one list, so changes made through either are seen by the other.
            LBServices = group.LBServices;
            ServiceType = group.ServiceType;
            LBName = group.LBName;
            BytesIn = group.BytesIn;
            BytesOut = group.BytesOut;
            ClientConnections = group.ClientConnections;
            ServerConnections = group.ServerConnections;
            TotalServices = group.TotalServices;
            ServicesUpTotal = group.ServicesUpTotal;
            State = group.State;
            EffectiveState = group.EffectiveState;
            ManagementIP = group.ManagementIP;
        }
    }
}
