/*
 * Holds one usage record as plain settable properties with no logic or checks, so any string may
 * stay null.
 */
namespace App
{
    using System;

    internal class UsageRecord
    {
        public string ResourceId { get; set; }
        public string MeterCategory { get; set; }
        public string ProductName { get; set; }
        public string MeterSubCategory { get; set; }
        public string MeterRegion { get; set; }
        public string MeterName { get; set; }
        /// <summary>
        /// Decimal keeps currency amounts exact in base ten and reads zero when never set.
        /// </summary>
        public decimal CostInBillingCurrency { get; set; }
        public Guid MeterId { get; set; }
        public string BillingCurrencyCode { get; set; }
        public string BillingCurrency { get; set; }
        public string ConsumedService { get; set; }
    }
}
