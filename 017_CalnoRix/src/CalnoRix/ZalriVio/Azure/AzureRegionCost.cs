namespace CalnoRix.ZalriVio.Azure
{
    /// <summary>
    /// The month-to-date cost of an Azure region in one currency, as the collectors report it
    /// (JSON) and the folder stats sum it.
    /// </summary>
    public class AzureRegionCost
    {
        public string Region { get; set; }

        public string Currency { get; set; }

        public double Cost { get; set; }
    }
}
