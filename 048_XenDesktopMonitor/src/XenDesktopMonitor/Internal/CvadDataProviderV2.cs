/*
 * Supplies version number 2 to the shared CvadDataProviderV2OrV3 base and passes the server
 * address, credentials and unassigned delivery group id straight through.
 */
using System.Net;

namespace XenDesktopMonitor.Internal
{
    class CvadDataProviderV2 : CvadDataProviderV2OrV3
    {
        protected override int VersionNumber
        {
            get
            {
                return 2;
            }
        }

        public CvadDataProviderV2(string serverAddress, NetworkCredential credentials, string unassignedDeliveryGroupId)
            : base(serverAddress, credentials, unassignedDeliveryGroupId)
        { }
    }
}
