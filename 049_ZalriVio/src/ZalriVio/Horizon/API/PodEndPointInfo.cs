using System.Linq;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Pod Endpoint's info, which is mapped from Horizon View 'endpointWrapper' API
    /// </summary>
    public class PodEndPointInfo
    {
        /// <summary>
        /// Empty constructor for JSON mapping; RoundtripTime is nullable because it may be absent.
        /// </summary>
        public PodEndPointInfo()
        {
        }
        public bool IsOnline { get; set; }
        public string Status { get; set; }
        public long? RoundtripTime { get; set; }
    }
}
