/*
 * Models a load-balancing virtual server as a record. It holds the service groups and services
 * bound to it, its state and primary address and port, its balancing method and protocol, and a
 * set of traffic and health counters. The constructor gives both collections empty lists.
 * UpdateRecord later overwrites the fields in place from a fresh LoadBalancer record. Records of
 * any other type are ignored. This class does not override Identity, so it is keyed by the base
 * record's identity alone, unlike LBServiceGroup, which appends the load balancer name.
 */
using System.Collections.Generic;
namespace NetScaler
{
    public class LoadBalancer : NetScalerRecord
    {
        /// <summary>
        /// The two collections are separate: services can be bound directly here as well as through
        /// groups, which hold their own service lists.
        /// </summary>
        private List<LBServiceGroup> lbServiceGroups;
        private List<LBService> lbServices;
        private string state;
        private long activeServices;
        private string primaryIPAddress;
        /// <summary>
        /// As a ushort the port is limited to 0–65535, so a value outside that range must be
        /// rejected or converted before it is assigned.
        /// </summary>
        private ushort primaryPort;
        private long bytesIn;
        private long bytesOut;
        private long connections;
        private long surgeCount;
        private long hitRate;
        /// <summary>
        /// This is the backing field for the property spelled vServerHealth. The property name
        /// starts with a lowercase letter, while the field adds a "Value" suffix.
        /// </summary>
        private long vServerHealthValue;
        private long inactiveServers;
        private string lbMethod;
        private long spillOver;
        private string protocol;
        private string managementIP;
        public LoadBalancer()
        {
            // Both lists start empty rather than null, so code that iterates them works on a
            // freshly built instance.
            LBServiceGroups = new List<LBServiceGroup>();
            LBServices = new List<LBService>();
        }
        public List<LBServiceGroup> LBServiceGroups
        {
            get
            {
                return lbServiceGroups;
            }
            set { lbServiceGroups = value; }
        }
        public List<LBService> LBServices
        {
            get
            {
                return lbServices;
            }
            set { lbServices = value; }
        }
        public string State
        {
            get { return state; }
            set { state = value; }
        }
        public long ActiveServices
        {
            get { return activeServices; }
            set { activeServices = value; }
        }
        public string PrimaryIPAddress
        {
            get { return primaryIPAddress; }
            set { primaryIPAddress = value; }
        }
        public ushort PrimaryPort
        {
            get { return primaryPort; }
            set { primaryPort = value; }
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
        public long Connections
        {
            get { return connections; }
            set { connections = value; }
        }
        public long SurgeCount
        {
            get { return surgeCount; }
            set { surgeCount = value; }
        }
        public long HitRate
        {
            get { return hitRate; }
            set { hitRate = value; }
        }
        /// <summary>
        /// The lowercase property name must be used as written by any code that reads or sets it.
        /// </summary>
        public long vServerHealth
        {
            get { return vServerHealthValue; }
            set { vServerHealthValue = value; }
        }
        public long InactiveServers
        {
            get { return inactiveServers; }
            set { inactiveServers = value; }
        }
        public string LBMethod
        {
            get { return lbMethod; }
            set { lbMethod = value; }
        }
        public long SpillOver
        {
            get { return spillOver; }
            set { spillOver = value; }
        }
        public string Protocol
        {
            get { return protocol; }
            set { protocol = value; }
        }
        public string ManagementIP
        {
            get { return managementIP; }
            set { managementIP = value; }
        }
        public override NetScalerType NetScalerType
        {
            // This is a fixed tag, so every LoadBalancer reports the same type no matter what its
            // fields hold.
            get { return NetScalerType.LoadBalancer; }
        }

        public override void UpdateRecord(NetScalerRecord @record)
        {
            // The "as" cast returns null for a record of another type. In that case the method
            // returns early and no field changes.
            var balancer = @record as LoadBalancer;
            if (balancer == null)
                return;
            // Like the collections in LBServiceGroup, both lists are taken by reference. The two
            // LoadBalancer records then share the same list objects, and edits through either one
            // show up in both.
            LBServiceGroups = balancer.LBServiceGroups;
            LBServices = balancer.LBServices;
            // State, address, method and protocol are copied before the counters. Each assignment
            // is independent, so the order does not affect the result.
            State = balancer.State;
            PrimaryIPAddress = balancer.PrimaryIPAddress;
            PrimaryPort = balancer.PrimaryPort;
            LBMethod = balancer.LBMethod;
            Protocol = balancer.Protocol;
            BytesIn = balancer.BytesIn;
            BytesOut = balancer.BytesOut;
            Connections = balancer.Connections;
            SurgeCount = balancer.SurgeCount;
            HitRate = balancer.HitRate;
            vServerHealth = balancer.vServerHealth;
            InactiveServers = balancer.InactiveServers;
            SpillOver = balancer.SpillOver;
            ManagementIP = balancer.ManagementIP;
        }
    }
}
