using System;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// The one row of the LicenseUsage virtual table: what the current licence holds and allows.
    /// </summary>
    public class LicenseUsageModelInfo
    {
        public DateTime AAExpirationDate { get; set; }

        public DateTime ClientMetricsExpirationDate { get; set; }

        public string Email { get; set; }

        public int GPServersLimit { get; set; }

        public double ServerCoeff { get; set; }

        public double WorkstationCoeff { get; set; }

        public DateTime VDIDaaSExpirationDate { get; set; }

        public string SalesForceObjectId { get; set; }

        public int Quantity { get; set; }

        public bool IsAAEnabled { get; set; }

        public bool IsClientMetricsEnabled { get; set; }

        public bool IsSizingRecommendationsEnabled { get; set; }

        public bool IsSolveEnabled { get; set; }

        public int NetscalerAppliances { get; set; }

        public string LicenseClass { get; set; }

        public int LicenseUnits { get; set; }

        public int NamedUserUnits { get; set; }

        public int MaxSessions { get; set; }

        public string LicenseVersion { get; set; }

        public DateTime LicenseExpirationDate { get; set; }

        public string LicenseId { get; set; }
    }
}
