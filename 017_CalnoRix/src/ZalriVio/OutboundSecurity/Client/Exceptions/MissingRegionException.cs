using ZalriVio.Client.Base;

namespace ZalriVio.OutboundSecurity.Client.Exceptions
{
    /// <summary>
    /// A refused personal-access-token call: the organization has no region assigned.
    /// </summary>
    public class MissingRegionException : BaseProtobufClientException
    {
        public MissingRegionException(BaseProtobufClientException e)
            : base(e)
        {
        }
    }
}
