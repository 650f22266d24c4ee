/*
 * Maps the applianceStats block of an XML stats document onto typed properties for XmlSerializer,
 * with CpuDetailedStats holding the CPU breakdown nested inside it. Each property binds to the
 * child element named in its attribute. A missing element leaves the property at its default: zero
 * for numbers, null for the nested breakdown.
 */
using System.Xml.Serialization;

namespace ZalriVio.Horizon.API.Uag
{
    public class ApplianceStats
    {
        /// <summary>
        /// Integer properties such as this one need whole-number text, and a fractional value makes
        /// the whole document fail to deserialize. The float properties accept fractional values.
        /// </summary>
        [XmlElement("cpuCores")]
        public int CpuCores { get; set; }

        [XmlElement("totalCpuLoadPercent")]
        public float TotalCpuLoadPercent { get; set; }

        [XmlElement("cpuRunQueue")]
        public int CpuRunQueue { get; set; }

        [XmlElement("memoryPageInRate")]
        public float MemoryPageInRate { get; set; }

        [XmlElement("memoryPageOutRate")]
        public float MemoryPageOutRate { get; set; }

        [XmlElement("totalMemoryMb")]
        public int TotalMemoryMb { get; set; }

        [XmlElement("freeMemoryMb")]
        public int FreeMemoryMb { get; set; }

        [XmlElement("usedDiskSpacePercentage")]
        public float UsedDiskSpacePercentage { get; set; }

        [XmlElement("diskLatency")]
        public float DiskLatency { get; set; }

        [XmlElement("diskQueueLength")]
        public float DiskQueueLength { get; set; }

        [XmlElement("usedHeapMemoryPercentage")]
        public float UsedHeapMemoryPercentage { get; set; }

        /// <summary>
        /// Null when the response has no cpuDetailedStats element, so check it before reading the
        /// breakdown.
        /// </summary>
        [XmlElement("cpuDetailedStats")]
        public CpuDetailedStats CpuDetailedStats { get; set; }
    }

    public class CpuDetailedStats
    {
        [XmlElement("idle")]
        public float Idle { get; set; }

        [XmlElement("ioWait")]
        public float IoWait { get; set; }

        [XmlElement("irq")]
        public float Irq { get; set; }

        [XmlElement("nice")]
        public float Nice { get; set; }

        [XmlElement("softIrq")]
        public float SoftIrq { get; set; }

        [XmlElement("steal")]
        public float Steal { get; set; }

        [XmlElement("system")]
        public float System { get; set; }

        [XmlElement("user")]
        public float User { get; set; }
    }
}
