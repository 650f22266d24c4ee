/*
 * Carries one credential record as a plain data holder with public settable properties and no
 * behavior, grouping its identity and naming fields, the user and site it belongs to, and flags
 * describing its kind and status.
 */
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class CredentialsData
    {
        public string Key { get; set; }
        public bool IsSSH { get; set; }
        public bool IsCloud { get; set; }
        public string DisplayName { get; set; }
        public string FriendlyName { get; set; }
        public string Account { get; set; }
        public string SiteId { get; set; }
        public bool IsAssociatedWithDeletedSite { get; set; }
        public string UserName { get; set; }
        public string UserDomain { get; set; }
        public string SiteName { get; set; }
        public string CopiedFrom { get; set; }
        public bool IsRedundante { get; set; }
        public CloudCredentialType CloudCredentialType { get; set; }
    }
}
