/*
 * JSON shapes for a response carrying a verified email and a list of customers, each customer
 * holding its own sites. Every property maps to a JSON name identical to the property's own name.
 */
using Newtonsoft.Json;

namespace ObviNex.API.Messages
{
    public class MeResponse
    {
        [JsonProperty("VerifiedEmail")]
        public string VerifiedEmail { get; set; }
        [JsonProperty("Customers")]
        public Customer[] Customers { get; set; }
    }
    public class Customer
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
        [JsonProperty("Sites")]
        public MeSite[] Sites { get; set; }
    }

    public class MeSite
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("Name")]
        public string Name { get; set; }
    }
}
