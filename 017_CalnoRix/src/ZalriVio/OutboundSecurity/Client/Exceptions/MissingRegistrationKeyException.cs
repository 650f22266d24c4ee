using ZalriVio.Client.Base;

namespace ZalriVio.OutboundSecurity.Client.Exceptions
{
    /// <summary>
    /// A refused personal-access-token call: the organization has no registration key.
    /// </summary>
    public class MissingRegistrationKeyException : BaseProtobufClientException
    {
        public MissingRegistrationKeyException(BaseProtobufClientException e)
            : base(e)
        {
        }
    }
}
