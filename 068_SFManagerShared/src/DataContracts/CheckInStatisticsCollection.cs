/*
 * Carries a batch of CheckInStatistics as one serializable message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace SFManager.Shared.DataContracts
{
    [DataContract]
    public class CheckInStatisticsCollection
    {
        public CheckInStatisticsCollection()
        {
            // Starts empty rather than null, but deserialization does not run this constructor.
            this.Statistics = new List<CheckInStatistics>();
        }

        [DataMember]
        public List<CheckInStatistics> Statistics { get; set; }

    }
}
