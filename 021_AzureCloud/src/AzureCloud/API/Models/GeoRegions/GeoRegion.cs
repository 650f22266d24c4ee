using System;

namespace AzureCloud.API.Models.GeoRegions
{
    /// <summary>
    /// One geographic region of the web sites provider's region list; lower-case members keep
    /// the JSON property casing.
    /// </summary>
    public class GeoRegion : AzureBaseDataItem, IIdentifiable
    {
        public Guid DataCollectorGeneratedGUID { get; set; }
        public string Id { get; set; }
        public string name { get; set; }
        public string Type { get; set; }
        public Properties properties { get; set; }

        public class Properties
        {
            public string name { get; set; }
            public string displayName { get; set; }
            public string orgDomain { get; set; }
        }
    }
}
