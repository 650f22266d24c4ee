/*
 * Gathers the results for one EC2 instance: the instance, its reservation, volume pricing keyed by
 * string, addresses, a status event, metric requests, two status strings, three alarm counters and
 * the image platform. It has no logic, and the counters start at zero until set.
 */
using Amazon.EC2.Model;
using Amazon.CloudWatch.Model;
using System.Collections.Generic;


namespace AwsCollector.DataUnits
{
    public class EC2Responses
    {
        public Instance InstaceResponse { get; set; }
        public Dictionary<string, VolumePricing> VolumeResponse { get; set; }
        public List<Address> AddressResponse { get; set; }
        public Reservation ReserverationResponse { get; set; }
        public InstanceStatusEvent EventResponse { get; set; }
        public Dictionary<string, GetMetricStatisticsRequest> requests { get; set; }
        public GetMetricStatisticsRequest request { get; set; }
        public string SystemStatus { get; set; }
        public string InstanceStatus { get; set; }
        public int alarmOK { get; set; }
        public int alarmData { get; set; }
        public int alarmAlarm { get; set; }
        public AwsPlatforms ImagePlatform { get; set; }

    }
}
