/*
 * Maps a FederationPod onto a Pod, copying its id, site id, endpoints, local-pod flag and
 * description. A null pod is logged as a warning and returns null.
 */
using log4net;
using ZalriVio.Horizon.API;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts a FederationPod to a Pod object
    /// </summary>
    public class PodConverter : IConverter<Pod, FederationPod>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.PodConverter");

        public Pod Convert(FederationPod pod)
        {
            if (pod == null)
            {
                m_log.Warn("FederationPod is null, cannot convert to Pod object.");
                return null;
            }
            
            // The pod's Name becomes DisplayName, and LocalPod becomes IsLocalPod.
            Pod res = new Pod
            {
                Id = pod.Id,
                SiteId = pod.SiteId,
                DisplayName = pod.Name,
                EndpointList = pod.Endpoints,
                IsLocalPod = pod.LocalPod,
                Description = pod.Description
            };

            return res;
        }
    }
}
