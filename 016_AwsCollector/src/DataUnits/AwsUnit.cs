using System;

namespace AwsCollector.DataUnits
{
    /// <summary>
    /// Plain mutable data holder made only of auto-properties, with no constructor or checks, so
    /// any field left unassigned keeps its type default: null for strings, 0 for numbers, false for
    /// EBSOptimized and DateTime.MinValue for every DateTime field.
    /// </summary>
    public class AwsUnit
    {
        public string Name { get; set; }

        public string InstanceId { get; set; }

        public string Platform { get; set; }

        public string RootDeviceName { get; set; }

        public int RootDeviceSize { get; set; }

        /// <summary>
        /// The cost fields are independent doubles with no currency or time unit fixed by this
        /// class.
        /// </summary>
        public double EC2Cost { get; set; }

        public double StorageCost { get; set; }

        public double SnapshotCost { get; set; }

        public double ElasticIPCost { get; set; }

        public double RICost { get; set; }

        /// <summary>
        /// NumberOfDaysToExperation and ExperationDate are set separately; nothing here derives one
        /// from the other or keeps them consistent.
        /// </summary>
        public int NumberOfDaysToExperation { get; set; }

        public DateTime ExperationDate { get; set; }

        public DateTime StartDate { get; set; }

        public double CatalogPrice { get; set; }

        /// <summary>
        /// TotalCostPerHour is stored rather than computed from the cost fields above, so it
        /// changes only when assigned directly.
        /// </summary>
        public double TotalCostPerHour { get; set; }

        public string InstanceType { get; set; }

        public string Region { get; set; }

        public string AvailabilityZone { get; set; }

        public string LifeCycle { get; set; }

        public string AccountName { get; set; }

        /// <summary>
        /// Tags, the security group fields and the network interface fields are single strings, so
        /// any list of values has to be held as one string.
        /// </summary>
        public string Tags { get; set; }

        public string State { get; set; }

        public int Cpu { get; set; }

        public double Memory { get; set; }

        public string PublicDNS { get; set; }

        public string PublicIp { get; set; }

        public string PrivateDNS { get; set; }

        public string PrivateIP { get; set; }

        public string KeyName { get; set; }

        /// <summary>
        /// MonitoringEnabled, SourceDestCheck and TerminationProtection are strings, unlike the
        /// bool EBSOptimized, so their values are not limited to true or false.
        /// </summary>
        public string MonitoringEnabled { get; set; }

        public DateTime LaunchTime { get; set; }

        public string SecurityGroupsID { get; set; }

        public string SecurityGroupsName { get; set; }

        public string VPC_ID { get; set; }

        public string SubnetId { get; set; }

        public string NetworkInterfaces { get; set; }

        public string NetworkInterfacesStatus { get; set; }

        public string NetworkInterfacesDescription { get; set; }

        public string NetworkInterfacesAttachment { get; set; }

        public string NetworkInterfacesMac { get; set; }

        public string SourceDestCheck { get; set; }

        public string ClassicLink { get; set; }

        public bool EBSOptimized { get; set; }

        public string RootDeviceType { get; set; }

        public string ElasticIp { get; set; }

        /// <summary>
        /// With no event assigned this reads DateTime.MinValue, which is the only way to tell an
        /// unset date here.
        /// </summary>
        public DateTime ScheduledEventsDate { get; set; }

        public string ScheduledEventCode { get; set; }

        public string ScheduledEventDescription { get; set; }

        public string AMI_ID { get; set; }

        public string IAM_Role { get; set; }

        public string Owner { get; set; }

        public string TerminationProtection { get; set; }

        public string KernelID { get; set; }

        public string RAM_Disk_ID { get; set; }

        public string PlacementGroup { get; set; }

        public string Virtualization { get; set; }

        public string Reservation { get; set; }

        public int AMI_LaunchIndex { get; set; }

        public string Tenancy { get; set; }

        public string HostId { get; set; }

        public string Affinity { get; set; }

        public string StateTransitionReason { get; set; }

        public DateTime StateTransitionTime { get; set; }

        /// <summary>
        /// ImagePlatform is typed separately from the string Platform, and nothing here keeps the
        /// two in step.
        /// </summary>
        public AwsPlatforms ImagePlatform { get; set; }

        public string SystemStatus { get; set; }

        public string InstanceStatus { get; set; }

        public int alarmOk { get; set; }

        public int alarmData { get; set; }

        public int alarmAlarm { get; set; }

        /// <summary>
        /// Only these five metrics carry CriticalCloudWatchMetric, so code that picks properties by
        /// that attribute sees them and not VolumeWriteOps or VolumeReadOps.
        /// </summary>
        [CriticalCloudWatchMetric]
        public double CPUUtilization { get; set; }
        
        [CriticalCloudWatchMetric]
        public double DiskReadOps { get; set; }

        [CriticalCloudWatchMetric]
        public double DiskWriteOps { get; set; }

        [CriticalCloudWatchMetric]
        public double NetworkIn { get; set; }

        [CriticalCloudWatchMetric]
        public double NetworkOut { get; set; }

        public double VolumeWriteOps { get; set; }

        public double VolumeReadOps { get; set; }
    }
}
