/*
 * Checks a signed request by decoding its base64 data and signature, fetching RSA public key
 * parameters for the named key, and verifying an RSA SHA-256 signature over the data; failure is
 * reported as InvalidSignature.
 */
using CalnoRix.ZalriVio;
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System.Security.Cryptography;



namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class SignatureRequestValidator : RequestValidatorBase<SignedRequest>
    {
        private readonly IPublicKeyValidator _publicKeyValidator;

        public SignatureRequestValidator(IPublicKeyValidator keyValidator)
        {
            _publicKeyValidator = keyValidator;
        }

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidSignature;

        protected override bool IsValid(SignedRequest request)
        {
            // Invalid base64 throws here, outside the try/catch of VerifySignedHash.
            var dataToVerify = Convert.FromBase64String(request.data.ToString());
            var signedData = Convert.FromBase64String(request.signature);
            var publicKey = _publicKeyValidator.GetKey(request.publicKey);

            return VerifySignedHash(signedData, publicKey, dataToVerify);
        }

        private bool VerifySignedHash(byte[] DataToVerify, RSAParameters PublicKey, byte[] SignedData)
        {
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.ImportParameters(PublicKey);

                    // Called as VerifySignedHash(signature, key, data), so VerifyData receives the
                    // data first and the signature last despite the parameter names; any import or
                    // verification exception yields false.
                    return rsa.VerifyData(SignedData, SHA256.Create(), DataToVerify);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
