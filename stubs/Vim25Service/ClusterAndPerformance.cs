// Stands in for the vim25 web-service assembly: the cluster configuration and the performance
// manager's data objects, with the members vCenterAccessor reads and sends.
using System;
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlType(Namespace = "urn:vim25")]
    public class ClusterConfigInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vim25")]
    public class ClusterConfigInfoEx : DynamicData
    {
        public VsanClusterConfigInfo vsanConfigInfo;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VsanClusterConfigInfo : DynamicData
    {
        public bool enabled;

        public VsanClusterConfigInfoHostDefaultInfo defaultConfig;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VsanClusterConfigInfoHostDefaultInfo : DynamicData
    {
        public string uuid;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class PerfCounterInfo : DynamicData
    {
        public int key;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class PerfProviderSummary : DynamicData
    {
        public ManagedObjectReference entity;

        public int refreshRate;
    }

    /// <summary>
    /// A counter of an entity, for one instance ("" is the entity as a whole).
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class PerfMetricId : DynamicData
    {
        public int counterId;

        public string instance;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class PerfQuerySpec : DynamicData
    {
        public ManagedObjectReference entity;

        public int maxSample;

        [XmlIgnore]
        public bool maxSampleSpecified;

        [XmlElement("metricId")]
        public PerfMetricId[] metricId;

        public int intervalId;

        [XmlIgnore]
        public bool intervalIdSpecified;
    }

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(PerfEntityMetric))]
    public class PerfEntityMetricBase : DynamicData
    {
        public ManagedObjectReference entity;
    }

    /// <summary>
    /// The samples of one entity: a series of values for each metric asked for.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class PerfEntityMetric : PerfEntityMetricBase
    {
        [XmlElement("value")]
        public PerfMetricSeries[] value;
    }

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(PerfMetricIntSeries))]
    public class PerfMetricSeries : DynamicData
    {
        public PerfMetricId id;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class PerfMetricIntSeries : PerfMetricSeries
    {
        [XmlElement("value")]
        public long[] value;
    }
}
