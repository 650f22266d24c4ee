/*
 * Groups the certificate check and the signature check for signed requests, in that order, both
 * using the same public key validator, under the InvalidSignature error code.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;



namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SignedRequestValidators : RequestValidatorListBase<SignedRequest>
    {
        public SignedRequestValidators(IPublicKeyValidator keyValidator)
        {
            validators = new List<IRequestValidator< SignedRequest>>()
            {
                new CertificateRequestValidator(keyValidator),
                new SignatureRequestValidator(keyValidator),
            };
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidSignature;
    }
}
