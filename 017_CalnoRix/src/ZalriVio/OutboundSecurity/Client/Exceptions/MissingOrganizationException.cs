using ZalriVio.Client.Base;

namespace ZalriVio.OutboundSecurity.Client.Exceptions
{
    /// <summary>
    /// A refused personal-access-token call: the organization of the request is unknown to the service.
    /// </summary>
    public class MissingOrganizationException : BaseProtobufClientException
    {
        public MissingOrganizationException(BaseProtobufClientException e)
            : base(e)
        {
        }
    }
}
