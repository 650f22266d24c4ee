namespace ZalriVio.Horizon.API
{
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    /// <summary>
    /// Pod data, which is mapped from Horizon View 'globalData' API
    /// </summary>
    public class PodData
    {
    
        /// <summary>
        /// Empty constructor for JSON mapping; ConnectionServers stays null until set.
        /// </summary>
        public PodData()
        {
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public List<string> ConnectionServers { get; set; }
    }
}
