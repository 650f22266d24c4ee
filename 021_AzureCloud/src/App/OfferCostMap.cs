using CsvHelper.Configuration;

namespace App
{
    /// <summary>
    /// The columns of a cost details report that a usage record reads; headers are matched in
    /// lower case, so "ResourceId" and "resourceId" both bind. Columns a report lacks stay unset.
    /// </summary>
    internal sealed class OfferCostMap : ClassMap<UsageRecord>
    {
        public OfferCostMap()
        {
            Map(r => r.ResourceId).Name("resourceid", "instanceid").Optional();
            Map(r => r.MeterCategory).Name("metercategory").Optional();
            Map(r => r.ProductName).Name("productname", "product").Optional();
            Map(r => r.MeterSubCategory).Name("metersubcategory").Optional();
            Map(r => r.MeterRegion).Name("meterregion").Optional();
            Map(r => r.MeterName).Name("metername").Optional();
            Map(r => r.CostInBillingCurrency).Name("costinbillingcurrency", "cost").Optional();
            Map(r => r.MeterId).Name("meterid").Optional();
            Map(r => r.BillingCurrencyCode).Name("billingcurrencycode").Optional();
            Map(r => r.BillingCurrency).Name("billingcurrency").Optional();
            Map(r => r.ConsumedService).Name("consumedservice").Optional();
        }
    }
}
