/*
 * Shapes of the license JSON returned by the license service, mapped by snake_case names for
 * Newtonsoft.Json deserialization; a license carries its dates, quantity, status, type and a list
 * of features.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.LicenseManager
{
    public class DexLicenseData
    {
        [JsonProperty("salesforce_quote_id")]
        public string SalesForceQuoteId { get; set; }

        [JsonProperty("org_id")]
        public string OrgId { get; set; }

        /// <summary>
        /// Dates stay as raw strings, so nothing parses or checks their format during
        /// deserialization.
        /// </summary>
        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("end_date")]
        public string EndDate { get; set; }

        [JsonProperty("expire_date")]
        public string ExpireDate { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("amount_type")]
        public string AmountType { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("features")]
        public List<Feature> Features { get; set; }
    }

    public class Feature
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Nullable, unlike the license-level Amount, so a feature without an amount stays null
        /// instead of becoming 0.
        /// </summary>
        [JsonProperty("amount")]
        public int? Amount { get; set; }

        [JsonProperty("amount_type")]
        public string AmountType { get; set; }

        [JsonProperty("version")]
        public int Version { get; set; }
    }
}
