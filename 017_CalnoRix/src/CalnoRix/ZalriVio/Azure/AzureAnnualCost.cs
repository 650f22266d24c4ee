namespace CalnoRix.ZalriVio.Azure
{
    /// <summary>
    /// The Azure cost of one month in one currency, as the collectors report it (JSON) and the
    /// folder stats sum it.
    /// </summary>
    public class AzureAnnualCost
    {
        public string Month { get; set; }

        public string Currency { get; set; }

        public double Cost { get; set; }
    }
}
