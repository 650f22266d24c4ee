/*
 * A mutable record of a reserved instance's prices, instance count, duration, start and expiration
 * times and availability zone. It has no logic and is filled through its setters.
 */
using System;
using Amazon.EC2.Model;

namespace AwsCollector
{
    public class ReservedInstancePricing
    {
        public ReservedInstancePricing()
        { }

        public double UsagePrice { get; set; }
        public double RecurringCharges { get; set; }
        public int UsedInstances { get; set; }
        public double UpfrontPrice { get; set; }
        public long Duration { get; set; }
        public DateTime ExperiationTime { get; set; }
        public DateTime StartTime { get; set; }
        public string AvailabiltyZone { get; set; }


    }
}
