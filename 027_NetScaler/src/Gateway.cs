using System;
using System.Collections.Generic;

namespace NetScaler
{
    public class Gateway : NetScalerRecord
    {
        public Gateway()
        {
            STAs = new List<STA>();
        }
        public override NetScalerType NetScalerType
        {
            get { return NetScalerType.Gateway; }
        }
        public List<STA> STAs { get; set; }
        /// <summary>
        /// Get the State of the gateway
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// Get the IPAddress of the gateway
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// Get the Port of the gateway
        /// </summary>
        public ushort Port { get; set; }
        /// <summary>
        /// Get the current users of the gateway
        /// </summary>
        public uint? CurrentUsers { get; set; }
        /// <summary>
        /// Get the requests rate of the gateway
        /// </summary>
        public long RequestsRate { get; set; }
        /// <summary>
        /// Get the resoinses rate of the gateway
        /// </summary>
        public long ResponsesRate { get; set; }
        /// <summary>
        /// Get the Bytes out usage of the gateway
        /// </summary>
        public long BytesOut { get; set; }
        /// <summary>
        /// Get the Bytes in usage of the gateway
        /// </summary>
        public long BytesIn { get; set; }

        public string LDAPServer { get; set; }
        public string LDAPServerPort { get; set; }
        public string LDAPAdministratorBind { get; set; }
        public string CertificateName { get; set; }
        /// <summary>
        /// Defaults to DateTime.MinValue when never set, since the type is not nullable.
        /// </summary>
        public DateTime CertificateExpirationDate { get; set; }
        public string PolicyName { get; set; }
        public string StoreFrontAddress { get; set; }
        public string SSODomain { get; set; }
        public string ICAProxy { get; set; }
        /// <summary>
        /// Null when the day count is not known.
        /// </summary>
        public int? DaysUntilcertificateexpiration { get; set; }
        public string ManagementIP { get; set; }
        public string TimeZone { get; set; }

        /// <summary>
        /// Overwrites every reading from a fresh Gateway. A record of any other type is ignored
        /// without error. Name, NetScalerName, GeneratedGuid and ParentGuid are kept.
        /// </summary>
        public override void UpdateRecord(NetScalerRecord record)
        {
            Gateway  gateway = record as Gateway;
            if (gateway == null)
                return;
            // The incoming list is shared, not copied, so later changes to it show up in both
            // records.
            this.STAs = gateway.STAs;
            this.ManagementIP = gateway.ManagementIP;
            this.State = gateway.State;
            this.IPAddress = gateway.IPAddress;
            this.Port = gateway.Port;
            this.CurrentUsers = gateway.CurrentUsers;
            this.RequestsRate = gateway.RequestsRate;
            this.ResponsesRate = gateway.ResponsesRate;
            this.BytesOut = gateway.BytesOut;
            this.BytesIn = gateway.BytesIn;
            this.LDAPServer = gateway.LDAPServer;
            this.LDAPServerPort = gateway.LDAPServerPort;
            this.LDAPAdministratorBind = gateway.LDAPAdministratorBind;
            this.CertificateName = gateway.CertificateName;
            // DaysUntilcertificateexpiration is copied as given rather than worked out from this
            // date, so keep the two in step at the source.
            this.CertificateExpirationDate = gateway.CertificateExpirationDate;
            this.PolicyName = gateway.PolicyName;
            this.StoreFrontAddress = gateway.StoreFrontAddress;
            this.SSODomain = gateway.SSODomain;
            this.ICAProxy = gateway.ICAProxy;
            this.DaysUntilcertificateexpiration = gateway.DaysUntilcertificateexpiration;
            this.TimeZone = gateway.TimeZone;
        }
    }
}
