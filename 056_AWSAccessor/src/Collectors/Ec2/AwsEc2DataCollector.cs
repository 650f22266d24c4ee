using AwsAccessor.Collectors.Base;
using AwsCollector;
using AwsCollector.DataUnits;

namespace AwsAccessor.Collectors.Ec2
{
    /// <summary>
    /// Scheduled collector of one account's EC2 instances and their costs, over AwsCollectorProvider.
    /// </summary>
    public class AwsEc2DataCollector : AwsDataCollectorBase<AwsEc2ItemWrapper, AwsUnit, AwsEc2FolderWrapper, FolderUnit>
    {
        public AwsEc2DataCollector(AwsDataCollectorCreationParams args) : base(args)
        {
            _provider = new AwsCollectorProvider(_accessKey, _secretKey, _regionDisplay, _serviceUrl, proxy, _detailedInterval, _nonDetailedInterval) { Critical = true };
        }

        protected override AwsEc2ItemWrapper CreateAwsWrapper(AwsUnit item) => new AwsEc2ItemWrapper(item);

        protected override AwsEc2FolderWrapper CreateAwsFolderWrapper(FolderUnit item, string uri) => new AwsEc2FolderWrapper(item, uri);

        /// <summary>
        /// Terminated instances are not reported as added or updated; they are reported deleted once
        /// they leave the account's list.
        /// </summary>
        protected override bool ShouldUpdate(AwsUnit awsItem) => awsItem.State != "terminated";
    }
}
