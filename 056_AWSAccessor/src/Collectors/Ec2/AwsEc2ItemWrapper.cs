using AwsCollector.DataUnits;
using AWSAccessor;

namespace AwsAccessor.Collectors.Ec2
{
    /// <summary>
    /// An EC2 instance as the scheduled collector reports it: the instance wrapper of the EC2
    /// collector, under the record contract of AwsDataCollectorBase.
    /// </summary>
    public class AwsEc2ItemWrapper : AwsUnitWrapper, AwsAccessor.Collectors.Base.IAwsRecordWrapper
    {
        public AwsEc2ItemWrapper(AwsUnit unit) : base(unit)
        {
        }
    }
}
