/*
 * Describes a packet of files queued for upload and kept as a database document: its identity,
 * target table, files, owner ids, schema version, status, timestamp and number of upload tries.
 * Packets order newest first by TimeStamp, and PacketDescriptorData adds an interval summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Database;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class PacketDescription : IDbDocument, IComparer<PacketDescription>, IComparable<PacketDescription>
    {
        public PacketDescription()
        {
        }

        public string ID { get; set; }

        public string TableName { get; set; }

        public IList<FileForUpload> Files2Upload { get; set; }

        public string FolderPath { get; set; }

        public string MonitorId { get; set; }

        public Guid OrgId { get; set; }

        /// <summary>
        /// Written as a version string rather than as an object with separate number fields.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version SchemaVersion { get; set; }

        /// <summary>
        /// Stored as the enum member's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PacketStatusEnum Status { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Sums NumOfRecords over every file and is not serialized. Files2Upload must be set before
        /// this is read.
        /// </summary>
        [JsonIgnore] public int RecordsCount => Files2Upload.Sum(x => x.NumOfRecords);

        public int UploadTries { get; set; }

        [JsonIgnore]
        public long SerializationDuration { get; set; }

        public int CompareTo(PacketDescription other)
        {
            return Compare(this, other);
        }

        /// <summary>
        /// Reversed on purpose, so sorting puts later timestamps first: x at 10:00 and y at 09:00
        /// returns -1, which places x first. A null sorts after any non-null packet.
        /// </summary>
        public int Compare(PacketDescription x, PacketDescription y)
        {
            if (x == null) return 1;
            if (y == null) return -1;
            if (x.TimeStamp < y.TimeStamp) return 1;
            if (x.TimeStamp > y.TimeStamp) return -1;
            return 0;
        }
    }

    public class PacketDescriptorData : PacketDescription
    {
        public PacketDescriptorData()
        {
        }

        public SchemaIntervalSummary IntervalSummery { get; set; }
    }
}
