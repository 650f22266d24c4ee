/*
 * Defines the abstract base for Horizon monitoring records and two gateway-related records built
 * on it. Each subclass reports a fixed HorizonType and implements UpdateRecord. UpdateRecord
 * refreshes the instance in place from another record of the same subtype and ignores any other
 * input.
 */
using System;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Uag;

namespace HorizonCommon.HorizonObjects
{
    public abstract class HorizonRecord
    {
        /// <summary>
        /// Both constants are -1, one as a float and one as an int, so fields of either numeric
        /// type can use them.
        /// </summary>
        public const float NA = -1;
        public const int NA_INT = -1;

        public string Id { get; set; }
        public string Name { get; set; }
        public Guid GeneratedGuid { get; set; }
        public string ParentGuid { get; set; }

        public abstract HorizonType HorizonType { get; }
        /// <summary>
        /// Falls back to an empty string when Id is null, so callers always get a non-null string.
        /// </summary>
        public virtual string Identity => this.Id ?? string.Empty;

        public abstract void UpdateRecord(HorizonRecord record);

        /// <summary>
        /// Formats GeneratedGuid with Guid's default hyphenated format.
        /// </summary>
        public string GetGuidString()
        {
            return GeneratedGuid.ToString();
        }
    }

    public class HorizonUag : HorizonRecord
    {
        public override HorizonType HorizonType { get { return HorizonType.Uag; } }
        public string Address { get; set; }
        public MonitorGatewayData MonitorGatewayData { get; set; }
        public UagStatsResponse Stats { get; set; }
        public ZalriVio.Horizon.API.Uag.Contracts.SystemConfigResponse SystemConfig { get; set; }
        public IReadOnlyCollection<ZalriVio.Horizon.API.Uag.Contracts.AdminUserInfo> AdminUsers { get; set; }
        public IReadOnlyCollection<ZalriVio.Horizon.API.Uag.Contracts.EdgeServiceSettings> EdgeServiceSettings { get; set; }

        /// <summary>
        /// Unlike the farm record, this copies Id as well as Name. A null or non-HorizonUag
        /// argument returns with no change.
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            var hzUag = record as HorizonUag;
            if (hzUag == null) return;

            this.Id = hzUag.Id;
            this.Name = hzUag.Name;
            this.Address = hzUag.Address;
            this.MonitorGatewayData = hzUag.MonitorGatewayData;
            this.Stats = hzUag.Stats;
            this.SystemConfig = hzUag.SystemConfig;
            this.AdminUsers = hzUag.AdminUsers;
            this.EdgeServiceSettings = hzUag.EdgeServiceSettings;
        }
    }

    /// <summary>
    /// UagId and UagName hold the related gateway's id and name as plain strings. Nothing here
    /// checks that a matching HorizonUag exists.
    /// </summary>
    public class HorizonUagNic : HorizonRecord
    {
        public override HorizonType HorizonType { get { return HorizonType.UagNic; } }
        public UagNicData NicData { get; set; }
        public string UagId { get; set; }
        public string UagName { get; set; }

        public override void UpdateRecord(HorizonRecord record)
        {
            var hzUagNic = record as HorizonUagNic;
            if (hzUagNic == null) return;

            this.Id = hzUagNic.Id;
            this.Name = hzUagNic.Name;
            this.NicData = hzUagNic.NicData;
            this.UagId = hzUagNic.UagId;
            this.UagName = hzUagNic.UagName;
        }
    }
}
