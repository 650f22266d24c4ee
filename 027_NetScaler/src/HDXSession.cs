/*
 * Models an HDX session record. Its identity extends the base identity with the destination IP,
 * source IP and client port. UpdateRecord copies the session fields from another HDXSession.
 */
namespace NetScaler
{
    public class HDXSession : NetScalerRecord
    {
        public HDXSession()
        {
        }

        public string Domain { get; set; }
        public string SourceIP { get; set; }
        public string DestinationIP { get; set; }
        public ushort? Port { get; set; }
        public ushort? ClientPort { get; set; }
        public override NetScalerType NetScalerType
        {
            get { return NetScalerType.HDXSession; }
        }

        public override string Identity
        {
            get
            {
                return base.Identity + "@" + DestinationIP + "@" + SourceIP + string.Format("@{0}",ClientPort);
            }
        }

        public string ManagementIP { get; set; }

        public override void UpdateRecord(NetScalerRecord record)
        {
            var asSession = record as HDXSession;
            // Input of any other record type leaves this session unchanged.
            if (asSession == null)
                return;

            this.ManagementIP = asSession.ManagementIP;
            this.Domain = asSession.Domain;
            this.SourceIP = asSession.SourceIP;
            this.DestinationIP = asSession.DestinationIP;
            this.Port = asSession.Port;
            this.ClientPort = asSession.ClientPort;
        }
    }
}
