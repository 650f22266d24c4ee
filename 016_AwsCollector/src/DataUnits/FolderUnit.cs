/*
 * Carries cost totals for one account: instance, storage, snapshot and elastic IP costs, detached
 * resources, reserved-instance charges and next expiration, and unutilized counts with their cost.
 * Numbers start at zero and NextRiExpiration at DateTime.MinValue until assigned.
 */
using System;

namespace AwsCollector.DataUnits
{
    public class FolderUnit
    {
        public string AccountName { get; set; }
        public double EC2Cost { get; set; }
        public double StorageCost { get; set; }
        public double DetachedStorage { get; set; }
        public double DetachedSnapshots { get; set; }
        public double SnapshotCost { get; set; }
        public double ElasticIPCost { get; set; }
        public double DetachedElasticIp { get; set; }
        public double RIRecurringCharges { get; set; }
        public double RIUpFrontCOST { get; set; }
        public int DaysToExpiration { get; set; }
        public int NumOfUnUtilized { get; set; }
        public double CostOfUnUtilized { get; set; }
        public DateTime NextRiExpiration { get; set; }
        public double TotalCostPerHour { get; set; }

    }
}
