/*
 * Models a subscription's usage record for one location, with its current value, limit, unit and
 * name, and the source item that addresses the per-region usages list. Usage builds its Id from
 * subscription, location and name, while UsagesSourceItem builds its path from subscription and
 * region.
 */
using System;
using App;

namespace AzureCloud.API.Models.Usages
{
    public class Usage : AzureBaseDataItem, IIdentifiable
    {
        private Guid _dataCollectorGeneratedGUID;
        private int _currentValue;
        private int _limit;

        public class UsageName
        {
            public string localizedValue;
            public string value;
        }

        private string _unit;
        private string _location;
        private string _subscriptionId;

        public Guid DataCollectorGeneratedGUID { get => _dataCollectorGeneratedGUID; set => _dataCollectorGeneratedGUID = value; }
        public int currentValue { get => _currentValue; set => _currentValue = value; }
        public int limit { get => _limit; set => _limit = value; }
        /// <summary>
        /// LocalizedValue and Value read through name, so name must be set before either of them,
        /// or Id, is read.
        /// </summary>
        public string LocalizedValue => name.localizedValue;
        public string Value => name.value;
        public string Unit { get => _unit; set => _unit = value; }
        public string Location { get => _location; set => _location = value; }
        public string SubscriptionId { get => _subscriptionId; set => _subscriptionId = value; }
        public UsageName name;
        /// <summary>
        /// Example: SubscriptionId sub1, Location westus and name.value cores give
        /// sub1/westus/cores.
        /// </summary>
        public string Id => SubscriptionId + "/" + Location + "/" + Value;
        public string Type => "Usage";
    }

    public class UsagesSourceItem : BaseSourceItem
    {
        private readonly string _regionName;

        public UsagesSourceItem(string subscriptionId, string regionName) : base(subscriptionId)
        {
            _regionName = regionName;
        }

        public string RegionName => _regionName;

        public override AzureDataType DataType => AzureDataType.Usages;

        public override string Id => PathHelpers.JoinPaths(new[] { ParentId, $"usages" });

        /// <summary>
        /// The region path sits under the Compute provider's locations, and Id appends usages to
        /// it.
        /// </summary>
        public override string ParentId => PathHelpers.JoinPaths(new[] { "subscriptions", SubscriptionId, "providers/Microsoft.Compute/locations", RegionName });

        protected override string GetKeyPartWithoutTypeName() =>
            SubscriptionId + RegionName;
    }
}
