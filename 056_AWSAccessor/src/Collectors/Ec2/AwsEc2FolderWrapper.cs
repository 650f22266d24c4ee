using AwsCollector.DataUnits;
using AWSAccessor;

namespace AwsAccessor.Collectors.Ec2
{
    /// <summary>
    /// The account folder of one EC2 refresh: the folder wrapper of the EC2 collector, under the
    /// record contract of AwsDataCollectorBase.
    /// </summary>
    public class AwsEc2FolderWrapper : AwsFolderWrapper, AwsAccessor.Collectors.Base.IAwsRecordWrapper
    {
        public AwsEc2FolderWrapper(FolderUnit unit, string serviceUrl) : base(unit, serviceUrl)
        {
        }
    }
}
