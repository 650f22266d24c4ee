namespace Calnorix.ZalriVio.Master.Client
{
    /// <summary>
    /// Who asks the master service: the organization, the calling client (or monitor) and, in
    /// independent-sites mode, its site.
    /// </summary>
    public class Identifier
    {
        public System.Guid OrganizationId { get; set; }
        public string OrganizationName { get; set; }
        public System.Guid ClientId { get; set; }
        public bool IsMonitor { get; set; }
        public System.Guid MonitorId { get; set; }
        public bool IsVMwareCustomer { get; set; }
        public string NotifierDescription { get; set; }
        public System.Guid SiteId { get; set; }

        public override string ToString()
        {
            return string.Format("Org={0} Client={1} Monitor={2} IsMonitor={3} Site={4}", OrganizationId, ClientId, MonitorId, IsMonitor, SiteId);
        }
    }
}
