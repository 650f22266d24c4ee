/*
 * Supplies a fixed mapping from XD record category names to integer codes, from "XD_Site" as 0 to
 * "XD_Application_Instances" as 6, for activity-type queries built on ActivityTypeForQuery.
 */
namespace CalnoRix.ZalriVio.Client.InformationSources.Factories
{
    using CalnoRix.ZalriVio.Communication.Data;
    using System.Collections.Generic;
    using RecordEventType = PRINENOR.Package.RecordEventType;

    internal class XD_ActivityType_For_Query : ActivityTypeForQuery
    {
        public XD_ActivityType_For_Query(RecordEventType recordEventType) : base(recordEventType)
        { }

        /// <summary>
        /// A new dictionary is built on every call, and keys use the default case-sensitive
        /// comparer, so "xd_site" would not match.
        /// </summary>
        protected override Dictionary<string, int> InitializeMapping()
        {
            return new Dictionary<string, int>
            {
                { "XD_Site", 0 },
                { "XD_DeliveryGroups", 1 },
                { "XD_Brokers", 2 },
                { "XD_VDA", 3 },
                { "XD_Sessions", 4 },
                { "XD_Applications", 5 },
                { "XD_Application_Instances", 6 }
            };
        }
    }
}
