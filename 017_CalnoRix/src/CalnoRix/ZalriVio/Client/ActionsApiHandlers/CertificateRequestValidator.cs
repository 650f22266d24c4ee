/*
 * Validates a signed request by passing its publicKey to the injected key validator; a rejected
 * key is tied to the InvalidCertificate error code.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class CertificateRequestValidator : RequestValidatorBase<SignedRequest>
    {
        private readonly IPublicKeyValidator _keyValidator;
        public CertificateRequestValidator(IPublicKeyValidator keyValidator)
        {
            _keyValidator = keyValidator;
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidCertificate;

        protected override bool IsValid(SignedRequest request)
        {
            return _keyValidator.IsValid(request.publicKey);
        }
    }
}
