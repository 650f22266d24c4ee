using System;

namespace AzureCloud.API.Models.Health
{
    /// <summary>
    /// Availability status of one resource as the resource health list gives it; lower-case
    /// members keep the JSON property casing.
    /// </summary>
    public class HealthRecord : AzureBaseDataItem, IIdentifiable
    {
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Id { get; set; }
        public string name { get; set; }
        public string Type { get; set; }
        public string location { get; set; }
        public Properties properties { get; set; }

        public class Properties
        {
            public string availabilityState { get; set; }
            public string summary { get; set; }
            public string reasonType { get; set; }
            public DateTime? occuredTime { get; set; }
            public DateTime? reportedTime { get; set; }
        }
    }
}
