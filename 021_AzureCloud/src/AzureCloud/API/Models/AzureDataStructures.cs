using Newtonsoft.Json;

namespace AzureCloud.API.Models
{
    public class AzureDataStructures
    {
        public AzureDataStructures() { }
        /// <summary>
        /// Nested types, so they are referenced as AzureDataStructures.StringSubResource.
        /// </summary>
        public class StringSubResource
        {
            //The fully qualified path, specifically the resource id.
            public string id { get; set; }
        }

        /// <summary>
        /// Same id name as StringSubResource but numeric; a text id will not bind here.
        /// </summary>
        public class IntSubResource
        {
            //The alias name, or the resource int id.
            public int id { get; set; }
        }
    }
}
