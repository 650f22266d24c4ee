/*
 * Client-side description of a notifier. The web-service adapter fills every member except SiteId
 * and the two independent-sites values.
 */
namespace Calnorix.ZalriVio.Master.Client
{
    public class NotifierDescriptor
    {
        public bool IsMonitor { get; set; }
        public string NotifierDescription { get; set; }
        public string ClientId { get; set; }
        public System.Guid SiteId { get; set; }
        /// <summary>
        /// A public field, unlike the other members, which are auto-properties.
        /// </summary>
        public bool IsOfflineNotation;
        public System.Guid MonitorId { get; set; }
        public long StartTime { get; set; }
        public bool IsIndependentSitesMode { get; set; }
        public long IsIndependentSitesModeSqn { get; set; }
        
        /// <summary>
        /// Builds a new instance on each access, so changes to one Empty result do not affect
        /// another.
        /// </summary>
        public static NotifierDescriptor Empty => new NotifierDescriptor();
    }
}
